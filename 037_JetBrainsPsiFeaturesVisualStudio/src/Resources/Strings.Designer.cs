using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using JetBrains.Application.I18n;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Resources
{
  [DebuggerNonUserCode]
  public static class Strings
  {
    private static readonly ILogger ourLog = Logger.GetLogger("JetBrains.PsiFeatures.VisualStudio.Debugger.Resources.Strings");

    private static Lazy<JetResourceManager> ourResourceManager = null;
    static Strings()
    {
      CultureContextComponent.Instance.WhenNotNull(Lifetime.Eternal, (lifetime, instance) =>
      {
        lifetime.Bracket(delegate { ourResourceManager = new Lazy<JetResourceManager>(() => instance.CreateResourceManager("JetBrains.PsiFeatures.VisualStudio.Debugger.Resources.Strings", typeof(Strings).Assembly)); }, delegate
        {
          ourResourceManager = null;
        });
      });
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static JetResourceManager ResourceManager
    {
      get
      {
        var resourceManager = ourResourceManager;
        return resourceManager == null ? ErrorJetResourceManager.Instance : resourceManager.Value;
      }
    }
    public static string AddToVSWatchActionDescription => ResourceManager.GetString("AddToVSWatchActionDescription");
    public static string AddToVSWatchActionText => ResourceManager.GetString("AddToVSWatchActionText");
    public static string AutoEvaluatePropertyActionDescription => ResourceManager.GetString("AutoEvaluatePropertyActionDescription");
    public static string AutoEvaluatePropertyActionText => ResourceManager.GetString("AutoEvaluatePropertyActionText");
    public static string BreakpointsActionBarActionGroupText => ResourceManager.GetString("BreakpointsActionBarActionGroupText");
    public static string BreakpointsActionText => ResourceManager.GetString("BreakpointsActionText");
    public static string CurrentIteration__Text => ResourceManager.GetString("CurrentIteration__Text");
    public static string EvaluatePossiblyMutatingExpression_Text => ResourceManager.GetString("EvaluatePossiblyMutatingExpression_Text");
    public static string GotoBreakpointsActionText => ResourceManager.GetString("GotoBreakpointsActionText");
    public static string BreakpointsWindowContextMenuActionGroupText => ResourceManager.GetString("BreakpointsWindowContextMenuActionGroupText");
    public static string CallStackActionBarActionGroupText => ResourceManager.GetString("CallStackActionBarActionGroupText");
    public static string CallStackActionText => ResourceManager.GetString("CallStackActionText");
    public static string CallStackWindowContextMenuActionGroupText => ResourceManager.GetString("CallStackWindowContextMenuActionGroupText");
    public static string ClassWatchesSettingDescription => ResourceManager.GetString("ClassWatchesSettingDescription");
    public static string CopyActionDescription => ResourceManager.GetString("CopyActionDescription");
    public static string CopyActionText => ResourceManager.GetString("CopyActionText");
    public static string CopyExpressionActionDescription => ResourceManager.GetString("CopyExpressionActionDescription");
    public static string CopyExpressionActionText => ResourceManager.GetString("CopyExpressionActionText");
    public static string CopyValueActionDescription => ResourceManager.GetString("CopyValueActionDescription");
    public static string CopyValueActionText => ResourceManager.GetString("CopyValueActionText");
    public static string CreateObjectIdActionDescription => ResourceManager.GetString("CreateObjectIdActionDescription");
    public static string CreateObjectIdActionText => ResourceManager.GetString("CreateObjectIdActionText");
    public static string DebuggerOptionPageTitle => ResourceManager.GetString("DebuggerOptionPageTitle");
    public static string DebuggerSettingsSettingDescription => ResourceManager.GetString("DebuggerSettingsSettingDescription");
    public static string DebuggerTypeVisualizingSettingsSettingDescription => ResourceManager.GetString("DebuggerTypeVisualizingSettingsSettingDescription");
    public static string DeleteActionText => ResourceManager.GetString("DeleteActionText");
    public static string DisableActionText => ResourceManager.GetString("DisableActionText");
    public static string DisableImplicitPropertyEvaluationActionDescription => ResourceManager.GetString("DisableImplicitPropertyEvaluationActionDescription");
    public static string DisableImplicitPropertyEvaluationActionText => ResourceManager.GetString("DisableImplicitPropertyEvaluationActionText");
    public static string EditorIntegrationOptionPageTitle => ResourceManager.GetString("EditorIntegrationOptionPageTitle");
    public static string EditValueActionDescription => ResourceManager.GetString("EditValueActionDescription");
    public static string EditValueActionText => ResourceManager.GetString("EditValueActionText");
    public static string EnableActionText => ResourceManager.GetString("EnableActionText");
    public static string EnableImplicitPropertyEvaluationActionDescription => ResourceManager.GetString("EnableImplicitPropertyEvaluationActionDescription");
    public static string EnableImplicitPropertyEvaluationActionText => ResourceManager.GetString("EnableImplicitPropertyEvaluationActionText");
    public static string EvaluateActionDescription => ResourceManager.GetString("EvaluateActionDescription");
    public static string EvaluateActionText => ResourceManager.GetString("EvaluateActionText");
    public static string GotoDeclarationActionDescription => ResourceManager.GetString("GotoDeclarationActionDescription");
    public static string GotoDeclarationActionText => ResourceManager.GetString("GotoDeclarationActionText");
    public static string HexadecimalChildrenSettingDescription => ResourceManager.GetString("HexadecimalChildrenSettingDescription");
    public static string HexadecimalPropertyActionDescription => ResourceManager.GetString("HexadecimalPropertyActionDescription");
    public static string HexadecimalPropertyActionText => ResourceManager.GetString("HexadecimalPropertyActionText");
    public static string HideInsidePrediction_Text => ResourceManager.GetString("HideInsidePrediction_Text");
    public static string HighlightedChildrenSettingDescription => ResourceManager.GetString("HighlightedChildrenSettingDescription");
    public static string HighlightPropertyActionDescription => ResourceManager.GetString("HighlightPropertyActionDescription");
    public static string HighlightPropertyActionText => ResourceManager.GetString("HighlightPropertyActionText");
    public static string LoadSymbolsWithMelbeTraDecompilerActionText => ResourceManager.GetString("LoadSymbolsWithMelbeTraDecompilerActionText");
    public static string NavigationOptionPageTitle => ResourceManager.GetString("NavigationOptionPageTitle");
    public static string ObjectExplorerContextMenuActionGroupText => ResourceManager.GetString("ObjectExplorerContextMenuActionGroupText");
    public static string PossiblyImpureEvaluation_Text => ResourceManager.GetString("PossiblyImpureEvaluation_Text");
    public static string PredictionInside_Text => ResourceManager.GetString("PredictionInside_Text");
    public static string PureChildrenSettingDescription => ResourceManager.GetString("PureChildrenSettingDescription");
    public static string ShowCustomVisualizerActionText => ResourceManager.GetString("ShowCustomVisualizerActionText");
    public static string SpecifiesWhetherToOverrideVisualStudioDataTipsWithMelbeTraDataTipsSettingDescription => ResourceManager.GetString("SpecifiesWhetherToOverrideVisualStudioDataTipsWithMelbeTraDataTipsSettingDescription");
    public static string SpecifiesWhetherToShowCurrentExpressionsValuesInEditorSettingDescription => ResourceManager.GetString("SpecifiesWhetherToShowCurrentExpressionsValuesInEditorSettingDescription");
    public static string SpecifiesWhetherToShowFunctionReturnValueInEditorSettingDescription => ResourceManager.GetString("SpecifiesWhetherToShowFunctionReturnValueInEditorSettingDescription");
    public static string SpecifiesWhetherToShowLocalVariablesValuesInEditorSettingDescription => ResourceManager.GetString("SpecifiesWhetherToShowLocalVariablesValuesInEditorSettingDescription");
    public static string ToggleActionText => ResourceManager.GetString("ToggleActionText");
    public static string UseTextEditorFontForEditorAdornmentsSettingDescription => ResourceManager.GetString("UseTextEditorFontForEditorAdornmentsSettingDescription");
    public static string DebuggerDataTips_Header_Text => ResourceManager.GetString("DebuggerDataTips_Header_Text");
    public static string ReplaceVisualStudioDataTipsWithMelbeTra_BoolOption_Text => ResourceManager.GetString("ReplaceVisualStudioDataTipsWithMelbeTra_BoolOption_Text");
    public static string EnableLinqAdornments_BoolOption_Text => ResourceManager.GetString("EnableLinqAdornments_BoolOption_Text");
    public static string InlayEditorHints_Header_Text => ResourceManager.GetString("InlayEditorHints_Header_Text");
    public static string DisplayHintsIn_RadioOption_Caption => ResourceManager.GetString("DisplayHintsIn_RadioOption_Caption");
    public static string _MayInvolveAnImpureFunctionCallOrChange_Text => ResourceManager.GetString("_MayInvolveAnImpureFunctionCallOrChange_Text");
    public static string _VisualStudioIntelliSenseFont_Text => ResourceManager.GetString("_VisualStudioIntelliSenseFont_Text");
    public static string Text_EditorFont_Text => ResourceManager.GetString("Text_EditorFont_Text");
    public static string ShowLocalVariablesValues_BoolOption_Text => ResourceManager.GetString("ShowLocalVariablesValues_BoolOption_Text");
    public static string ShowCurrentLineExpressionsValues_BoolOption_Text => ResourceManager.GetString("ShowCurrentLineExpressionsValues_BoolOption_Text");
    public static string ShowFunctionReturnValues_BoolOption_Text => ResourceManager.GetString("ShowFunctionReturnValues_BoolOption_Text");
    public static string DataTips_Header_Text => ResourceManager.GetString("DataTips_Header_Text");
    public static string OverrideVisualStudioDataTipsWithMelbeTra_BoolOption_Text => ResourceManager.GetString("OverrideVisualStudioDataTipsWithMelbeTra_BoolOption_Text");
    public static string NavigateToActualTypeInGoToDeclaration_ComboEnum_Caption => ResourceManager.GetString("NavigateToActualTypeInGoToDeclaration_ComboEnum_Caption");
    public static string CallStack_Text => ResourceManager.GetString("CallStack_Text");
    public static string Frame_Text => ResourceManager.GetString("Frame_Text");
    public static string ExternalStackFrameLibraryLoadRequest_Text => ResourceManager.GetString("ExternalStackFrameLibraryLoadRequest_Text");
    public static string Breakpoints_Text => ResourceManager.GetString("Breakpoints_Text");
    public static string ShowInBreakpointsWindow_Text => ResourceManager.GetString("ShowInBreakpointsWindow_Text");
    public static string ThereAreNoBreakpoints_Text => ResourceManager.GetString("ThereAreNoBreakpoints_Text");
    public static string Show__Text => ResourceManager.GetString("Show__Text");
    public static string MakeObjectID_Text => ResourceManager.GetString("MakeObjectID_Text");
    public static string DeleteObjectID_Text => ResourceManager.GetString("DeleteObjectID_Text");
    public static string RecursiveReference__ToolTip => ResourceManager.GetString("RecursiveReference__ToolTip");
    public static string ShowInCallStackWindow_Text => ResourceManager.GetString("ShowInCallStackWindow_Text");
    public static string RunPredictiveDebugger_Text => ResourceManager.GetString("RunPredictiveDebugger_Text");
    public static string PredictiveDebuggerIsStarted_Text => ResourceManager.GetString("PredictiveDebuggerIsStarted_Text");
    public static string HidePredictiveDebugger_Text => ResourceManager.GetString("HidePredictiveDebugger_Text");
  }
}
