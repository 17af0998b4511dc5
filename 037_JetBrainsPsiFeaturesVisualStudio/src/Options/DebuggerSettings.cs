/*
 * Defines the stored debugger settings. Each field is one boolean entry whose default is the first
 * attribute argument. Options pages bind these fields through lambdas, and DebugVisualizerSettings
 * is indexed under this key.
 */
using System.Reflection;
using JetBrains.Application.Settings;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Options
{
  [SettingsKey(typeof(Missing), typeof(Strings), "DebuggerSettingsSettingDescription")]
  public class DebuggerSettings
  {
    [SettingsEntry(true, typeof(Strings), "SpecifiesWhetherToShowLocalVariablesValuesInEditorSettingDescription")]
    public bool LocalVariablesEditorAdornmentsEnabled;

    [SettingsEntry(true, typeof(Strings),
      "SpecifiesWhetherToShowCurrentExpressionsValuesInEditorSettingDescription")]
    public bool TrivialExpressionsEditorAdornmentsEnabled;

    [SettingsEntry(true, typeof(Strings),
      "SpecifiesWhetherToShowFunctionReturnValueInEditorSettingDescription")]
    public bool ReturnValuesEditorAdornmentsEnabled;

    /// <summary>
    /// Defaults to false, and is shown on both the Visual Studio integration page and the editor
    /// integration page.
    /// </summary>
    [SettingsEntry(false, typeof(Strings),
      "SpecifiesWhetherToOverrideVisualStudioDataTipsWithMelbeTraDataTipsSettingDescription")]
    public bool DataTipsEnabled;

    [SettingsEntry(false, typeof(Strings), "UseTextEditorFontForEditorAdornmentsSettingDescription")]
    public bool UseEditorTextFontForEditorAdornments;

    [SettingsEntry(false, typeof(Strings), "EnableLinqAdornments_BoolOption_Text")]
    public bool LinqDebugAdornmentsEnabled;

    /// <summary>
    /// The last two entries carry literal description text instead of a resource name.
    /// MarginForAdornmentBackground is the one shown on the internal options page.
    /// </summary>
    [SettingsEntry(true, "Do not sync adornments with predictive debugger")]
    public bool AsyncPredictiveDebuggerAdornments;

    [SettingsEntry(true, "Add margin for adornment background")]
    public bool MarginForAdornmentBackground;
  }
}
