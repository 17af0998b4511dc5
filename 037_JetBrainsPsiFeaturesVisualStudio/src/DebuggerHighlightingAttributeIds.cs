using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.DocumentMarkup.VisualStudio;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// Debugger highlighter ids.
  /// </summary>
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.DEBUGGER_DATA_TIP_ATTRIBUTE,
    FallbackAttributeId = "MelbeTra Text",
    Layer = 5999,
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1,
    EffectType = (EffectType)3,
    FontStyle = System.Drawing.FontStyle.Regular,
    ForegroundColor = "Black",
    DarkForegroundColor = "#DCDCDC",
    BackgroundColor = "#FAFAFA",
    DarkBackgroundColor = "#2E2E30")]
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.PREDICTIVE_DATA_TIP_ATTRIBUTE,
    FallbackAttributeId = "MelbeTra Text",
    Layer = 5999,
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1,
    EffectType = (EffectType)3,
    FontStyle = System.Drawing.FontStyle.Regular,
    ForegroundColor = "Black",
    DarkForegroundColor = "#DCDCDC",
    BackgroundColor = "PowderBlue",
    DarkBackgroundColor = "CornflowerBlue")]
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.PREDICTIVE_CONDITION_TRUE,
    Layer = 2000,
    EffectType = (EffectType)1,
    BackgroundColor = "#a8ff57",
    DarkBackgroundColor = "#1c8e3e",
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1)]
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.PREDICTIVE_CONDITION_FALSE,
    Layer = 2000,
    EffectType = (EffectType)1,
    BackgroundColor = "#ff6a57",
    DarkBackgroundColor = "#762c2c",
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1)]
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.PREDICTIVE_RUN_BUTTON,
    Layer = 2001,
    EffectType = (EffectType)9,
    GutterMarkType = typeof(PredictiveButtonGutterMark),
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1)]
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.PREDICTIVE_DEAD_CODE,
    Layer = 5000,
    EffectType = (EffectType)3,
    ForegroundColor = "DarkGray",
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1)]
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.PREDICTIVE_WARN,
    Layer = 4000,
    EffectType = (EffectType)5,
    ForegroundColor = "Gold",
    DarkForegroundColor = "Goldenrod",
    GutterMarkType = typeof(PredictiveImpureGutterMark),
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1)]
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.PREDICTIVE_IMPURE,
    Layer = 4000,
    EffectType = (EffectType)5,
    ForegroundColor = "Gold",
    DarkForegroundColor = "Goldenrod",
    GutterMarkType = typeof(PredictiveImpureGutterMark),
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1)]
  [RegisterHighlighter(
    DebuggerHighlightingAttributeIds.PREDICTIVE_HALT,
    Layer = 4000,
    EffectType = (EffectType)5,
    ForegroundColor = "Tomato",
    DarkForegroundColor = "Firebrick",
    GutterMarkType = typeof(PredictiveImpureGutterMark),
    VsGenerateClassificationDefinition = (VsGenerateDefinition)1)]
  public static class DebuggerHighlightingAttributeIds
  {
    /// <summary>
    /// Debugger DataTip.
    /// </summary>
    public const string DEBUGGER_DATA_TIP_ATTRIBUTE = "MelbeTra Debugger DataTip";

    /// <summary>
    /// Occurred results when looking deeper to debug data tip (e.g. view lists, unfolding items, etc.).
    /// </summary>
    public const string PREDICTIVE_DATA_TIP_ATTRIBUTE = "MelbeTra Predictive Debugger DataTip";

    /// <summary>
    /// Occurred results of condition expression with variable value at specific point of code is true.
    /// </summary>
    public const string PREDICTIVE_CONDITION_TRUE = "MelbeTra Predictive Debugger condition true";

    /// <summary>
    /// Occurred results of condition expression with variable value at specific point of code is false.
    /// </summary>
    public const string PREDICTIVE_CONDITION_FALSE = "MelbeTra Predictive Debugger condition false";

    /// <summary>
    /// Interactive debugger run button.
    /// </summary>
    public const string PREDICTIVE_RUN_BUTTON = "MelbeTra Run predictive debugger";

    /// <summary>
    /// Occurred code highlighting as unreachable code.
    /// </summary>
    public const string PREDICTIVE_DEAD_CODE = "MelbeTra Predictive Debugger dead code";

    /// <summary>
    /// Occurred code highlighting as impure function call.
    /// </summary>
    public const string PREDICTIVE_IMPURE = "MelbeTra Predictive impure function";

    /// <summary>
    /// Occurred code highlighting as potentially buggy code.
    /// </summary>
    public const string PREDICTIVE_WARN = "MelbeTra Predictive warn";

    /// <summary>
    /// Occurred code highlighting as accurate bug line code in data flow.
    /// </summary>
    public const string PREDICTIVE_HALT = "MelbeTra Predictive halt";
  }
}
