// Stand-in for the language engine's control of the advanced code completion settings (an engine, not rebuilt): it
// holds the sections' providers in their order and the settings they edit.
using System.Collections.Generic;
using System.Windows.Controls;
using JetBrains.Application.UI.Options;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Settings
{
  public class AdvancedCompletionSettingsControl : UserControl
  {
    public AdvancedCompletionSettingsControl(IList<IAdvancedCompletionOptionsProvider> providers, Lifetime lifetime,
      OptionsSettingsSmartContext context)
    {
      Providers = providers;
      Context = context;
    }

    public IList<IAdvancedCompletionOptionsProvider> Providers { get; }

    public OptionsSettingsSmartContext Context { get; }
  }
}
