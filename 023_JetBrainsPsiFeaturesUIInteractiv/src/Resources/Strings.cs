/*
 * Supplies localized UI text for solution-wide analysis from a resource manager that tracks the
 * application's culture context. The static constructor subscribes to the culture component and,
 * for each lifetime in which one exists, installs a lazily created manager, clearing it when that
 * lifetime ends. The ResourceManager getter reads that shared field and falls back to an error
 * manager while it is null. Every text property and Choice go through ResourceManager on each
 * call, so they follow whichever manager is current at that moment rather than caching strings.
 */
using System;
using JetBrains.Application.I18n;
using JetBrains.Application.I18n.Plurals;
using JetBrains.Lifetimes;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources {
  /// <summary>
  /// Lets the debugger step over these members instead of into them.
  /// </summary>
  [System.Diagnostics.DebuggerNonUserCode]
  public static class Strings {
    private static readonly JetBrains.Util.ILogger ourLog;
    private static System.Lazy<JetBrains.Application.I18n.JetResourceManager> ourResourceManager = null;
    /// <summary>
    /// Runs once, before the first access to any member of Strings, so the first text lookup also
    /// sets up the subscription below.
    /// </summary>
    static Strings() {
      ourLog = Logger.GetLogger("JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources.Strings");
      // WhenNotNull invokes the callback with a lifetime each time the Instance property holds a
      // component; Lifetime.Eternal keeps the subscription for the life of the process.
      JetBrains.DataFlow.IPropertyEx.WhenNotNull<JetBrains.Application.I18n.CultureContextComponent>(JetBrains.Application.I18n.CultureContextComponent.Instance, Lifetime.Eternal, (lifetime, instance) => {
        // Bracket runs the first action now and the second when the lifetime terminates, so the
        // field is only set while the component that built it is alive.
        lifetime.Bracket(() => {
          // Lazy defers the costly manager creation until the first string lookup; the default
          // Lazy mode builds the value at most once, even under concurrent first access.
          ourResourceManager = new System.Lazy<JetBrains.Application.I18n.JetResourceManager>(() => {
            // The base name must match the embedded resource name in this assembly, or lookups
            // will not find the entries.
            return instance.CreateResourceManager("JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources.Strings", typeof(Strings).Assembly);
          });
        }, () => {
          // Clearing the field makes later lookups fall back to the error manager until a new
          // component arrives and a new Lazy is installed.
          ourResourceManager = null;
        });
      });
    }
    /// <summary>
    /// Hidden from ordinary completion lists; most callers use the typed properties instead.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public static JetResourceManager ResourceManager {
      get {
        // Reads the shared field once into a local, because termination on another thread can set
        // it to null between the check and the Value access.
        var rm = ourResourceManager;
        // Before any culture component exists, or after its lifetime ended, lookups go to the
        // error manager rather than throwing.
        if (rm == null) return ErrorJetResourceManager.Instance;
        // The first Value access creates the manager; later accesses reuse the same instance.
        return rm.Value;
      }
    }
    /// <summary>
    /// Formats args with the current manager's choice formatter, which string.Format receives as
    /// its format provider.
    /// </summary>
    public static string Choice(string format, params object[] args) {
      ChoiceFormatter fmt = ResourceManager.ChoiceFormatter;
      // Casting to object makes this a plain reference check that ignores any overloaded equality
      // operator; with no formatter, the literal "???" is returned instead of formatting.
      if ((object)fmt == null) return "???";
      // If the format string or args do not match, string.Format throws a FormatException here.
      return string.Format(fmt, format, args);
    }

    /// <summary>
    /// Each getter does a fresh lookup by a literal key identical to its property name; renaming
    /// the property leaves the key unchanged, while changing the key requires a matching resource
    /// entry.
    /// </summary>
    public static string Cancel_Button_Text {
      get { return Strings.ResourceManager.GetString("Cancel_Button_Text", null); }
    }
    public static string CheckAll_Button_Text {
      get { return Strings.ResourceManager.GetString("CheckAll_Button_Text", null); }
    }
    public static string Defaults_Button_Text {
      get { return Strings.ResourceManager.GetString("Defaults_Button_Text", null); }
    }
    public static string EnableSolutionWideAnalysisActionText {
      get { return Strings.ResourceManager.GetString("EnableSolutionWideAnalysisActionText", null); }
    }
    public static string FilterIssuesActionText {
      get { return Strings.ResourceManager.GetString("FilterIssuesActionText", null); }
    }
    public static string FilterIssues_Text {
      get { return Strings.ResourceManager.GetString("FilterIssues_Text", null); }
    }
    public static string HideAllExceptIssueTypeGroupActionText {
      get { return Strings.ResourceManager.GetString("HideAllExceptIssueTypeGroupActionText", null); }
    }
    public static string HideIssueTypeGroupActionText {
      get { return Strings.ResourceManager.GetString("HideIssueTypeGroupActionText", null); }
    }
    public static string IgnoreAllSuchErrorsActionText {
      get { return Strings.ResourceManager.GetString("IgnoreAllSuchErrorsActionText", null); }
    }
    public static string IgnoreErrorSActionText {
      get { return Strings.ResourceManager.GetString("IgnoreErrorSActionText", null); }
    }
    public static string IncludeWarningsActionText {
      get { return Strings.ResourceManager.GetString("IncludeWarningsActionText", null); }
    }
    public static string InspectionResultsActionGroupText {
      get { return Strings.ResourceManager.GetString("InspectionResultsActionGroupText", null); }
    }
    public static string IssueTypesToShow_Text {
      get { return Strings.ResourceManager.GetString("IssueTypesToShow_Text", null); }
    }
    public static string LoadSavedIssuesReportActionText {
      get { return Strings.ResourceManager.GetString("LoadSavedIssuesReportActionText", null); }
    }
    public static string NextErrorWarningActionText {
      get { return Strings.ResourceManager.GetString("NextErrorWarningActionText", null); }
    }
    public static string NextIssueInFileActionText {
      get { return Strings.ResourceManager.GetString("NextIssueInFileActionText", null); }
    }
    /// <summary>
    /// The second GetString argument is passed as null throughout; culture handling is left
    /// entirely to the manager.
    /// </summary>
    public static string OK_Button_Text {
      get { return Strings.ResourceManager.GetString("OK_Button_Text", null); }
    }
    public static string Other_Issue_Types_Text {
      get { return Strings.ResourceManager.GetString("Other_Issue_Types_Text", null); }
    }
    public static string PauseAnalysisActionText {
      get { return Strings.ResourceManager.GetString("PauseAnalysisActionText", null); }
    }
    public static string ResourcesUtilizationActionText {
      get { return Strings.ResourceManager.GetString("ResourcesUtilizationActionText", null); }
    }
    public static string HighUntilFinishedActionText {
      get { return Strings.ResourceManager.GetString("HighUntilFinishedActionText", null); }
    }
    public static string PreviousErrorWarningActionText {
      get { return Strings.ResourceManager.GetString("PreviousErrorWarningActionText", null); }
    }
    public static string PreviousIssueInFileActionText {
      get { return Strings.ResourceManager.GetString("PreviousIssueInFileActionText", null); }
    }
    public static string ReanalyzeAllActionText {
      get { return Strings.ResourceManager.GetString("ReanalyzeAllActionText", null); }
    }
    public static string RefreshActionText {
      get { return Strings.ResourceManager.GetString("RefreshActionText", null); }
    }
    public static string SaveIssuesReportActionText {
      get { return Strings.ResourceManager.GetString("SaveIssuesReportActionText", null); }
    }
    public static string ShowIgnoredErrorsActionText {
      get { return Strings.ResourceManager.GetString("ShowIgnoredErrorsActionText", null); }
    }
    public static string ShowInspectionHelpActionText {
      get { return Strings.ResourceManager.GetString("ShowInspectionHelpActionText", null); }
    }
    public static string SolutionErrorsActionText {
      get { return Strings.ResourceManager.GetString("SolutionErrorsActionText", null); }
    }
    public static string StopIgnoringErrorSActionText {
      get { return Strings.ResourceManager.GetString("StopIgnoringErrorSActionText", null); }
    }
    public static string StopIgnoringErrorSPopupActionText {
      get { return Strings.ResourceManager.GetString("StopIgnoringErrorSPopupActionText", null); }
    }
    public static string ShowInspectionHelp_Text {
      get { return Strings.ResourceManager.GetString("ShowInspectionHelp_Text", null); }
    }
    /// <summary>
    /// The getter does no formatting, so any placeholders in the returned text must be filled by
    /// the caller, for example through string.Format or Choice.
    /// </summary>
    public static string CodeIssuesFrom__Text {
      get { return Strings.ResourceManager.GetString("CodeIssuesFrom__Text", null); }
    }
    public static string Exception__Text {
      get { return Strings.ResourceManager.GetString("Exception__Text", null); }
    }
    public static string ImportingIssuesFrom__Caption {
      get { return Strings.ResourceManager.GetString("ImportingIssuesFrom__Caption", null); }
    }
    public static string SaveIssuesReport_Text {
      get { return Strings.ResourceManager.GetString("SaveIssuesReport_Text", null); }
    }
    public static string SaveIssuesReportTo__Text {
      get { return Strings.ResourceManager.GetString("SaveIssuesReportTo__Text", null); }
    }
    public static string NextErrorWarningInSolution_Text {
      get { return Strings.ResourceManager.GetString("NextErrorWarningInSolution_Text", null); }
    }
    public static string PreviousErrorWarningInSolution_Text {
      get { return Strings.ResourceManager.GetString("PreviousErrorWarningInSolution_Text", null); }
    }
    public static string NoIssuesFound_Text {
      get { return Strings.ResourceManager.GetString("NoIssuesFound_Text", null); }
    }
    /// <summary>
    /// Issues_Text and Issue_Text are two separate lookups; the getters do no pluralization, so
    /// choosing between them is up to the caller.
    /// </summary>
    public static string Issues_Text {
      get { return Strings.ResourceManager.GetString("Issues_Text", null); }
    }
    public static string Issue_Text {
      get { return Strings.ResourceManager.GetString("Issue_Text", null); }
    }
    public static string Found___Text {
      get { return Strings.ResourceManager.GetString("Found___Text", null); }
    }
    public static string Displaying_Of_Found__Text {
      get { return Strings.ResourceManager.GetString("Displaying_Of_Found__Text", null); }
    }
    public static string TurnSolutionWideAnalysisOff_Text {
      get { return Strings.ResourceManager.GetString("TurnSolutionWideAnalysisOff_Text", null); }
    }
    public static string SolutionWideAnalysis_Caption {
      get { return Strings.ResourceManager.GetString("SolutionWideAnalysis_Caption", null); }
    }
    public static string IgnoreErrors_Text {
      get { return Strings.ResourceManager.GetString("IgnoreErrors_Text", null); }
    }
    public static string MonitorWarnings_Text {
      get { return Strings.ResourceManager.GetString("MonitorWarnings_Text", null); }
    }
    public static string UncheckAll_Button_Text {
      get { return Strings.ResourceManager.GetString("UncheckAll_Button_Text", null); }
    }
    public static string WarningsAreHiddenButStillMonitoredClick_Text {
      get { return Strings.ResourceManager.GetString("WarningsAreHiddenButStillMonitoredClick_Text", null); }
    }
    public static string HideWarningsYouCanDisableWarningMonitoring_Text {
      get { return Strings.ResourceManager.GetString("HideWarningsYouCanDisableWarningMonitoring_Text", null); }
    }
    public static string ContinueAnalysis_Text {
      get { return Strings.ResourceManager.GetString("ContinueAnalysis_Text", null); }
    }
    public static string DropAllResultsAndReanalyzeAllFiles_Text {
      get { return Strings.ResourceManager.GetString("DropAllResultsAndReanalyzeAllFiles_Text", null); }
    }
    public static string StopIgnoringErrors_Text {
      get { return Strings.ResourceManager.GetString("StopIgnoringErrors_Text", null); }
    }
    public static string SolutionWideAnalysis_Text {
      get { return Strings.ResourceManager.GetString("SolutionWideAnalysis_Text", null); }
    }
    /// <summary>
    /// The key is spelled exactly as the property name, including its product name, and must match
    /// the resource entry character for character.
    /// </summary>
    public static string WhenYouPressOKMelbeTraWillStartAnalyzing_Text {
      get { return Strings.ResourceManager.GetString("WhenYouPressOKMelbeTraWillStartAnalyzing_Text", null); }
    }
    /// <summary>
    /// The underscores are part of the key and are looked up verbatim as "___Text".
    /// </summary>
    public static string ___Text {
      get { return Strings.ResourceManager.GetString("___Text", null); }
    }
    public static string ErrorsWarningsIn__Text {
      get { return Strings.ResourceManager.GetString("ErrorsWarningsIn__Text", null); }
    }
    public static string ShowErrorsView_Text {
      get { return Strings.ResourceManager.GetString("ShowErrorsView_Text", null); }
    }
    public static string Customize_Text {
      get { return Strings.ResourceManager.GetString("Customize_Text", null); }
    }
    public static string GuessWhat_Text {
      get { return Strings.ResourceManager.GetString("GuessWhat_Text", null); }
    }
    public static string StopSolutionWideAnalysis_Text {
      get { return Strings.ResourceManager.GetString("StopSolutionWideAnalysis_Text", null); }
    }
    public static string StartSolutionWideAnalysis_Text {
      get { return Strings.ResourceManager.GetString("StartSolutionWideAnalysis_Text", null); }
    }
    public static string AnalyzeErrorsInWholeSolutionOptionShould_Text {
      get { return Strings.ResourceManager.GetString("AnalyzeErrorsInWholeSolutionOptionShould_Text", null); }
    }
    public static string FolderDoesnTExist_Text {
      get { return Strings.ResourceManager.GetString("FolderDoesnTExist_Text", null); }
    }
    public static string ShowOnly__Text {
      get { return Strings.ResourceManager.GetString("ShowOnly__Text", null); }
    }
    /// <summary>
    /// A leading underscore is kept in the key; "_Issues_Text" and "Issues_Text" are distinct
    /// entries.
    /// </summary>
    public static string _Issues_Text {
      get { return Strings.ResourceManager.GetString("_Issues_Text", null); }
    }
    public static string SelectedIssueTypes_Text {
      get { return Strings.ResourceManager.GetString("SelectedIssueTypes_Text", null); }
    }
    public static string HideAll__Text {
      get { return Strings.ResourceManager.GetString("HideAll__Text", null); }
    }
    public static string Hide__Text {
      get { return Strings.ResourceManager.GetString("Hide__Text", null); }
    }
    public static string FindSimilarIssuesInCustomScope_Text {
      get { return Strings.ResourceManager.GetString("FindSimilarIssuesInCustomScope_Text", null); }
    }
    public static string Stop_Text {
      get { return Strings.ResourceManager.GetString("Stop_Text", null); }
    }
    public static string CodeIssues_Text {
      get { return Strings.ResourceManager.GetString("CodeIssues_Text", null); }
    }
    /// <summary>
    /// "_In__Text" and "__In___Text" below differ only in their underscores and resolve to
    /// different resource entries.
    /// </summary>
    public static string _In__Text {
      get { return Strings.ResourceManager.GetString("_In__Text", null); }
    }
    public static string _FileIsMissing_Text {
      get { return Strings.ResourceManager.GetString("_FileIsMissing_Text", null); }
    }
    public static string FileIsMissing_Text {
      get { return Strings.ResourceManager.GetString("FileIsMissing_Text", null); }
    }
    public static string AnalyzingFiles_Text {
      get { return Strings.ResourceManager.GetString("AnalyzingFiles_Text", null); }
    }
    public static string AnalyzingFiles_Of___Text {
      get { return Strings.ResourceManager.GetString("AnalyzingFiles_Of___Text", null); }
    }
    public static string __In___Text {
      get { return Strings.ResourceManager.GetString("__In___Text", null); }
    }
    /// <summary>
    /// Error_Text, Errors_Text, Warning_Text, Warnings_Text, File_Text and Files_Text form singular
    /// and plural pairs read as independent keys.
    /// </summary>
    public static string Error_Text {
      get { return Strings.ResourceManager.GetString("Error_Text", null); }
    }
    public static string Errors_Text {
      get { return Strings.ResourceManager.GetString("Errors_Text", null); }
    }
    public static string Warning_Text {
      get { return Strings.ResourceManager.GetString("Warning_Text", null); }
    }
    public static string Warnings_Text {
      get { return Strings.ResourceManager.GetString("Warnings_Text", null); }
    }
    public static string File_Text {
      get { return Strings.ResourceManager.GetString("File_Text", null); }
    }
    public static string Files_Text {
      get { return Strings.ResourceManager.GetString("Files_Text", null); }
    }
    public static string LoadingAnalysisResults__Text {
      get { return Strings.ResourceManager.GetString("LoadingAnalysisResults__Text", null); }
    }
    /// <summary>
    /// The status variant has its own key, separate from SolutionWideAnalysisIsOff_Text further
    /// down, so the two texts can differ.
    /// </summary>
    public static string SolutionWideAnalysisIsOff_Status_Text {
      get { return Strings.ResourceManager.GetString("SolutionWideAnalysisIsOff_Status_Text", null); }
    }
    public static string DoubleClickForOptions_Status_Text {
      get { return Strings.ResourceManager.GetString("DoubleClickForOptions_Status_Text", null); }
    }
    public static string SolutionWideAnalysisIsOff_Text {
      get { return Strings.ResourceManager.GetString("SolutionWideAnalysisIsOff_Text", null); }
    }
    public static string NoErrorsInSolution_Text {
      get { return Strings.ResourceManager.GetString("NoErrorsInSolution_Text", null); }
    }
    public static string NoErrorsWarningsInSolution_Text {
      get { return Strings.ResourceManager.GetString("NoErrorsWarningsInSolution_Text", null); }
    }
    public static string AnalysisInProgress_Text {
      get { return Strings.ResourceManager.GetString("AnalysisInProgress_Text", null); }
    }
    public static string Initializing_Text {
      get { return Strings.ResourceManager.GetString("Initializing_Text", null); }
    }
    /// <summary>
    /// CannotLoadSolutionWideAnalysisCacheAnotherInstance_Text and
    /// CannotLoadSolutionWideAnalysisCache_Text are distinct keys; neither getter falls back to the
    /// other.
    /// </summary>
    public static string CannotLoadSolutionWideAnalysisCacheAnotherInstance_Text {
      get { return Strings.ResourceManager.GetString("CannotLoadSolutionWideAnalysisCacheAnotherInstance_Text", null); }
    }
    public static string CannotLoadSolutionWideAnalysisCache_Text {
      get { return Strings.ResourceManager.GetString("CannotLoadSolutionWideAnalysisCache_Text", null); }
    }
    public static string AnalyzingChanges_Text {
      get { return Strings.ResourceManager.GetString("AnalyzingChanges_Text", null); }
    }
    public static string AnalysisPausedDueToA__Text {
      get { return Strings.ResourceManager.GetString("AnalysisPausedDueToA__Text", null); }
    }
    public static string AnalysisPaused_Text {
      get { return Strings.ResourceManager.GetString("AnalysisPaused_Text", null); }
    }
    /// <summary>
    /// Like every getter here, this returns whatever the current manager yields, including the
    /// error manager's result when no culture component is active.
    /// </summary>
    public static string LoadingPaused_Text {
      get { return Strings.ResourceManager.GetString("LoadingPaused_Text", null); }
    }
  }
}
