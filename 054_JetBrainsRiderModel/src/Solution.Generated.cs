/*
 * Holds one composite model node that groups thirty-seven members under a single bindable parent:
 * thirty nested models, two framework maps, three boolean properties and two signals. A caller
 * either builds one through the public constructor, passing only an open strategy so every other
 * slot gets a fresh empty instance, or gets one from the static Read delegate, which decodes every
 * member from a stream. Identify, Init, Print, Read and Write all visit the same members in the
 * same fixed sequence. That sequence acts as a positional schema: Write emits members in exactly
 * the order Read consumes them, and Init attaches each one under its own string key. No member can
 * be replaced after construction; only the contents of each member change afterwards.
 */
using JetBrains.Annotations;
using JetBrains.Collections;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Util;
using JetBrains.Util.Logging;
using System;


// MelbeTra disable RedundantNameQualifier
// MelbeTra disable LocalVariableHidesMember
// MelbeTra disable RedundantNameQualifier
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable PartialTypeWithSinglePart
// MelbeTra disable ArrangeThisQualifier
// MelbeTra disable ArrangeRedundantParentheses
// MelbeTra disable ConvertPropertyToExpressionBody
// MelbeTra disable DoNotCallOverridableMethodsInConstructor
// MelbeTra disable InconsistentNaming
// MelbeTra disable JoinDeclarationAndInitializer
// MelbeTra disable LocalVariableHidesMember
// MelbeTra disable PartialMethodWithSinglePart
// MelbeTra disable PartialMethodWithSinglePart
// MelbeTra disable RedundantNameQualifier
// MelbeTra disable RedundantOverridenMember
// MelbeTra disable RedundantThisQualifier
// MelbeTra disable SuggestUseVarKeywordEvident
// MelbeTra disable UnusedMemberHierarchy.Global

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Acts as a parent node: it owns every member object and forwards Identify, Init and Print to
  /// each of them. Adding a member means changing all of these in step: the public and private
  /// constructors, a null check and assignment, a property, Init, Identify, Print, Read and Write.
  /// The position in Read and Write must be identical, or the two ends of a stream will disagree
  /// about which bytes belong to which member.
  /// </summary>
  public class Solution : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Local creation path: only the open strategy comes from the caller, and every other argument
    /// is a new, empty instance. The two maps get their key and value serializers here. The search
    /// popup map uses ReadGotoKind and WriteGotoKind for keys, and the icon map uses integer keys
    /// with string values. Passing null still fails, because the chained private constructor checks
    /// solutionProperties first, which is non-null, then throws ArgumentNullException naming
    /// "solutionOpenStrategy".
    /// </summary>
    public Solution([NotNull] JetBrains.Rider.Model.SolutionOpenStrategy solutionOpenStrategy) : this(new JetBrains.Rider.Model.SolutionProperties(), solutionOpenStrategy, new JetBrains.Rider.Model.ProjectModelView(), new JetBrains.Rider.Model.ProjectModelTasks(), new JetBrains.Rider.Model.RdFileTemplateModel(), new JetBrains.Rider.Model.ProjectPropertiesHostModel(), new JetBrains.Rider.Model.SolutionLifecycle(), new JetBrains.Platform.RdFramework.Impl.RdMap<JetBrains.Rider.Model.GotoKind, JetBrains.Rider.Model.SearchPopup>(JetBrains.Rider.Model.Solution.ReadGotoKind, JetBrains.Rider.Model.Solution.WriteGotoKind, JetBrains.Rider.Model.SearchPopup.Read, JetBrains.Rider.Model.SearchPopup.Write), new JetBrains.Rider.Model.EditableEntityCollection(), new JetBrains.Rider.Model.RunnableProjectsModel(), new JetBrains.Rider.Model.RdTypingAssistHost(), new JetBrains.Rider.Model.ActionPopupSession(), new JetBrains.Rider.Model.RdFindUsagesHost(), new JetBrains.Rider.Model.CodeStructureTree(), new JetBrains.Rider.Model.RdNuGetHost(), new JetBrains.Rider.Model.RdUnitTestHost(), new JetBrains.Rider.Model.QuickDocHostModel(), new JetBrains.Rider.Model.SolutionAnalysisModel(), new JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Navigation>(JetBrains.Rider.Model.Navigation.Read, JetBrains.Rider.Model.Navigation.Write), new JetBrains.Rider.Model.StackTraceFilterProvider(), new JetBrains.Rider.Model.BreakpointHelperHost(), new JetBrains.Rider.Model.DebuggerWorkerConnectionHelperModel(), new JetBrains.Rider.Model.PsiDebuggerHostModel(), new JetBrains.Rider.Model.DebuggerSessionsHostModel(), new JetBrains.Rider.Model.TodoModel(), new JetBrains.Rider.Model.RdPsiElementRangeProvider(), new JetBrains.Rider.Model.RdFrontendEnsureWritableHandler(), new JetBrains.Rider.Model.DebugCompletionProvider(), new JetBrains.Rider.Model.RdDiagnosticsHost(), new JetBrains.Rider.Model.FileSystemModel(), new JetBrains.Rider.Model.RdLiveTemplateHost(), new JetBrains.Rider.Model.RdTextEditingGateway(), new JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, System.String>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString), new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool), new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool), new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool), new JetBrains.Platform.RdFramework.Impl.RdSignal<System.Boolean>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool))
    {
    }
    /// <summary>
    /// Shared by the public constructor and the Read delegate, so every instance, whether built
    /// locally or decoded, passes through the same checks and assignments. Parameter order here is
    /// the order Read builds its locals in and the order Write emits members. Keeping the three
    /// lists aligned avoids silently assigning a decoded member to the wrong slot when two adjacent
    /// parameters have compatible types, such as the three boolean properties.
    /// </summary>
    private Solution([NotNull] JetBrains.Rider.Model.SolutionProperties solutionProperties, [NotNull] JetBrains.Rider.Model.SolutionOpenStrategy solutionOpenStrategy, [NotNull] JetBrains.Rider.Model.ProjectModelView projectModelView, [NotNull] JetBrains.Rider.Model.ProjectModelTasks projectModelTasks, [NotNull] JetBrains.Rider.Model.RdFileTemplateModel fileTemplateModel, [NotNull] JetBrains.Rider.Model.ProjectPropertiesHostModel projectPropertiesHostModel, [NotNull] JetBrains.Rider.Model.SolutionLifecycle solutionLifecycle, [NotNull] JetBrains.Platform.RdFramework.Impl.RdMap<JetBrains.Rider.Model.GotoKind, JetBrains.Rider.Model.SearchPopup> searchPopups, [NotNull] JetBrains.Rider.Model.EditableEntityCollection editors, [NotNull] JetBrains.Rider.Model.RunnableProjectsModel runnableProjectsModel, [NotNull] JetBrains.Rider.Model.RdTypingAssistHost typingAssistHost, [NotNull] JetBrains.Rider.Model.ActionPopupSession actionPopupSession, [NotNull] JetBrains.Rider.Model.RdFindUsagesHost findUsagesHost, [NotNull] JetBrains.Rider.Model.CodeStructureTree codeStructureTree, [NotNull] JetBrains.Rider.Model.RdNuGetHost nuGetHost, [NotNull] JetBrains.Rider.Model.RdUnitTestHost unitTestHost, [NotNull] JetBrains.Rider.Model.QuickDocHostModel quickDocHost, [NotNull] JetBrains.Rider.Model.SolutionAnalysisModel solutionAnalysisModel, [NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Navigation> navigate, [NotNull] JetBrains.Rider.Model.StackTraceFilterProvider stackTraceFilterProvider, [NotNull] JetBrains.Rider.Model.BreakpointHelperHost breakpointHelperHost, [NotNull] JetBrains.Rider.Model.DebuggerWorkerConnectionHelperModel debuggerWorkerConnectionHelper, [NotNull] JetBrains.Rider.Model.PsiDebuggerHostModel psiDebuggerHost, [NotNull] JetBrains.Rider.Model.DebuggerSessionsHostModel debuggerSessionsHost, [NotNull] JetBrains.Rider.Model.TodoModel todoModel, [NotNull] JetBrains.Rider.Model.RdPsiElementRangeProvider psiElementRangeProvider, [NotNull] JetBrains.Rider.Model.RdFrontendEnsureWritableHandler frontendEnsureWritableHandler, [NotNull] JetBrains.Rider.Model.DebugCompletionProvider debugCompletionProvider, [NotNull] JetBrains.Rider.Model.RdDiagnosticsHost diagnosticsHost, [NotNull] JetBrains.Rider.Model.FileSystemModel fileSystemModel, [NotNull] JetBrains.Rider.Model.RdLiveTemplateHost liveTemplateHost, [NotNull] JetBrains.Rider.Model.RdTextEditingGateway textEditingGateway, [NotNull] JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, System.String> iconStrings, [NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> isLoaded, [NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> isLoading, [NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> isDotNetCoreReady, [NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<System.Boolean> invalidateCaches)
    {
      // Checks run in declaration order, so when several arguments are null, the exception names
      // only the first one. For example, if both editors and isLoaded are null, the exception
      // names "editors". Because Read passes its decoded locals straight in, any member reader
      // that returned null would surface here as an ArgumentNullException rather than later as a
      // NullReferenceException.
      if (solutionProperties == null) throw new System.ArgumentNullException("solutionProperties");
      if (solutionOpenStrategy == null) throw new System.ArgumentNullException("solutionOpenStrategy");
      if (projectModelView == null) throw new System.ArgumentNullException("projectModelView");
      if (projectModelTasks == null) throw new System.ArgumentNullException("projectModelTasks");
      if (fileTemplateModel == null) throw new System.ArgumentNullException("fileTemplateModel");
      if (projectPropertiesHostModel == null) throw new System.ArgumentNullException("projectPropertiesHostModel");
      if (solutionLifecycle == null) throw new System.ArgumentNullException("solutionLifecycle");
      if (searchPopups == null) throw new System.ArgumentNullException("searchPopups");
      if (editors == null) throw new System.ArgumentNullException("editors");
      if (runnableProjectsModel == null) throw new System.ArgumentNullException("runnableProjectsModel");
      if (typingAssistHost == null) throw new System.ArgumentNullException("typingAssistHost");
      if (actionPopupSession == null) throw new System.ArgumentNullException("actionPopupSession");
      if (findUsagesHost == null) throw new System.ArgumentNullException("findUsagesHost");
      if (codeStructureTree == null) throw new System.ArgumentNullException("codeStructureTree");
      if (nuGetHost == null) throw new System.ArgumentNullException("nuGetHost");
      if (unitTestHost == null) throw new System.ArgumentNullException("unitTestHost");
      if (quickDocHost == null) throw new System.ArgumentNullException("quickDocHost");
      if (solutionAnalysisModel == null) throw new System.ArgumentNullException("solutionAnalysisModel");
      if (navigate == null) throw new System.ArgumentNullException("navigate");
      if (stackTraceFilterProvider == null) throw new System.ArgumentNullException("stackTraceFilterProvider");
      if (breakpointHelperHost == null) throw new System.ArgumentNullException("breakpointHelperHost");
      if (debuggerWorkerConnectionHelper == null) throw new System.ArgumentNullException("debuggerWorkerConnectionHelper");
      if (psiDebuggerHost == null) throw new System.ArgumentNullException("psiDebuggerHost");
      if (debuggerSessionsHost == null) throw new System.ArgumentNullException("debuggerSessionsHost");
      if (todoModel == null) throw new System.ArgumentNullException("todoModel");
      if (psiElementRangeProvider == null) throw new System.ArgumentNullException("psiElementRangeProvider");
      if (frontendEnsureWritableHandler == null) throw new System.ArgumentNullException("frontendEnsureWritableHandler");
      if (debugCompletionProvider == null) throw new System.ArgumentNullException("debugCompletionProvider");
      if (diagnosticsHost == null) throw new System.ArgumentNullException("diagnosticsHost");
      if (fileSystemModel == null) throw new System.ArgumentNullException("fileSystemModel");
      if (liveTemplateHost == null) throw new System.ArgumentNullException("liveTemplateHost");
      if (textEditingGateway == null) throw new System.ArgumentNullException("textEditingGateway");
      if (iconStrings == null) throw new System.ArgumentNullException("iconStrings");
      if (isLoaded == null) throw new System.ArgumentNullException("isLoaded");
      if (isLoading == null) throw new System.ArgumentNullException("isLoading");
      if (isDotNetCoreReady == null) throw new System.ArgumentNullException("isDotNetCoreReady");
      if (invalidateCaches == null) throw new System.ArgumentNullException("invalidateCaches");
      // Assignment happens only after every check has passed, so a failed construction never
      // leaves a partly populated object. The seven framework members (two maps, three properties,
      // two signals) go into private readonly fields, which also lets Write reach their concrete
      // types. The nested models go into auto-properties whose setters are private and used
      // nowhere else in this class.
      SolutionProperties = solutionProperties;
      SolutionOpenStrategy = solutionOpenStrategy;
      ProjectModelView = projectModelView;
      ProjectModelTasks = projectModelTasks;
      FileTemplateModel = fileTemplateModel;
      ProjectPropertiesHostModel = projectPropertiesHostModel;
      SolutionLifecycle = solutionLifecycle;
      _SearchPopups = searchPopups;
      Editors = editors;
      RunnableProjectsModel = runnableProjectsModel;
      TypingAssistHost = typingAssistHost;
      ActionPopupSession = actionPopupSession;
      FindUsagesHost = findUsagesHost;
      CodeStructureTree = codeStructureTree;
      NuGetHost = nuGetHost;
      UnitTestHost = unitTestHost;
      QuickDocHost = quickDocHost;
      SolutionAnalysisModel = solutionAnalysisModel;
      _Navigate = navigate;
      StackTraceFilterProvider = stackTraceFilterProvider;
      BreakpointHelperHost = breakpointHelperHost;
      DebuggerWorkerConnectionHelper = debuggerWorkerConnectionHelper;
      PsiDebuggerHost = psiDebuggerHost;
      DebuggerSessionsHost = debuggerSessionsHost;
      TodoModel = todoModel;
      PsiElementRangeProvider = psiElementRangeProvider;
      FrontendEnsureWritableHandler = frontendEnsureWritableHandler;
      DebugCompletionProvider = debugCompletionProvider;
      DiagnosticsHost = diagnosticsHost;
      FileSystemModel = fileSystemModel;
      LiveTemplateHost = liveTemplateHost;
      TextEditingGateway = textEditingGateway;
      _IconStrings = iconStrings;
      _IsLoaded = isLoaded;
      _IsLoading = isLoading;
      _IsDotNetCoreReady = isDotNetCoreReady;
      _InvalidateCaches = invalidateCaches;
      // The flag is turned on for the icon map and the three boolean properties, all of which hold
      // primitive values. It stays at its default on the search popup map, whose values are
      // SearchPopup objects, and on both signals, including invalidateCaches despite its boolean
      // payload. It is set on the constructor arguments, which are the same objects just stored in
      // the fields, so it is already in place before Identify or Init runs.
      iconStrings.OptimizeNested = true;
      isLoaded.OptimizeNested = true;
      isLoading.OptimizeNested = true;
      isDotNetCoreReady.OptimizeNested = true;
    }
    /// <summary>
    /// Each nested model is exposed through a property with a private setter that only the
    /// constructor assigns. The reference stays stable for the object's whole life, so handlers
    /// attached to a member never need to follow a replacement.
    /// </summary>
    [NotNull] public JetBrains.Rider.Model.SolutionProperties SolutionProperties { get; private set; }
    [NotNull] public JetBrains.Rider.Model.SolutionOpenStrategy SolutionOpenStrategy { get; private set; }
    [NotNull] public JetBrains.Rider.Model.ProjectModelView ProjectModelView { get; private set; }
    [NotNull] public JetBrains.Rider.Model.ProjectModelTasks ProjectModelTasks { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdFileTemplateModel FileTemplateModel { get; private set; }
    [NotNull] public JetBrains.Rider.Model.ProjectPropertiesHostModel ProjectPropertiesHostModel { get; private set; }
    [NotNull] public JetBrains.Rider.Model.SolutionLifecycle SolutionLifecycle { get; private set; }
    /// <summary>
    /// Kept as the concrete map type so that Init, Identify, Print and Write can call the framework
    /// extension methods on it. Outside callers see only the narrower map interface returned by
    /// SearchPopups.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdMap<JetBrains.Rider.Model.GotoKind, JetBrains.Rider.Model.SearchPopup> _SearchPopups;
    /// <summary>
    /// Returns the same map instance on every call, viewed through IViewableMap. Entries added or
    /// removed through this view are changes to the bound map itself, not to a copy.
    /// </summary>
    [NotNull] public IViewableMap<JetBrains.Rider.Model.GotoKind, JetBrains.Rider.Model.SearchPopup> SearchPopups
    {
      get
      {
        return _SearchPopups;
      }
    }
    [NotNull] public JetBrains.Rider.Model.EditableEntityCollection Editors { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RunnableProjectsModel RunnableProjectsModel { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdTypingAssistHost TypingAssistHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.ActionPopupSession ActionPopupSession { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdFindUsagesHost FindUsagesHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.CodeStructureTree CodeStructureTree { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdNuGetHost NuGetHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdUnitTestHost UnitTestHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.QuickDocHostModel QuickDocHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.SolutionAnalysisModel SolutionAnalysisModel { get; private set; }
    /// <summary>
    /// Holds the concrete signal that carries Navigation values. Its value readers and writers are
    /// Navigation.Read and Navigation.Write, supplied by the public constructor or by the Read
    /// delegate.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Navigation> _Navigate;
    /// <summary>
    /// Exposes the signal only as an ISource of Navigation. Code outside this class gets just that
    /// interface's operations, while the class itself keeps the full RdSignal for binding,
    /// identification, printing and serialization.
    /// </summary>
    [NotNull] public ISource<JetBrains.Rider.Model.Navigation> Navigate
    {
      get
      {
        return _Navigate;
      }
    }
    [NotNull] public JetBrains.Rider.Model.StackTraceFilterProvider StackTraceFilterProvider { get; private set; }
    [NotNull] public JetBrains.Rider.Model.BreakpointHelperHost BreakpointHelperHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.DebuggerWorkerConnectionHelperModel DebuggerWorkerConnectionHelper { get; private set; }
    [NotNull] public JetBrains.Rider.Model.PsiDebuggerHostModel PsiDebuggerHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.DebuggerSessionsHostModel DebuggerSessionsHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.TodoModel TodoModel { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdPsiElementRangeProvider PsiElementRangeProvider { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdFrontendEnsureWritableHandler FrontendEnsureWritableHandler { get; private set; }
    [NotNull] public JetBrains.Rider.Model.DebugCompletionProvider DebugCompletionProvider { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdDiagnosticsHost DiagnosticsHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.FileSystemModel FileSystemModel { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdLiveTemplateHost LiveTemplateHost { get; private set; }
    [NotNull] public JetBrains.Rider.Model.RdTextEditingGateway TextEditingGateway { get; private set; }
    /// <summary>
    /// Int32 keys map to String values, serialized with the framework's integer and string readers
    /// and writers. It is one of the four members whose OptimizeNested flag the constructor sets.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, System.String> _IconStrings;
    /// <summary>
    /// Exposes the icon map through the same kind of viewable-map interface as SearchPopups, and
    /// likewise returns the underlying instance rather than a snapshot.
    /// </summary>
    [NotNull] public IViewableMap<System.Int32, System.String> IconStrings
    {
      get
      {
        return _IconStrings;
      }
    }
    /// <summary>
    /// The three boolean property fields each use ReadBool and WriteBool. They are independent:
    /// nothing in this class ties the values of IsLoaded and IsLoading together, so any rule
    /// between them has to be enforced by whoever sets them.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> _IsLoaded;
    /// <summary>
    /// Typed as IRdProperty rather than the concrete class, so callers can read and change the
    /// value and watch for changes without reaching the framework-only members used by Init,
    /// Identify and Write.
    /// </summary>
    [NotNull] public IRdProperty<System.Boolean> IsLoaded
    {
      get
      {
        return _IsLoaded;
      }
    }
    /// <summary>
    /// Second boolean property. It has the same serializers and OptimizeNested setting as IsLoaded,
    /// and sits between IsLoaded and IsDotNetCoreReady in every member sequence.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> _IsLoading;
    [NotNull] public IRdProperty<System.Boolean> IsLoading
    {
      get
      {
        return _IsLoading;
      }
    }
    /// <summary>
    /// Third boolean property. It comes after IsLoading in the constructor, Init, Identify, Print,
    /// Read and Write alike.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> _IsDotNetCoreReady;
    [NotNull] public IRdProperty<System.Boolean> IsDotNetCoreReady
    {
      get
      {
        return _IsDotNetCoreReady;
      }
    }
    /// <summary>
    /// A boolean-valued signal, the last member in every sequence. Unlike the three boolean
    /// properties, the constructor does not set OptimizeNested on it.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<System.Boolean> _InvalidateCaches;
    /// <summary>
    /// Exposed as ISink of Boolean, a different interface from the ISource used for Navigate. The
    /// two signals therefore offer outside callers different sets of operations, even though both
    /// fields are RdSignal.
    /// </summary>
    [NotNull] public ISink<System.Boolean> InvalidateCaches
    {
      get
      {
        return _InvalidateCaches;
      }
    }
    /// <summary>
    /// Runs when this node is bound under the given lifetime. It binds each of the thirty-seven
    /// members with this object as parent and a fixed string key. Each key is the camel-cased
    /// member name, the same text Print writes before each value. Changing a key string changes how
    /// that member is identified under this parent, so keys should be treated as part of the
    /// model's external shape.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      // Some calls use a this. qualifier and others do not. Both reach the same property, so the
      // mix has no effect on behaviour.
      this.SolutionProperties.BindEx<JetBrains.Rider.Model.SolutionProperties>(lifetime, this, "solutionProperties");
      this.SolutionOpenStrategy.BindEx<JetBrains.Rider.Model.SolutionOpenStrategy>(lifetime, this, "solutionOpenStrategy");
      ProjectModelView.BindEx<JetBrains.Rider.Model.ProjectModelView>(lifetime, this, "projectModelView");
      this.ProjectModelTasks.BindEx<JetBrains.Rider.Model.ProjectModelTasks>(lifetime, this, "projectModelTasks");
      FileTemplateModel.BindEx<JetBrains.Rider.Model.RdFileTemplateModel>(lifetime, this, "fileTemplateModel");
      this.ProjectPropertiesHostModel.BindEx<JetBrains.Rider.Model.ProjectPropertiesHostModel>(lifetime, this, "projectPropertiesHostModel");
      this.SolutionLifecycle.BindEx<JetBrains.Rider.Model.SolutionLifecycle>(lifetime, this, "solutionLifecycle");
      // Framework members are bound through their private fields, not their public interface
      // views, because BindEx is called here with the concrete RdMap type as its type argument.
      _SearchPopups.BindEx<JetBrains.Platform.RdFramework.Impl.RdMap<JetBrains.Rider.Model.GotoKind, JetBrains.Rider.Model.SearchPopup>>(lifetime, this, "searchPopups");
      Editors.BindEx<JetBrains.Rider.Model.EditableEntityCollection>(lifetime, this, "editors");
      this.RunnableProjectsModel.BindEx<JetBrains.Rider.Model.RunnableProjectsModel>(lifetime, this, "runnableProjectsModel");
      TypingAssistHost.BindEx<JetBrains.Rider.Model.RdTypingAssistHost>(lifetime, this, "typingAssistHost");
      this.ActionPopupSession.BindEx<JetBrains.Rider.Model.ActionPopupSession>(lifetime, this, "actionPopupSession");
      FindUsagesHost.BindEx<JetBrains.Rider.Model.RdFindUsagesHost>(lifetime, this, "findUsagesHost");
      this.CodeStructureTree.BindEx<JetBrains.Rider.Model.CodeStructureTree>(lifetime, this, "codeStructureTree");
      NuGetHost.BindEx<JetBrains.Rider.Model.RdNuGetHost>(lifetime, this, "nuGetHost");
      UnitTestHost.BindEx<JetBrains.Rider.Model.RdUnitTestHost>(lifetime, this, "unitTestHost");
      QuickDocHost.BindEx<JetBrains.Rider.Model.QuickDocHostModel>(lifetime, this, "quickDocHost");
      this.SolutionAnalysisModel.BindEx<JetBrains.Rider.Model.SolutionAnalysisModel>(lifetime, this, "solutionAnalysisModel");
      // The Navigation signal binds at position nineteen, between solutionAnalysisModel and
      // stackTraceFilterProvider. This matches its position in Identify, Print, Read, Write and
      // the constructor.
      _Navigate.BindEx<JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Navigation>>(lifetime, this, "navigate");
      this.StackTraceFilterProvider.BindEx<JetBrains.Rider.Model.StackTraceFilterProvider>(lifetime, this, "stackTraceFilterProvider");
      this.BreakpointHelperHost.BindEx<JetBrains.Rider.Model.BreakpointHelperHost>(lifetime, this, "breakpointHelperHost");
      DebuggerWorkerConnectionHelper.BindEx<JetBrains.Rider.Model.DebuggerWorkerConnectionHelperModel>(lifetime, this, "debuggerWorkerConnectionHelper");
      PsiDebuggerHost.BindEx<JetBrains.Rider.Model.PsiDebuggerHostModel>(lifetime, this, "psiDebuggerHost");
      DebuggerSessionsHost.BindEx<JetBrains.Rider.Model.DebuggerSessionsHostModel>(lifetime, this, "debuggerSessionsHost");
      this.TodoModel.BindEx<JetBrains.Rider.Model.TodoModel>(lifetime, this, "todoModel");
      PsiElementRangeProvider.BindEx<JetBrains.Rider.Model.RdPsiElementRangeProvider>(lifetime, this, "psiElementRangeProvider");
      FrontendEnsureWritableHandler.BindEx<JetBrains.Rider.Model.RdFrontendEnsureWritableHandler>(lifetime, this, "frontendEnsureWritableHandler");
      this.DebugCompletionProvider.BindEx<JetBrains.Rider.Model.DebugCompletionProvider>(lifetime, this, "debugCompletionProvider");
      DiagnosticsHost.BindEx<JetBrains.Rider.Model.RdDiagnosticsHost>(lifetime, this, "diagnosticsHost");
      FileSystemModel.BindEx<JetBrains.Rider.Model.FileSystemModel>(lifetime, this, "fileSystemModel");
      LiveTemplateHost.BindEx<JetBrains.Rider.Model.RdLiveTemplateHost>(lifetime, this, "liveTemplateHost");
      TextEditingGateway.BindEx<JetBrains.Rider.Model.RdTextEditingGateway>(lifetime, this, "textEditingGateway");
      // The last five bindings cover the icon map, the three boolean properties and the
      // invalidateCaches signal, in the same order they appear in the constructor's parameter
      // list.
      _IconStrings.BindEx<JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, System.String>>(lifetime, this, "iconStrings");
      _IsLoaded.BindEx<JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>>(lifetime, this, "isLoaded");
      _IsLoading.BindEx<JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>>(lifetime, this, "isLoading");
      _IsDotNetCoreReady.BindEx<JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>>(lifetime, this, "isDotNetCoreReady");
      _InvalidateCaches.BindEx<JetBrains.Platform.RdFramework.Impl.RdSignal<System.Boolean>>(lifetime, this, "invalidateCaches");
    }
    /// <summary>
    /// Passes the identity source to each member in turn so that every nested model, map, property
    /// and signal can take its identities from the same ids object. It walks the same sequence as
    /// Init, so adding a member here without adding it there, or the reverse, leaves the two lists
    /// out of step.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      // Nested models are reached through their properties, and the seven framework members
      // through their private fields. This mirrors the split used in Init and Write.
      SolutionProperties.IdentifyEx<JetBrains.Rider.Model.SolutionProperties>(ids);
      SolutionOpenStrategy.IdentifyEx<JetBrains.Rider.Model.SolutionOpenStrategy>(ids);
      ProjectModelView.IdentifyEx<JetBrains.Rider.Model.ProjectModelView>(ids);
      ProjectModelTasks.IdentifyEx<JetBrains.Rider.Model.ProjectModelTasks>(ids);
      FileTemplateModel.IdentifyEx<JetBrains.Rider.Model.RdFileTemplateModel>(ids);
      ProjectPropertiesHostModel.IdentifyEx<JetBrains.Rider.Model.ProjectPropertiesHostModel>(ids);
      SolutionLifecycle.IdentifyEx<JetBrains.Rider.Model.SolutionLifecycle>(ids);
      _SearchPopups.IdentifyEx<JetBrains.Platform.RdFramework.Impl.RdMap<JetBrains.Rider.Model.GotoKind, JetBrains.Rider.Model.SearchPopup>>(ids);
      Editors.IdentifyEx<JetBrains.Rider.Model.EditableEntityCollection>(ids);
      RunnableProjectsModel.IdentifyEx<JetBrains.Rider.Model.RunnableProjectsModel>(ids);
      TypingAssistHost.IdentifyEx<JetBrains.Rider.Model.RdTypingAssistHost>(ids);
      ActionPopupSession.IdentifyEx<JetBrains.Rider.Model.ActionPopupSession>(ids);
      FindUsagesHost.IdentifyEx<JetBrains.Rider.Model.RdFindUsagesHost>(ids);
      CodeStructureTree.IdentifyEx<JetBrains.Rider.Model.CodeStructureTree>(ids);
      NuGetHost.IdentifyEx<JetBrains.Rider.Model.RdNuGetHost>(ids);
      UnitTestHost.IdentifyEx<JetBrains.Rider.Model.RdUnitTestHost>(ids);
      QuickDocHost.IdentifyEx<JetBrains.Rider.Model.QuickDocHostModel>(ids);
      SolutionAnalysisModel.IdentifyEx<JetBrains.Rider.Model.SolutionAnalysisModel>(ids);
      _Navigate.IdentifyEx<JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Navigation>>(ids);
      StackTraceFilterProvider.IdentifyEx<JetBrains.Rider.Model.StackTraceFilterProvider>(ids);
      BreakpointHelperHost.IdentifyEx<JetBrains.Rider.Model.BreakpointHelperHost>(ids);
      DebuggerWorkerConnectionHelper.IdentifyEx<JetBrains.Rider.Model.DebuggerWorkerConnectionHelperModel>(ids);
      PsiDebuggerHost.IdentifyEx<JetBrains.Rider.Model.PsiDebuggerHostModel>(ids);
      DebuggerSessionsHost.IdentifyEx<JetBrains.Rider.Model.DebuggerSessionsHostModel>(ids);
      TodoModel.IdentifyEx<JetBrains.Rider.Model.TodoModel>(ids);
      PsiElementRangeProvider.IdentifyEx<JetBrains.Rider.Model.RdPsiElementRangeProvider>(ids);
      FrontendEnsureWritableHandler.IdentifyEx<JetBrains.Rider.Model.RdFrontendEnsureWritableHandler>(ids);
      DebugCompletionProvider.IdentifyEx<JetBrains.Rider.Model.DebugCompletionProvider>(ids);
      DiagnosticsHost.IdentifyEx<JetBrains.Rider.Model.RdDiagnosticsHost>(ids);
      FileSystemModel.IdentifyEx<JetBrains.Rider.Model.FileSystemModel>(ids);
      LiveTemplateHost.IdentifyEx<JetBrains.Rider.Model.RdLiveTemplateHost>(ids);
      TextEditingGateway.IdentifyEx<JetBrains.Rider.Model.RdTextEditingGateway>(ids);
      _IconStrings.IdentifyEx<JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, System.String>>(ids);
      _IsLoaded.IdentifyEx<JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>>(ids);
      _IsLoading.IdentifyEx<JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>>(ids);
      _IsDotNetCoreReady.IdentifyEx<JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>>(ids);
      _InvalidateCaches.IdentifyEx<JetBrains.Platform.RdFramework.Impl.RdSignal<System.Boolean>>(ids);
    }
    /// <summary>
    /// Produces a multi-line dump: a "Solution (" header, then one indented "key = value" line per
    /// member, then a closing parenthesis. Each member renders itself through PrintEx, so nested
    /// models expand their own contents inside this indentation level.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      // The header ends its line, so the first member starts on a fresh line at the deeper
      // indentation.
      printer.Println("Solution (");
      // The indentation cookie is disposed when the using block ends. That returns the printer to
      // its previous depth before the closing parenthesis is written, even if a member's PrintEx
      // throws partway through.
      using (printer.IndentCookie())
      {
        // Each member line follows the same three steps: the label with trailing " = ", the
        // member's own rendering, then a line break. For example, with two members the output
        // reads "Solution (", then "solutionProperties = …" and "solutionOpenStrategy = …" on
        // indented lines, then ")".
        printer.Print("solutionProperties = "); SolutionProperties.PrintEx(printer); printer.Println();
        printer.Print("solutionOpenStrategy = "); SolutionOpenStrategy.PrintEx(printer); printer.Println();
        printer.Print("projectModelView = "); ProjectModelView.PrintEx(printer); printer.Println();
        printer.Print("projectModelTasks = "); ProjectModelTasks.PrintEx(printer); printer.Println();
        printer.Print("fileTemplateModel = "); FileTemplateModel.PrintEx(printer); printer.Println();
        printer.Print("projectPropertiesHostModel = "); ProjectPropertiesHostModel.PrintEx(printer); printer.Println();
        printer.Print("solutionLifecycle = "); SolutionLifecycle.PrintEx(printer); printer.Println();
        printer.Print("searchPopups = "); _SearchPopups.PrintEx(printer); printer.Println();
        printer.Print("editors = "); Editors.PrintEx(printer); printer.Println();
        printer.Print("runnableProjectsModel = "); RunnableProjectsModel.PrintEx(printer); printer.Println();
        printer.Print("typingAssistHost = "); TypingAssistHost.PrintEx(printer); printer.Println();
        printer.Print("actionPopupSession = "); ActionPopupSession.PrintEx(printer); printer.Println();
        printer.Print("findUsagesHost = "); FindUsagesHost.PrintEx(printer); printer.Println();
        printer.Print("codeStructureTree = "); CodeStructureTree.PrintEx(printer); printer.Println();
        printer.Print("nuGetHost = "); NuGetHost.PrintEx(printer); printer.Println();
        printer.Print("unitTestHost = "); UnitTestHost.PrintEx(printer); printer.Println();
        printer.Print("quickDocHost = "); QuickDocHost.PrintEx(printer); printer.Println();
        printer.Print("solutionAnalysisModel = "); SolutionAnalysisModel.PrintEx(printer); printer.Println();
        printer.Print("navigate = "); _Navigate.PrintEx(printer); printer.Println();
        printer.Print("stackTraceFilterProvider = "); StackTraceFilterProvider.PrintEx(printer); printer.Println();
        printer.Print("breakpointHelperHost = "); BreakpointHelperHost.PrintEx(printer); printer.Println();
        printer.Print("debuggerWorkerConnectionHelper = "); DebuggerWorkerConnectionHelper.PrintEx(printer); printer.Println();
        printer.Print("psiDebuggerHost = "); PsiDebuggerHost.PrintEx(printer); printer.Println();
        printer.Print("debuggerSessionsHost = "); DebuggerSessionsHost.PrintEx(printer); printer.Println();
        printer.Print("todoModel = "); TodoModel.PrintEx(printer); printer.Println();
        printer.Print("psiElementRangeProvider = "); PsiElementRangeProvider.PrintEx(printer); printer.Println();
        printer.Print("frontendEnsureWritableHandler = "); FrontendEnsureWritableHandler.PrintEx(printer); printer.Println();
        printer.Print("debugCompletionProvider = "); DebugCompletionProvider.PrintEx(printer); printer.Println();
        printer.Print("diagnosticsHost = "); DiagnosticsHost.PrintEx(printer); printer.Println();
        printer.Print("fileSystemModel = "); FileSystemModel.PrintEx(printer); printer.Println();
        printer.Print("liveTemplateHost = "); LiveTemplateHost.PrintEx(printer); printer.Println();
        printer.Print("textEditingGateway = "); TextEditingGateway.PrintEx(printer); printer.Println();
        printer.Print("iconStrings = "); _IconStrings.PrintEx(printer); printer.Println();
        printer.Print("isLoaded = "); _IsLoaded.PrintEx(printer); printer.Println();
        printer.Print("isLoading = "); _IsLoading.PrintEx(printer); printer.Println();
        printer.Print("isDotNetCoreReady = "); _IsDotNetCoreReady.PrintEx(printer); printer.Println();
        printer.Print("invalidateCaches = "); _InvalidateCaches.PrintEx(printer); printer.Println();
      }
      // The closing parenthesis uses Print rather than Println, so any text a caller writes next
      // continues on the same line.
      printer.Print(")");
    }
    /// <summary>
    /// Reuses Print but hands it a SingleLinePrettyPrinter. The same sequence of labels and values
    /// is therefore built through the single-line printer instead of a multi-line one, and ToString
    /// returns whatever that printer accumulated.
    /// </summary>
    public override string ToString()
    {
      // A new printer is created on every call, so concurrent or repeated ToString calls do not
      // share buffered text.
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    
    
    /// <summary>
    /// Key reader for the search popup map. It decodes a GotoKind through the framework's generic
    /// enum reader and is passed to the map's constructor and to RdMap.Read. These are public
    /// static fields, so the key format used by every later map depends on what they hold at that
    /// moment.
    /// </summary>
    public static CtxReadDelegate<JetBrains.Rider.Model.GotoKind> ReadGotoKind = (ctx, reader) => 
    {
      // The value returned by ReadEnum is cast to GotoKind before the delegate returns it.
      return (JetBrains.Rider.Model.GotoKind)JetBrains.Platform.RdFramework.Impl.Serializers.ReadEnum<JetBrains.Rider.Model.GotoKind>(ctx, reader);
    };
    
    /// <summary>
    /// Key writer paired with ReadGotoKind. Both use the framework's generic enum helpers for the
    /// same type, so a key written by this delegate is read back by its partner.
    /// </summary>
    public static CtxWriteDelegate<JetBrains.Rider.Model.GotoKind> WriteGotoKind = (ctx, writer, value) => 
    {
      JetBrains.Platform.RdFramework.Impl.Serializers.WriteEnum<JetBrains.Rider.Model.GotoKind>(ctx, writer, value);
    };
    
    /// <summary>
    /// Decodes a whole node by reading each member from the same reader in a fixed order and then
    /// calling the private constructor. Each member reader consumes its own portion of the stream
    /// before the next one starts, so this order must match Write exactly. If the two differ by
    /// even one position, every later member is decoded from the wrong bytes.
    /// </summary>
    public static CtxReadDelegate<JetBrains.Rider.Model.Solution> Read = (ctx, reader) => 
    {
      // Nested models decode through their own static Read delegates with the shared ctx and
      // reader, so each of them decodes its own contents before this delegate moves on to the next
      // member.
      var _solutionProperties = JetBrains.Rider.Model.SolutionProperties.Read(ctx, reader);
      var _solutionOpenStrategy = JetBrains.Rider.Model.SolutionOpenStrategy.Read(ctx, reader);
      var _projectModelView = JetBrains.Rider.Model.ProjectModelView.Read(ctx, reader);
      var _projectModelTasks = JetBrains.Rider.Model.ProjectModelTasks.Read(ctx, reader);
      var _fileTemplateModel = JetBrains.Rider.Model.RdFileTemplateModel.Read(ctx, reader);
      var _projectPropertiesHostModel = JetBrains.Rider.Model.ProjectPropertiesHostModel.Read(ctx, reader);
      var _solutionLifecycle = JetBrains.Rider.Model.SolutionLifecycle.Read(ctx, reader);
      // The search popup map is read with the same four serializers the public constructor uses.
      // Keys go through ReadGotoKind and WriteGotoKind, and values through SearchPopup.Read and
      // SearchPopup.Write, so a decoded map encodes its later entries the same way a locally built
      // one does.
      var _searchPopups = JetBrains.Platform.RdFramework.Impl.RdMap<JetBrains.Rider.Model.GotoKind, JetBrains.Rider.Model.SearchPopup>.Read(ctx, reader, JetBrains.Rider.Model.Solution.ReadGotoKind, JetBrains.Rider.Model.Solution.WriteGotoKind, JetBrains.Rider.Model.SearchPopup.Read, JetBrains.Rider.Model.SearchPopup.Write);
      var _editors = JetBrains.Rider.Model.EditableEntityCollection.Read(ctx, reader);
      var _runnableProjectsModel = JetBrains.Rider.Model.RunnableProjectsModel.Read(ctx, reader);
      var _typingAssistHost = JetBrains.Rider.Model.RdTypingAssistHost.Read(ctx, reader);
      var _actionPopupSession = JetBrains.Rider.Model.ActionPopupSession.Read(ctx, reader);
      var _findUsagesHost = JetBrains.Rider.Model.RdFindUsagesHost.Read(ctx, reader);
      var _codeStructureTree = JetBrains.Rider.Model.CodeStructureTree.Read(ctx, reader);
      var _nuGetHost = JetBrains.Rider.Model.RdNuGetHost.Read(ctx, reader);
      var _unitTestHost = JetBrains.Rider.Model.RdUnitTestHost.Read(ctx, reader);
      var _quickDocHost = JetBrains.Rider.Model.QuickDocHostModel.Read(ctx, reader);
      var _solutionAnalysisModel = JetBrains.Rider.Model.SolutionAnalysisModel.Read(ctx, reader);
      // The Navigation signal is read with Navigation.Read and Navigation.Write, matching the
      // serializers the public constructor supplies, so both creation paths give the signal the
      // same value format.
      var _navigate = JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Navigation>.Read(ctx, reader, JetBrains.Rider.Model.Navigation.Read, JetBrains.Rider.Model.Navigation.Write);
      var _stackTraceFilterProvider = JetBrains.Rider.Model.StackTraceFilterProvider.Read(ctx, reader);
      var _breakpointHelperHost = JetBrains.Rider.Model.BreakpointHelperHost.Read(ctx, reader);
      var _debuggerWorkerConnectionHelper = JetBrains.Rider.Model.DebuggerWorkerConnectionHelperModel.Read(ctx, reader);
      var _psiDebuggerHost = JetBrains.Rider.Model.PsiDebuggerHostModel.Read(ctx, reader);
      var _debuggerSessionsHost = JetBrains.Rider.Model.DebuggerSessionsHostModel.Read(ctx, reader);
      var _todoModel = JetBrains.Rider.Model.TodoModel.Read(ctx, reader);
      var _psiElementRangeProvider = JetBrains.Rider.Model.RdPsiElementRangeProvider.Read(ctx, reader);
      var _frontendEnsureWritableHandler = JetBrains.Rider.Model.RdFrontendEnsureWritableHandler.Read(ctx, reader);
      var _debugCompletionProvider = JetBrains.Rider.Model.DebugCompletionProvider.Read(ctx, reader);
      var _diagnosticsHost = JetBrains.Rider.Model.RdDiagnosticsHost.Read(ctx, reader);
      var _fileSystemModel = JetBrains.Rider.Model.FileSystemModel.Read(ctx, reader);
      var _liveTemplateHost = JetBrains.Rider.Model.RdLiveTemplateHost.Read(ctx, reader);
      var _textEditingGateway = JetBrains.Rider.Model.RdTextEditingGateway.Read(ctx, reader);
      // The icon map and the three boolean properties are decoded with the framework's primitive
      // serializers. Because the result goes through the private constructor, OptimizeNested ends
      // up set on these four members for decoded instances too.
      var _iconStrings = JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, System.String>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
      var _isLoaded = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
      var _isLoading = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
      var _isDotNetCoreReady = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
      var _invalidateCaches = JetBrains.Platform.RdFramework.Impl.RdSignal<System.Boolean>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
      // All thirty-seven locals go to the private constructor in parameter order. Any null among
      // them is rejected there with an ArgumentNullException naming that parameter, and no partly
      // built node is returned.
      var _result = new JetBrains.Rider.Model.Solution(_solutionProperties, _solutionOpenStrategy, _projectModelView, _projectModelTasks, _fileTemplateModel, _projectPropertiesHostModel, _solutionLifecycle, _searchPopups, _editors, _runnableProjectsModel, _typingAssistHost, _actionPopupSession, _findUsagesHost, _codeStructureTree, _nuGetHost, _unitTestHost, _quickDocHost, _solutionAnalysisModel, _navigate, _stackTraceFilterProvider, _breakpointHelperHost, _debuggerWorkerConnectionHelper, _psiDebuggerHost, _debuggerSessionsHost, _todoModel, _psiElementRangeProvider, _frontendEnsureWritableHandler, _debugCompletionProvider, _diagnosticsHost, _fileSystemModel, _liveTemplateHost, _textEditingGateway, _iconStrings, _isLoaded, _isLoading, _isDotNetCoreReady, _invalidateCaches);
      return _result;
    };
    
    /// <summary>
    /// Encodes a node by writing each member in turn with the shared ctx and writer, in the exact
    /// order Read expects. A null value fails at the first member access with a
    /// NullReferenceException, since value is dereferenced without a check. Because the lambda is
    /// declared inside the class, it can reach the private framework fields directly.
    /// </summary>
    public static CtxWriteDelegate<JetBrains.Rider.Model.Solution> Write = (ctx, writer, value) => 
    {
      // Nested models are written through their own static Write delegates, each receiving the
      // member taken from the property of the node being encoded.
      JetBrains.Rider.Model.SolutionProperties.Write(ctx, writer, value.SolutionProperties);
      JetBrains.Rider.Model.SolutionOpenStrategy.Write(ctx, writer, value.SolutionOpenStrategy);
      JetBrains.Rider.Model.ProjectModelView.Write(ctx, writer, value.ProjectModelView);
      JetBrains.Rider.Model.ProjectModelTasks.Write(ctx, writer, value.ProjectModelTasks);
      JetBrains.Rider.Model.RdFileTemplateModel.Write(ctx, writer, value.FileTemplateModel);
      JetBrains.Rider.Model.ProjectPropertiesHostModel.Write(ctx, writer, value.ProjectPropertiesHostModel);
      JetBrains.Rider.Model.SolutionLifecycle.Write(ctx, writer, value.SolutionLifecycle);
      // The search popup map is passed as its private concrete field, because RdMap.Write is
      // called with the concrete RdMap type, not the IViewableMap view.
      JetBrains.Platform.RdFramework.Impl.RdMap<JetBrains.Rider.Model.GotoKind, JetBrains.Rider.Model.SearchPopup>.Write(ctx, writer, value._SearchPopups);
      JetBrains.Rider.Model.EditableEntityCollection.Write(ctx, writer, value.Editors);
      JetBrains.Rider.Model.RunnableProjectsModel.Write(ctx, writer, value.RunnableProjectsModel);
      JetBrains.Rider.Model.RdTypingAssistHost.Write(ctx, writer, value.TypingAssistHost);
      JetBrains.Rider.Model.ActionPopupSession.Write(ctx, writer, value.ActionPopupSession);
      JetBrains.Rider.Model.RdFindUsagesHost.Write(ctx, writer, value.FindUsagesHost);
      JetBrains.Rider.Model.CodeStructureTree.Write(ctx, writer, value.CodeStructureTree);
      JetBrains.Rider.Model.RdNuGetHost.Write(ctx, writer, value.NuGetHost);
      JetBrains.Rider.Model.RdUnitTestHost.Write(ctx, writer, value.UnitTestHost);
      JetBrains.Rider.Model.QuickDocHostModel.Write(ctx, writer, value.QuickDocHost);
      JetBrains.Rider.Model.SolutionAnalysisModel.Write(ctx, writer, value.SolutionAnalysisModel);
      JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.Navigation>.Write(ctx, writer, value._Navigate);
      JetBrains.Rider.Model.StackTraceFilterProvider.Write(ctx, writer, value.StackTraceFilterProvider);
      JetBrains.Rider.Model.BreakpointHelperHost.Write(ctx, writer, value.BreakpointHelperHost);
      JetBrains.Rider.Model.DebuggerWorkerConnectionHelperModel.Write(ctx, writer, value.DebuggerWorkerConnectionHelper);
      JetBrains.Rider.Model.PsiDebuggerHostModel.Write(ctx, writer, value.PsiDebuggerHost);
      JetBrains.Rider.Model.DebuggerSessionsHostModel.Write(ctx, writer, value.DebuggerSessionsHost);
      JetBrains.Rider.Model.TodoModel.Write(ctx, writer, value.TodoModel);
      JetBrains.Rider.Model.RdPsiElementRangeProvider.Write(ctx, writer, value.PsiElementRangeProvider);
      JetBrains.Rider.Model.RdFrontendEnsureWritableHandler.Write(ctx, writer, value.FrontendEnsureWritableHandler);
      JetBrains.Rider.Model.DebugCompletionProvider.Write(ctx, writer, value.DebugCompletionProvider);
      JetBrains.Rider.Model.RdDiagnosticsHost.Write(ctx, writer, value.DiagnosticsHost);
      JetBrains.Rider.Model.FileSystemModel.Write(ctx, writer, value.FileSystemModel);
      JetBrains.Rider.Model.RdLiveTemplateHost.Write(ctx, writer, value.LiveTemplateHost);
      JetBrains.Rider.Model.RdTextEditingGateway.Write(ctx, writer, value.TextEditingGateway);
      // The icon map and the three boolean properties are written from their private fields, in
      // the same positions where Read decodes them with the matching primitive serializers.
      JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, System.String>.Write(ctx, writer, value._IconStrings);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Write(ctx, writer, value._IsLoaded);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Write(ctx, writer, value._IsLoading);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Write(ctx, writer, value._IsDotNetCoreReady);
      // The invalidateCaches signal is written last, matching its final position in Read. Anything
      // appended after it must be added at the end of Read as well.
      JetBrains.Platform.RdFramework.Impl.RdSignal<System.Boolean>.Write(ctx, writer, value._InvalidateCaches);
    };
  }
}
