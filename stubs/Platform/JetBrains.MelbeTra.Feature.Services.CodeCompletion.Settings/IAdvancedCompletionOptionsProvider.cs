// Stand-in for the language engine's provider of a section of the advanced code completion settings (an engine, not
// rebuilt): the sections are ordered by their order string, and each keeps its settings to give them back on cancel.
using JetBrains.Application.UI.Options;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Settings
{
  public interface IAdvancedCompletionOptionsProvider
  {
    string OrderString { get; }

    void SaveSettings(UserDataHolder dataHolder, OptionsSettingsSmartContext context);

    void RevertSettings(UserDataHolder dataHolder, OptionsSettingsSmartContext context);
  }
}
