/*
 * Declares a set of RPC interfaces marked [RdRpc], together with the enums their members use. Each
 * interface mixes two kinds of member. Some are observable state or event streams
 * (IViewableProperty, UProperty, viewable lists, sets and maps, RdMap, ISignal, USignal) that a
 * peer subscribes to. Others are methods: many return Task for the caller to await, while the rest
 * return a value directly. Most interfaces carry a component attribute that places them on the
 * backend or frontend side, scoped to the shell, a solution or a solution instance. Arguments are
 * mostly search descriptors, running document or text control ids, Guids and file system paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using JetBrains;
using JetBrains.Annotations;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel {
    // Rpc
    [RdRpc]
    [BackendSolutionInstanceComponentInterface]
    public interface IProjectModelSynchronizerFromDiskFrontToBackInterop {
        /// <summary>
        /// Holds a current Boolean and notifies subscribers on each change, so a peer can react to
        /// idleness as it changes.
        /// </summary>
        IViewableProperty<bool> IsIdle { get; }
        /// <summary>
        /// Both sync-status properties carry plain strings; subscribers receive each new value as
        /// it is set.
        /// </summary>
        IViewableProperty<String> CurrentlyRunningSync { get; }
        IViewableProperty<String> RecentSyncErrors { get; }
        /// <summary>
        /// A signal stores no value: only subscribers present when it fires receive the read-only
        /// list of descriptors.
        /// </summary>
        ISignal<System.Collections.Generic.IReadOnlyList<JetBrains.ProjectModel.Search.IProjectSearchDescriptor>> ProjectsUpdatedFromDisk { get; }
        /// <summary>
        /// Localizable(false) marks the reason as a string that is not translated; the path list is
        /// NotNull, so a caller with nothing to sync passes an empty list, not null.
        /// </summary>
        Task<bool> SynchronizeProjectsAsync([Localizable(false)] String reason, [NotNull] IList<VirtualFileSystemPath> projectFilePaths);
        /// <summary>
        /// The Boolean tells the receiver whether the project model came from cache; the caller
        /// awaits the Task&lt;bool&gt; result.
        /// </summary>
        Task<bool> ScheduleInitialProjectSync(bool isProjectModelLoadedFromCache);
        /// <summary>
        /// Takes the caller's Lifetime as its first argument, alongside a non-localized reason
        /// string.
        /// </summary>
        Task<bool> PauseSyncAsync(Lifetime lifetime, [Localizable(false)] String reason);
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel {
    // Rpc
    [RdRpc]
    [BackendSolutionInstanceComponentInterface]
    public interface IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop {
        /// <summary>
        /// UProperty holding the current ProjectSyncSettings value.
        /// </summary>
        UProperty<JetBrains.ProjectModel.Settings.ProjectSyncSettings> ProjectSynchronizationSettings { get; }
        /// <summary>
        /// Set semantics: each path is held at most once, and AddDeferredProject and
        /// RemovedDeferredProject take paths of this same FileSystemPath type.
        /// </summary>
        IViewableSet<FileSystemPath> DeferredProjectFilePaths { get; }
        /// <summary>
        /// Synchronous call; NotNull promises a configuration-and-platform object back, never null.
        /// </summary>
        [NotNull]
        JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations.ISolutionConfigurationAndPlatform GetSolutionConfigurationAndPlatform();
        Task AddDeferredProject(FileSystemPath projectFileLocation);
        Task RemovedDeferredProject(FileSystemPath projectFileLocation);
        /// <summary>
        /// The argument is NotNull and has the same interface type that the synchronous getter
        /// above returns.
        /// </summary>
        Task SetSolutionConfigurationAndPlatformAsync([NotNull] JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations.ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform);
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel {
    // Rpc
    [RdRpc]
    [BackendSolutionComponentInterface]
    public interface IProjectTypeMapperFromEditor {
        /// <summary>
        /// Returns void, so nothing reports back whether a mapping for the editor Guid was made.
        /// </summary>
        void TryDefineProjectTypeMapping(JetBrains.ProjectModel.Search.IProjectFileSearchDescriptor projectFile, Guid editorGuid);
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel {
    // Rpc
    [RdRpc]
    [BackendSolutionInstanceComponentInterface]
    public interface IProjectsFrontToBackInterop {
        /// <summary>
        /// USignal that delivers an IProjectDescriptor to its subscribers.
        /// </summary>
        USignal<JetBrains.ProjectModel.Update.IProjectDescriptor> ProjectAdded { get; }
        /// <summary>
        /// An observable list of Guids, so it keeps order and reports changes to subscribers.
        /// </summary>
        IViewableList<Guid> ProjectGuids { get; }
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel {
    // Rpc
    [RdRpc]
    [BackendSolutionInstanceComponentInterface]
    public interface IUnloadedProjectsFrontToBackInterop {
        /// <summary>
        /// All three project hooks take NotNull descriptors and return a Task&lt;bool&gt; for the
        /// caller to await; the unload form takes a read-only list, so several projects go in one
        /// call.
        /// </summary>
        Task<bool> BeforeProjectsUnloadedAsync([NotNull] System.Collections.Generic.IReadOnlyList<JetBrains.ProjectModel.Search.IProjectSearchDescriptor> projectSearchDescriptors);
        Task<bool> BeforeProjectRemovedAsync([NotNull] JetBrains.ProjectModel.Search.IProjectSearchDescriptor projectSearchDescriptor);
        Task<bool> AfterProjectLoadedAsync([NotNull] JetBrains.ProjectModel.Search.IProjectSearchDescriptor projectSearchDescriptor);
        /// <summary>
        /// Keyed by Guid, so each fired dictionary holds at most one pair per key; each pair joins
        /// a reference descriptor with its properties.
        /// </summary>
        USignal<Dictionary<Guid, Pair<JetBrains.ProjectModel.Update.IProjectReferenceDescriptor, JetBrains.ProjectModel.Properties.IProjectReferenceProperties>>> ReferencesToAdd { get; }
        /// <summary>
        /// Has the same shape as ReferencesToAdd.
        /// </summary>
        USignal<Dictionary<Guid, Pair<JetBrains.ProjectModel.Update.IProjectReferenceDescriptor, JetBrains.ProjectModel.Properties.IProjectReferenceProperties>>> ReferencesToRemove { get; }
        /// <summary>
        /// Per-project signals that carry only the project Guid.
        /// </summary>
        USignal<Guid> BeforeProjectUnloadedSignal { get; }
        USignal<Guid> AfterProjectReloadedSignal { get; }
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel {
    // Rpc
    [RdRpc]
    [BackendSolutionInstanceComponentInterface]
    public interface IVisualStudioToBackendInterop {
        /// <summary>
        /// NotNull here applies to the returned Task; the descriptor inside it has no annotation.
        /// </summary>
        [NotNull]
        Task<JetBrains.ProjectModel.Search.IProjectSearchDescriptor> UpdateOrCreateProjectAsync([NotNull] JetBrains.ProjectModel.Update.IProjectDescriptor projectDescriptor, JetBrains.ProjectModel.Update.UpdateFlags flags);
        /// <summary>
        /// Nested input: each project descriptor is paired with its own list of
        /// reference-descriptor and reference-properties pairs, and notifyChangeManager is passed
        /// as a Boolean flag.
        /// </summary>
        Task UpdateProjectReferencesAsync([NotNull] IList<Pair<JetBrains.ProjectModel.Search.IProjectSearchDescriptor, IList<Pair<JetBrains.ProjectModel.Update.IProjectReferenceDescriptor, JetBrains.ProjectModel.Properties.IProjectReferenceProperties>>>> descriptors, Boolean notifyChangeManager);
        /// <summary>
        /// Adding or removing a reference needs a NotNull configuration-and-platform and a NotNull
        /// reference descriptor, so each change names one configuration.
        /// </summary>
        Task AddReferenceAsync([NotNull] JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations.ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform, [NotNull] JetBrains.ProjectModel.Search.IProjectToModuleReferenceSearchDescriptor referenceSearchDescriptor);
        Task RemoveReferenceAsync([NotNull] JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations.ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform, [NotNull] JetBrains.ProjectModel.Search.IProjectToModuleReferenceSearchDescriptor referenceDescriptor);
        /// <summary>
        /// Takes and returns lists of the same RenameRequest type.
        /// </summary>
        Task<IList<JetBrains.ProjectModel.Interop.RenameRequest>> HandleRenameAsync(IList<JetBrains.ProjectModel.Interop.RenameRequest> renames);
        /// <summary>
        /// Only the parent descriptor may be null (CanBeNull); the moved project's descriptor may
        /// not.
        /// </summary>
        Task HandleMoveProjectAsync([NotNull] JetBrains.ProjectModel.Search.IProjectSearchDescriptor projectSearchDescriptor, [CanBeNull] JetBrains.ProjectModel.Search.IProjectSearchDescriptor parentSearchDescriptor);
        Task HandleRemoveProjectAsync([NotNull] JetBrains.ProjectModel.Search.IProjectSearchDescriptor projectSearchDescriptor);
        /// <summary>
        /// Batch form: one NotNull list of file-or-folder descriptors per call.
        /// </summary>
        Task HandleRemoveAsync([NotNull] IList<JetBrains.ProjectModel.Search.IProjectFileOrFolderSearchDescriptor> removes);
        /// <summary>
        /// Each tuple groups a project descriptor, a VirtualFileSystemPath and file properties; the
        /// list itself has no nullability annotation.
        /// </summary>
        Task UpdateProjectFilePropertiesAsync(List<Tuple<JetBrains.ProjectModel.Search.IProjectSearchDescriptor, VirtualFileSystemPath, JetBrains.ProjectModel.Properties.IProjectFileProperties>> fileProperties);
        /// <summary>
        /// By namespace lookup, ProjectModel.ProjectUpdateReason resolves to the enum declared
        /// below in the Backend.ProjectModel namespace.
        /// </summary>
        Task UpdateProjectsAsync([NotNull] System.Collections.Generic.IEnumerable<JetBrains.ProjectModel.Search.IProjectSearchDescriptor> projectSearchDescriptors, ProjectModel.ProjectUpdateReason updateReason);
        Task FireUpdateAllProjectsAsync();
        /// <summary>
        /// Takes and returns IEnumerable, so callers should enumerate the result rather than assume
        /// it is a list.
        /// </summary>
        Task<System.Collections.Generic.IEnumerable<JetBrains.ProjectModel.Search.IProjectSearchDescriptor>> RemoveRedundantProjects([NotNull] System.Collections.Generic.IEnumerable<JetBrains.ProjectModel.Search.IProjectSearchDescriptor> existingDescriptors);
        /// <summary>
        /// An IEnumerable of KeyValuePair, not a dictionary, so the type itself does not stop one
        /// descriptor from appearing twice.
        /// </summary>
        ISignal<System.Collections.Generic.IEnumerable<KeyValuePair<JetBrains.ProjectModel.Search.IProjectSearchDescriptor, JetBrains.ProjectModel.Update.UpdateFlags>>> UpdateProjects { get; }
        /// <summary>
        /// Both the project descriptor and the debugger properties are NotNull.
        /// </summary>
        Task UpdateVcxDebuggerPropertiesAsync([NotNull] JetBrains.ProjectModel.Search.IProjectSearchDescriptor projectSearchDescriptor, [NotNull] JetBrains.ProjectModel.Properties.VCXProj.VcxDebuggerProperties debuggerProperties);
        Task SetIsRoslynUsedToObtainReferences([NotNull] JetBrains.ProjectModel.Search.IProjectSearchDescriptor projectSearchDescriptor, Boolean isRoslynUsed);
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel {
    // Rd Enums
    public enum ProjectSyncMode {
        /// <summary>
        /// Implicit values: FULLY_COM = 0, BACKEND_LOAD_COM_WRITE = 1, FULLY_BACKEND = 2; inserting
        /// a member shifts the later values wherever they are stored or compared as integers.
        /// </summary>
        FULLY_COM,
        BACKEND_LOAD_COM_WRITE,
        FULLY_BACKEND
    }
    // Rd Enums
    public enum ProjectUpdateReason {
        /// <summary>
        /// Values run in declaration order, from 0 for OnProjectAdd to 8 for NonAutoUpdatePath;
        /// adding a member at the end keeps the existing numbers.
        /// </summary>
        OnProjectAdd,
        OnActiveConfigurationChange,
        OnTargetFrameworkChange,
        REQUEST,
        FilesChange,
        Projectfilechange,
        VcxCompilationAssemblyPropertyModified,
        Folderschange,
        NonAutoUpdatePath
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel.PropertiesExtender {
    // Rpc
    [RdRpc]
    [BackendSolutionComponentInterface]
    public interface IPropertiesExtenderFrontToBackInterop {
        /// <summary>
        /// All five members take the same NotNull item descriptor and return directly rather than
        /// through Task.
        /// </summary>
        Boolean CanExtend([NotNull] JetBrains.ProjectModel.Search.IProjectItemSearchDescriptor projectItemSearchDescriptor);
        /// <summary>
        /// The returned enumerable is NotNull, so an item with no extra properties gives an empty
        /// sequence.
        /// </summary>
        [NotNull]
        IEnumerable<JetBrains.Util.NetFX.Reflection.PropertyDescriptorArgs> GetPropertyDescriptorArgs([NotNull] JetBrains.ProjectModel.Search.IProjectItemSearchDescriptor projectItemSearchDescriptor);
        /// <summary>
        /// Values travel as Object; only the descriptor and property name are NotNull, so
        /// SetPropertyValue may receive a null value.
        /// </summary>
        Object GetPropertyValue([NotNull] JetBrains.ProjectModel.Search.IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] String propertyName);
        void SetPropertyValue([NotNull] JetBrains.ProjectModel.Search.IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] String propertyName, Object value);
        void RunModalUIEditor([NotNull] JetBrains.ProjectModel.Search.IProjectItemSearchDescriptor projectItemSearchDescriptor, [NotNull] String propertyName);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Backend.SinceVs15 {
    // Rpc
    [RdRpc]
    [BackendSolutionComponentInterface]
    [JetBrains.Application.BuildScript.Application.Zones.ZoneMarkerAttribute(new System.Type[] { typeof(JetBrains.ProjectModel.IProjectModelZone) })]
    public interface ICppIntelliSenseInfoFrontToBackInterop {
        // USignal that delivers a project descriptor.
        USignal<JetBrains.ProjectModel.Search.IProjectSearchDescriptor> EnsureProjectLoadedAndSync { get; }
        IViewableList<Guid> CppProjectGuids { get; }
        // Takes the install directory and a lightweight-load flag and returns a
        // CppIntelliSenseInfoConfiguration.
        Task<CppIntelliSenseInfoConfiguration> Initialize(FileSystemPath devEnvInstallDir, Boolean isLightweightSolutionLoad);
        Task MarkFrontAsInitialized(Boolean usingIntelliSenseApis);
        // newIntelliSenseInfo is CanBeNull, so a null update is allowed, while the descriptor must
        // not be null.
        Task UpdateIntelliSenseInfoAsync([NotNull] JetBrains.ProjectModel.Search.IProjectSearchDescriptor projectSearchDescriptor, [CanBeNull] JetBrains.ProjectModel.Properties.VCXProj.CppProjectIntelliSenseInfo newIntelliSenseInfo);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Backend.TextControl.GrayCodeCompletion {
    // Rd Enums
    public enum GrayCodeCompletionMode {
        /// <summary>
        /// Automatic is 0, so default(GrayCodeCompletionMode) is Automatic.
        /// </summary>
        Automatic,
        ManualOnly
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.TextControl.GrayCodeCompletion {
    // Rpc
    [RdRpc]
    [BackendShellComponentInterface]
    public interface IGrayCodeCompletionBackendToVisualStudioInterop {
        /// <summary>
        /// Signal that delivers a RunningTextControlId.
        /// </summary>
        ISignal<JetBrains.TextControl.RunningTextControlId> TriggerManualCompletion { get; }
        /// <summary>
        /// Four Boolean viewable properties follow; each holds a current value, and subscribers see
        /// every change.
        /// </summary>
        IViewableProperty<Boolean> IsEnabled { get; }
        IViewableProperty<Boolean> InvokeOnNewLine { get; }
        IViewableProperty<Boolean> IsExperimentalCompletionEnabled { get; }
        IViewableProperty<Boolean> ShiftTabHintShouldBeShown { get; }
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Backend.UI {
    // Rpc
    [RdRpc]
    [BackendShellComponentInterface]
    public interface IBackendKeyboardEvents {
        /// <summary>
        /// Both window handles are viewable properties of Win32Handle.
        /// </summary>
        IViewableProperty<JetBrains.Interop.WinApi.Wrappers.Win32Handle> KeyboardMessagesReceiver { get; }
        IViewableProperty<JetBrains.Interop.WinApi.Wrappers.Win32Handle> VisualStudioMainWindow { get; }
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.UI {
    // Rpc
    [RdRpc]
    [BackendShellComponentInterface]
    public interface IBackendMainWindow {
        /// <summary>
        /// The primary and active windows are UProperty values of IWin32Window; top-level windows
        /// come as UListEvents.
        /// </summary>
        UProperty<System.Windows.Forms.IWin32Window> PrimaryWindow { get; }
        UProperty<System.Windows.Forms.IWin32Window> ActiveWindow { get; }
        UListEvents<System.Windows.Forms.IWin32Window> TopLevelWindows { get; }
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Wire {
    // Rpc
    [RdRpc]
    [BackendShellComponentInterface]
    public interface IFrontToBackWireInterop {
        /// <summary>
        /// IsBackendConnected keeps a current state, while IsAlive is a signal, so a fire nobody is
        /// subscribed to is not replayed.
        /// </summary>
        IViewableProperty<Boolean> IsBackendConnected { get; }
        ISignal<Boolean> IsAlive { get; }
        /// <summary>
        /// The interval is an Int32 in milliseconds: 5000 means five seconds.
        /// </summary>
        Task SetIsAliveFrequencyAsync(Int32 timeoutInMilliseconds);
        Task SetIsApplicationActiveAsync(Boolean isApplicationActive);
        Task ShutdownBackendAsync();
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Wire.ProjectModel {
    // Rpc
    [RdRpc]
    [BackendShellComponentInterface]
    public interface IFrontToBackSolutionInterop {
        /// <summary>
        /// Creating and closing a solution both return Task&lt;Boolean&gt; for the caller to await.
        /// </summary>
        Task<Boolean> CreateSolutionAsync(JetBrains.ProjectModel.impl.SolutionLocation solutionLocation);
        Task<Boolean> CloseSolutionAsync();
        /// <summary>
        /// The property type is nullable, so observers must handle null as well as every
        /// SolutionLoadTaskKinds value.
        /// </summary>
        UProperty<JetBrains.ProjectModel.Tasks.SolutionLoadTaskKinds?> BackendReadyToRunTaskKind { get; }
        Task StartRunTaskKindsAsync(JetBrains.ProjectModel.Tasks.SolutionLoadTaskKinds kind);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Wire.ProjectModel {
    // Rpc
    [RdRpc]
    [BackendSolutionInstanceComponentInterface]
    public interface IFrontToBackSolutionToolsetInterop {
        /// <summary>
        /// This interface's only member passes an IBuildTool.
        /// </summary>
        Task UpdateBuildToolAsync(JetBrains.ProjectModel.BuildTools.IBuildTool buildTool);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Common.LightBulbs {
    // Rd Enums
    public enum VsLightBulbDisplayMode {
        /// <summary>
        /// Implicit values: HideVsLightBulb = 0, ShowVsLightBulb = 1,
        /// MergeVsActionsIntoMelbetraMenu = 2.
        /// </summary>
        HideVsLightBulb,
        ShowVsLightBulb,
        MergeVsActionsIntoMelbetraMenu
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Common.PeekSessions {
    // Rd Enums
    public enum PeekRelationship {
        DEFINITIONS,
        SEARCH_REQUEST,
        TODO_ITEM
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend {
    // Rpc
    [RdRpc]
    [FrontendSolutionComponentInterface]
    public interface IRdDiagnostics {
        /// <summary>
        /// Returns a map from String keys to Boolean flags.
        /// </summary>
        Task<IDictionary<String, Boolean>> GetActiveExts();
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IVsLanguagesBackToFrontInterop {
        /// <summary>
        /// GetLangPreferences and SetLangPreferences are synchronous; the array method below is the
        /// awaitable batch form.
        /// </summary>
        LanguagePreferences GetLangPreferences(Guid langServiceGuid);
        /// <summary>
        /// NotNull covers the Task, and ItemNotNull, which on a Task applies to its result, marks
        /// the returned array as non-null.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        Task<LanguagePreferences[]> TryGetLangPreferencesAsync(Guid[] langServiceGuids);
        void SetLangPreferences(LanguagePreferences langPreferences);
        ISignal<Boolean> UserPreferencesChanged { get; }
        Task<Boolean> UseTypeScriptLanguageServiceAsync();
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions {
    // Rpc
    [RdRpc]
    [FrontendSolutionComponentInterface]
    public interface IBackendToVisualStudioSolutionActionsInterop {
        /// <summary>
        /// Actions.NewFolderType resolves to the enum declared below: SolutionFolder = 0,
        /// ProjectFolder = 1.
        /// </summary>
        Task ExecuteGenerateNewFolder(Actions.NewFolderType type);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IProcessExplorerInterop {
        /// <summary>
        /// Takes an Int32 process id and returns directly.
        /// </summary>
        void AttachToProcess(Int32 processId);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IShortcutConflictHandlerInterop {
        IViewableList<String> ConflictActionIds { get; }
        Boolean IsActionCalledByShortcut(String actionId);
        /// <summary>
        /// Returns a ShortcutConflictHandlerContinuation: NextExecute = 0, Stop = 1, ExecuteAction
        /// = 2.
        /// </summary>
        Actions.ShortcutConflictHandlerContinuation OnConflictingAction(String actionId);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions {
    // Rd Enums
    public enum NewFolderType {
        SolutionFolder,
        ProjectFolder
    }
    // Rd Enums
    public enum ShortcutConflictHandlerContinuation {
        NextExecute,
        Stop,
        ExecuteAction
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions.Internal {
    // Rpc
    [RdRpc]
    [FrontendSolutionComponentInterface]
    public interface IBackendToVisualStudioInternalRoslynActionsInterop {
        /// <summary>
        /// IsRoslynAvailable is observable; none of the three Dump tasks takes an argument.
        /// </summary>
        IViewableProperty<Boolean> IsRoslynAvailable { get; }
        Task DumpRoslynFixes();
        Task DumpRoslynWorkspace();
        Task DumpRoslynOptions();
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Debugger {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IVsDebuggerMonitor {
        /// <summary>
        /// Debugger.VsDebuggerState resolves to the enum below; the property keeps the current
        /// state, while the signal reaches only current subscribers.
        /// </summary>
        IViewableProperty<Debugger.VsDebuggerState> DebuggerState { get; }
        ISignal<Debugger.VsDebuggerState> DebuggerStateChanged { get; }
        Boolean GetEditAndContinue();
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Debugger {
    // Rd Enums
    public enum VsDebuggerState {
        /// <summary>
        /// Null is 0, so default(VsDebuggerState) is Null, not Off.
        /// </summary>
        Null,
        Off,
        Breakpoint,
        Running
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IUndoManagerBackToFrontInterop {
        /// <summary>
        /// Both UsingGlobalUndoUnit and UsingUndoUnit return an Int32, the same type
        /// TerminateChangeUnit takes as changeUnitId.
        /// </summary>
        Int32 UsingGlobalUndoUnit(String changeName);
        Int32 UsingUndoUnit(JetBrains.DocumentModel.RunningDocumentId documentId, String changeName);
        void TerminateChangeUnit(Int32 changeUnitId);
        Boolean IsBlocked(JetBrains.DocumentModel.RunningDocumentId documentId);
        Task OnExecuteUndoableAction(JetBrains.DocumentModel.IUndoableActionRecord actionRecord);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IVSDOHBackToFront {
        /// <summary>
        /// RdMap from running document id to String.
        /// </summary>
        JetBrains.Rd.Impl.RdMap<JetBrains.DocumentModel.RunningDocumentId, String> Monikers { get; }
        void ClearPendingStreamChanges(JetBrains.DocumentModel.RunningDocumentId documentId);
        /// <summary>
        /// Returns the text together with its System.Text.Encoding as a Tuple.
        /// </summary>
        Tuple<String, System.Text.Encoding> GetText(JetBrains.DocumentModel.RunningDocumentId documentId);
        Boolean ContainsReadOnlyRegions(JetBrains.DocumentModel.RunningDocumentId documentId);
        /// <summary>
        /// The TextRange is the old extent, and changeNewText is the string put in its place.
        /// </summary>
        void ReplaceText(JetBrains.DocumentModel.RunningDocumentId documentId, TextRange changeOldExtent, String changeNewText);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IVsDocumentInSyncMoments {
        /// <summary>
        /// Nested observables: the map's values are themselves viewable sets of ModificationStamp,
        /// so subscribers can watch both the documents and each document's stamps.
        /// </summary>
        JetBrains.Collections.Viewable.IViewableMap<JetBrains.DocumentModel.RunningDocumentId, IViewableSet<JetBrains.Application.Changes.ModificationStamp>> SyncMoments { get; }
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IVsDocumentReadOnlyRegions {
        /// <summary>
        /// MakeReadonly and MakeWritable both take a document id and a TextRange.
        /// </summary>
        void MakeReadonly(JetBrains.DocumentModel.RunningDocumentId documentId, TextRange range);
        void MakeWritable(JetBrains.DocumentModel.RunningDocumentId documentId, TextRange range);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface IVsDocumentWhidbeyBackToFront {
        void TerminateVsdohLifetime(JetBrains.DocumentModel.RunningDocumentId documentId);
        /// <summary>
        /// Takes a document id and an Int32 text length and returns a Boolean.
        /// </summary>
        Boolean IsInSyncWithVs(JetBrains.DocumentModel.RunningDocumentId documentId, Int32 textLength);
        Task CreateAndAttachTextBufferForTheDocumentFromTextAsync(JetBrains.DocumentModel.RunningDocumentId documentId, String moniker, String text);
        Task ReleaseDocumentFromTextAsync(JetBrains.DocumentModel.RunningDocumentId documentId);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE {
    // Rpc
    [RdRpc]
    [FrontendShellComponentInterface]
    public interface ICustomEditorsToFileTypeConverter {
        /// <summary>
        /// Each String key maps to an array of String.
        /// </summary>
        JetBrains.Rd.Impl.RdMap<String, String[]> CustomExtensionMapping { get; }
    }
}

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE {
    // Rpc
    [RdRpc]
    [FrontendSolutionComponentInterface]
    public interface IVsEditorManagerBackToFrontInterop {
        Task CloseTextControlAsync(JetBrains.TextControl.RunningTextControlId textControl, JetBrains.IDE.CloseTextControlSaveOptions mode);
        /// <summary>
        /// filedescDesired is CanBeNull while filepathDesired is NotNull, so a call can name the
        /// file by path alone.
        /// </summary>
        Task<JetBrains.ProjectModel.Search.IProjectFileSearchDescriptor> OpenEditorAsync([CanBeNull] JetBrains.ProjectModel.Search.IProjectFileSearchDescriptor filedescDesired, [NotNull] VirtualFileSystemPath filepathDesired, JetBrains.IDE.OpenFileOptions openFileOptions);
        /// <summary>
        /// Returns Task&lt;Boolean&gt;, and the file descriptor must not be null.
        /// </summary>
        Task<Boolean> AttachToVsTextBufferOrSetTransitionalDocumentOperationsHandlerAsync(JetBrains.TextControl.RunningTextControlId tcid, [NotNull] JetBrains.ProjectModel.Search.IProjectFileSearchDescriptor projectFileSearchDescriptor);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE {
    // Rpc
    [RdRpc]
    [FrontendSolutionComponentInterface]
    [JetBrains.Application.BuildScript.Application.Zones.ZoneMarkerAttribute(new System.Type[] { typeof(JetBrains.DocumentModel.IDocumentModelZone) })]
    public interface IVsEnsureWritableHandlerBackToFrontInterop {
        // Both calls are synchronous, and the interface carries a ZoneMarker for
        // IDocumentModelZone.
        MakingWritableInteropResult TryMakeWritable(MakingWritableInteropArgs args);
        JetBrains.ProjectModel.Model2.Transaction.EnsureWritableHandler.QueryIsWritableResult QueryIsWritable(JetBrains.Util.FileSystemPath projectFileLocation, JetBrains.DocumentModel.RunningDocumentId documentId);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Log {
    // Rpc
    [RdRpc]
    public interface IBackendExceptionTransmitter {
        /// <summary>
        /// This interface carries only [RdRpc], with no component attribute; its USignal delivers
        /// BackendExceptionPayload values.
        /// </summary>
        USignal<BackendExceptionPayload> Exception { get; }
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.NuGet {
    // Rpc
    [RdRpc]
    public interface IVsNugetModel {
        /// <summary>
        /// This interface also carries only [RdRpc]; availability and async work are exposed as
        /// viewable Booleans.
        /// </summary>
        IViewableProperty<Boolean> IsAvailable { get; }
        /// <summary>
        /// Six signals carry package metadata, and the two batch signals carry project metadata.
        /// </summary>
        ISignal<RdVsPackageMetadata> PackageInstalled { get; }
        ISignal<RdVsPackageMetadata> PackageInstalling { get; }
        ISignal<RdVsPackageMetadata> PackageUninstalling { get; }
        ISignal<RdVsPackageMetadata> PackageUninstalled { get; }
        ISignal<RdVsPackageMetadata> ReferenceAdded { get; }
        ISignal<RdVsPackageMetadata> ReferenceRemoved { get; }
        ISignal<RdVsPackageProjectMetadata> BatchStart { get; }
        ISignal<RdVsPackageProjectMetadata> BatchEnd { get; }
        IViewableProperty<Boolean> IsWorkingAsync { get; }
        /// <summary>
        /// InstallPackage names an exact version string, while InstallLatestPackage takes a
        /// prerelease flag instead.
        /// </summary>
        Task InstallPackage(String source, JetBrains.ProjectModel.Search.IProjectSearchDescriptor project, String packageId, String version, Boolean ignoreDependencies);
        Task InstallLatestPackage(String source, JetBrains.ProjectModel.Search.IProjectSearchDescriptor project, String packageId, Boolean prerelease, Boolean ignoreDependencies);
        Task UninstallPackage(JetBrains.ProjectModel.Search.IProjectSearchDescriptor project, String id, Boolean removeDependencies);
        /// <summary>
        /// Returns an array of RdVsPackageMetadata for one project.
        /// </summary>
        Task<RdVsPackageMetadata[]> GetInstalledPackagesAsync(JetBrains.ProjectModel.Search.IProjectSearchDescriptor project);
    }
}
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.NuGet.Internal {
    /// <summary>
    /// Scoped as a frontend solution-instance component, with a single awaitable member that takes
    /// a project descriptor.
    /// </summary>
    [RdRpc]
    [FrontendSolutionInstanceComponentInterface]
    public interface IBackendToVisualStudioNuGetActionsInterop {
        Task DumpNuGetVsPackages(JetBrains.ProjectModel.Search.IProjectSearchDescriptor project);
    }
}
