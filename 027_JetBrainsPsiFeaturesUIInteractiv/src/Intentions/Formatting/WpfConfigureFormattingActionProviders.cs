/*
 * Supplies the context-action menu entries that open formatting settings and format
 * auto-detection. Each provider is a shell component that receives a window branding service and
 * the help system through its constructor and keeps them for its lifetime. Every call to
 * CreateBulbAction then builds a new action from the caller's data provider plus those two shared
 * services.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Help;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Intentions.Formatting;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting
{
  [ShellComponent]
  internal class WpfConfigureFormattingActionProvider : IConfigureFormatingActionProvider
  {
    private readonly IWindowBranding myBranding;
    private readonly HelpSystem myHelpSystem;

    public WpfConfigureFormattingActionProvider(IWindowBranding branding, HelpSystem helpSystem)
    {
      myBranding = branding;
      myHelpSystem = helpSystem;
    }


    /// <summary>
    /// Returns a new action on every call, so nothing from one context is kept for the next; only
    /// the branding and help services are reused.
    /// </summary>
    public IBulbAction CreateBulbAction(LanguageIndependentContextActionDataProvider dataProvider)
    {
      return new ConfigureFormattingAction(dataProvider, myBranding, myHelpSystem);
    }
  }


  [ShellComponent]
  internal class WpfConfigureAutoDetectFormatActionProvider : IAutoDetectFormatActionProvider
  {
    private readonly IWindowBranding myBranding;
    private readonly HelpSystem myHelpSystem;

    public WpfConfigureAutoDetectFormatActionProvider(IWindowBranding branding, HelpSystem helpSystem)
    {
      myBranding = branding;
      myHelpSystem = helpSystem;
    }


    /// <summary>
    /// Does the same as the formatting provider, but builds the auto-detect action. Both providers
    /// pass their arguments in the same order: data provider, branding, help system.
    /// </summary>
    public IBulbAction CreateBulbAction(LanguageIndependentContextActionDataProvider dataProvider)
    {
      return new AutoDetectFormatAction(dataProvider, myBranding, myHelpSystem);
    }
  }
}
