// Stand-in for the IDE integration's light bulb of the text controls in Visual Studio's editor (Visual Studio 2015):
// the host asks it to show Visual Studio's light bulb of a text control's view with every category of actions, through
// the editor's light bulb broker.
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Application.Components;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.VsTextControlCreatorDevTen;
using JetBrains.TextControl;
using JetBrains.Util;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs14.TextControl
{
  public class VsLightbulbAdapter
  {
    private readonly TmpTextControlBackendFrontendMapping myMapping;
    private readonly Lazy<Optional<ISuggestedActionCategoryRegistryService>> myCategoryRegistry;
    private readonly Lazy<Optional<ILightBulbBroker>> myLightBulbBroker;

    public VsLightbulbAdapter(TmpTextControlBackendFrontendMapping tmpTextControlBackendFrontendMapping,
      Lazy<Optional<ISuggestedActionCategoryRegistryService>> suggestedActionCategoryRegistryService,
      Lazy<Optional<ILightBulbBroker>> lightBulbBroker, ILogger logger)
    {
      myMapping = tmpTextControlBackendFrontendMapping;
      myCategoryRegistry = suggestedActionCategoryRegistryService;
      myLightBulbBroker = lightBulbBroker;
    }

    /// <summary>The editor's light bulb broker; null when the editor has none.</summary>
    protected ILightBulbBroker VsLightBulbBroker => myLightBulbBroker.Value.CanBeNull;

    /// <summary>The host's call: the light bulb of the text control's view with every category, expanded; null when
    /// none is made (the text control is in no view of Visual Studio, say).</summary>
    public async Task<ILightBulbSession> ShowLightBulbAsync(ITextControl textControl, CancellationToken cancellationToken)
    {
      var textView = myMapping.TmpTryTransitionBackToFront(textControl);
      var registry = myCategoryRegistry.Value.CanBeNull;
      if (textView == null || registry == null || VsLightBulbBroker == null)
        return null;
      var session = await TryCreateSessionAsync(textView, registry.Any, cancellationToken);
      session?.Expand();
      return session;
    }

    protected virtual Task<ILightBulbSession> TryCreateSessionAsync(ITextView textView, ISuggestedActionCategorySet categories, CancellationToken cancellationToken) =>
      Task.FromResult(VsLightBulbBroker.CreateSession(categories, textView));
  }
}
