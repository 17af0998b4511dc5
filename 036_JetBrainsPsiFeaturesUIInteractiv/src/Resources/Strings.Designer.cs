namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources {
    using System;
    using JetBrains.Application.I18n;
    
    
    /// <summary>
    ///    A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class Strings {
        
        private static readonly global::JetBrains.Util.ILogger ourLog = global::JetBrains.Util.Logging.Logger.GetLogger(@"JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings");
        
        private static global::System.Lazy<global::JetBrains.Application.I18n.JetResourceManager> ourResourceManager = null;
        
        static Strings() {
            global::JetBrains.Application.I18n.CultureContextComponent.Instance.Change.Advise(JetBrains.Lifetimes.Lifetime.Eternal, delegate(JetBrains.DataFlow.PropertyChangedEventArgs<JetBrains.Application.I18n.CultureContextComponent> args) {
                global::JetBrains.Application.I18n.CultureContextComponent instance = (args.HasNew ? args.New : null);
                if ((instance != null)) {
                    ourResourceManager = new global::System.Lazy<global::JetBrains.Application.I18n.JetResourceManager>(delegate() {
                        return instance.CreateResourceManager(@"JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources.Strings", typeof(Strings).Assembly);
                    });
                }
                else {
                    ourResourceManager = default(global::System.Lazy<JetResourceManager>);
                }
            });
        }
        
        /// <summary>
        ///   Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::JetBrains.Application.I18n.JetResourceManager ResourceManager {
            get {
                global::System.Lazy<global::JetBrains.Application.I18n.JetResourceManager> current = ourResourceManager;
                if ((current == null)) {
                    return global::JetBrains.Application.I18n.ErrorJetResourceManager.Instance;
                }
                return current.Value;
            }
        }
        
        public static string Choice(string format, params object[] args) {
            global::JetBrains.Application.I18n.Plurals.ChoiceFormatter formatter = ResourceManager.ChoiceFormatter;
            if ((formatter == null)) {
                return "???";
            }
            return string.Format(formatter, format, args);
        }

        public static string AlwaysBuildActionText {
            get {
                return ResourceManager.GetString("AlwaysBuildActionText");
            }
        }

        public static string BuildActionGroupText {
            get {
                return ResourceManager.GetString("BuildActionGroupText");
            }
        }

        public static string BuildActionText {
            get {
                return ResourceManager.GetString("BuildActionText");
            }
        }

        public static string BuildHeuristicActionGroupText {
            get {
                return ResourceManager.GetString("BuildHeuristicActionGroupText");
            }
        }

        public static string BuildResultsActionsActionGroupText {
            get {
                return ResourceManager.GetString("BuildResultsActionsActionGroupText");
            }
        }

        public static string BuildResultsActionText {
            get {
                return ResourceManager.GetString("BuildResultsActionText");
            }
        }

        public static string BuildResultsFiltersActionGroupText {
            get {
                return ResourceManager.GetString("BuildResultsFiltersActionGroupText");
            }
        }

        public static string BuildRunActionText {
            get {
                return ResourceManager.GetString("BuildRunActionText");
            }
        }

        public static string BuildSelectionActionText {
            get {
                return ResourceManager.GetString("BuildSelectionActionText");
            }
        }

        public static string BuildTimeThresholdInSecondsSettingDescription {
            get {
                return ResourceManager.GetString("BuildTimeThresholdInSecondsSettingDescription");
            }
        }

        public static string CancelBuildActionText {
            get {
                return ResourceManager.GetString("CancelBuildActionText");
            }
        }

        public static string CleanActionText {
            get {
                return ResourceManager.GetString("CleanActionText");
            }
        }

        public static string CleanSelectionActionText {
            get {
                return ResourceManager.GetString("CleanSelectionActionText");
            }
        }

        public static string ConfiguresMelbeTraBuildSuggesterSettingDescription {
            get {
                return ResourceManager.GetString("ConfiguresMelbeTraBuildSuggesterSettingDescription");
            }
        }

        public static string ContextMenuActionGroupText {
            get {
                return ResourceManager.GetString("ContextMenuActionGroupText");
            }
        }

        public static string EditedProjectsActionText {
            get {
                return ResourceManager.GetString("EditedProjectsActionText");
            }
        }

        public static string ExcludedProjectsActionText {
            get {
                return ResourceManager.GetString("ExcludedProjectsActionText");
            }
        }

        public static string HeuristicsOptionPageTitle {
            get {
                return ResourceManager.GetString("HeuristicsOptionPageTitle");
            }
        }

        public static string LocateInSolutionExplorerActionText {
            get {
                return ResourceManager.GetString("LocateInSolutionExplorerActionText");
            }
        }

        public static string LongBuildsCountBeforeNotificationSettingDescription {
            get {
                return ResourceManager.GetString("LongBuildsCountBeforeNotificationSettingDescription");
            }
        }

        public static string MinimumNumberOfProjectsRequiredForSuggestionSettingDescription {
            get {
                return ResourceManager.GetString("MinimumNumberOfProjectsRequiredForSuggestionSettingDescription");
            }
        }

        public static string NeverBuildActionText {
            get {
                return ResourceManager.GetString("NeverBuildActionText");
            }
        }

        public static string ProjectsWithWarningsActionText {
            get {
                return ResourceManager.GetString("ProjectsWithWarningsActionText");
            }
        }

        public static string RebuildActionText {
            get {
                return ResourceManager.GetString("RebuildActionText");
            }
        }

        public static string RebuildSelectionActionText {
            get {
                return ResourceManager.GetString("RebuildSelectionActionText");
            }
        }

        public static string SetDefaultActionText {
            get {
                return ResourceManager.GetString("SetDefaultActionText");
            }
        }

        public static string SettingsPageActionText {
            get {
                return ResourceManager.GetString("SettingsPageActionText");
            }
        }

        public static string SkippedProjectsActionText {
            get {
                return ResourceManager.GetString("SkippedProjectsActionText");
            }
        }

        public static string SucceededProjectsActionText {
            get {
                return ResourceManager.GetString("SucceededProjectsActionText");
            }
        }

        public static string UseMelbeTraBuildActionText {
            get {
                return ResourceManager.GetString("UseMelbeTraBuildActionText");
            }
        }

        public static string UseVSBuildActionText {
            get {
                return ResourceManager.GetString("UseVSBuildActionText");
            }
        }

        public static string PleaseOpenSolution_Text_Text {
            get {
                return ResourceManager.GetString("PleaseOpenSolution_Text_Text");
            }
        }

        public static string Output_ToolTip {
            get {
                return ResourceManager.GetString("Output_ToolTip");
            }
        }

        public static string Status_ToolTip {
            get {
                return ResourceManager.GetString("Status_ToolTip");
            }
        }

        public static string Warning_ToolTip {
            get {
                return ResourceManager.GetString("Warning_ToolTip");
            }
        }

        public static string Error_ToolTip {
            get {
                return ResourceManager.GetString("Error_ToolTip");
            }
        }

        public static string Console_ToolTip {
            get {
                return ResourceManager.GetString("Console_ToolTip");
            }
        }

        public static string Cancel_Text {
            get {
                return ResourceManager.GetString("Cancel_Text");
            }
        }

        public static string Build_Text {
            get {
                return ResourceManager.GetString("Build_Text");
            }
        }

        public static string SearchBuildResults_Text {
            get {
                return ResourceManager.GetString("SearchBuildResults_Text");
            }
        }

        public static string BuildResults_Text {
            get {
                return ResourceManager.GetString("BuildResults_Text");
            }
        }

        public static string Message_Text {
            get {
                return ResourceManager.GetString("Message_Text");
            }
        }

        public static string Status_Text {
            get {
                return ResourceManager.GetString("Status_Text");
            }
        }

        public static string Warning_Text {
            get {
                return ResourceManager.GetString("Warning_Text");
            }
        }

        public static string Error_Text {
            get {
                return ResourceManager.GetString("Error_Text");
            }
        }

        public static string Console_Text {
            get {
                return ResourceManager.GetString("Console_Text");
            }
        }

        public static string CannotBuildSelectionBecauseItContains_Text {
            get {
                return ResourceManager.GetString("CannotBuildSelectionBecauseItContains_Text");
            }
        }

        public static string CannotStartABuildInDebugMode_Text {
            get {
                return ResourceManager.GetString("CannotStartABuildInDebugMode_Text");
            }
        }

        public static string CannotStartABuildBecauseAnotherBuild_Text {
            get {
                return ResourceManager.GetString("CannotStartABuildBecauseAnotherBuild_Text");
            }
        }

        public static string SolutionBuilder_Caption {
            get {
                return ResourceManager.GetString("SolutionBuilder_Caption");
            }
        }

        public static string BuildHasFailedTheStartupProjectWill_Text {
            get {
                return ResourceManager.GetString("BuildHasFailedTheStartupProjectWill_Text");
            }
        }

        public static string BuildWasCancelledTheStartupProjectWill_Text {
            get {
                return ResourceManager.GetString("BuildWasCancelledTheStartupProjectWill_Text");
            }
        }

        public static string CouldNotStartTheProjectOutputNN__Text {
            get {
                return ResourceManager.GetString("CouldNotStartTheProjectOutputNN__Text");
            }
        }

        public static string RunStartupProject_Caption {
            get {
                return ResourceManager.GetString("RunStartupProject_Caption");
            }
        }

        public static string PrepareBuildResults_Text {
            get {
                return ResourceManager.GetString("PrepareBuildResults_Text");
            }
        }

        public static string PrepareBuildResults__Text {
            get {
                return ResourceManager.GetString("PrepareBuildResults__Text");
            }
        }

        public static string BuildCancelled_Text {
            get {
                return ResourceManager.GetString("BuildCancelled_Text");
            }
        }

        public static string BuildSucceededWith_Errors_Text {
            get {
                return ResourceManager.GetString("BuildSucceededWith_Errors_Text");
            }
        }

        public static string BuildSucceeded_Warnings_Text {
            get {
                return ResourceManager.GetString("BuildSucceeded_Warnings_Text");
            }
        }

        public static string BuildSucceeded_Text {
            get {
                return ResourceManager.GetString("BuildSucceeded_Text");
            }
        }

        public static string BuildFailed_Errors_Text {
            get {
                return ResourceManager.GetString("BuildFailed_Errors_Text");
            }
        }

        public static string BuildFailed_Warnings_Text {
            get {
                return ResourceManager.GetString("BuildFailed_Warnings_Text");
            }
        }

        public static string BuildFailedWithoutErrors_Text {
            get {
                return ResourceManager.GetString("BuildFailedWithoutErrors_Text");
            }
        }

        public static string ThereIsNoSolutionOpen_Text {
            get {
                return ResourceManager.GetString("ThereIsNoSolutionOpen_Text");
            }
        }

        public static string CannotCancelABuildBecauseThereAreNo_Text {
            get {
                return ResourceManager.GetString("CannotCancelABuildBecauseThereAreNo_Text");
            }
        }

        public static string Unknown_Text {
            get {
                return ResourceManager.GetString("Unknown_Text");
            }
        }

        public static string Settings_Build_Text {
            get {
                return ResourceManager.GetString("Settings_Build_Text");
            }
        }

        public static string MelbeTraCanSignificantlyReduceBuild_Text {
            get {
                return ResourceManager.GetString("MelbeTraCanSignificantlyReduceBuild_Text");
            }
        }

        public static string MelbeTraCanSignificantlyReduceBuildTime_Text {
            get {
                return ResourceManager.GetString("MelbeTraCanSignificantlyReduceBuildTime_Text");
            }
        }

        public static string Configure_Text {
            get {
                return ResourceManager.GetString("Configure_Text");
            }
        }
    }
}
