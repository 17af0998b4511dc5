/*
 * Defines the model members of the sessions the IDE sets and of the projects inside a project
 * model session, and how each is written to and read from the wire. Each class builds its signals,
 * properties, calls or map in a private constructor that takes ids from a reader, lists them in
 * Members, and hands that array to ModelMembers to bind, identify or write ids. An object made on
 * this side gets id 0 for every member until Identify runs, while one read from the stream takes
 * the ids the other side wrote. For this to hold, each constructor must read ids in the order of
 * its Members array, and each Read must read fields in the order Write wrote them.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;

// The sessions that the IDE sets on MsBuildModel.Session, and the projects of a project model session. Each is
// bound with its signals, properties and calls, and travels as its fields followed by the ids of those members.
namespace JetBrains.Platform.MsBuildModel
{
  /// <summary>
  /// Helpers that apply one step to each member of a model object in the order of the array given,
  /// so one Members array serves binding, identifying and writing ids.
  /// </summary>
  internal static class ModelMembers
  {
    /// <summary>An id read from the stream; none (0) for a member made on this side.</summary>
    public static long Id([CanBeNull] BinaryReader ids) => ids?.ReadInt64() ?? 0;

    /// <summary>
    /// Binds each member as a child of parent for the lifetime, under the name held as the key of
    /// its pair.
    /// </summary>
    public static void Bind(Lifetime lifetime, IRdDynamic parent, params KeyValuePair<string, RdReactiveBase>[] members)
    {
      foreach (var member in members)
        member.Value.BindEx(lifetime, parent, member.Key);
    }

    /// <summary>
    /// Asks each member to take an id from ids. Session and Project call this with their own
    /// Members.
    /// </summary>
    public static void Identify(IIdentities ids, params KeyValuePair<string, RdReactiveBase>[] members)
    {
      foreach (var member in members)
        member.Value.IdentifyEx(ids);
    }

    /// <summary>
    /// Writes one id per member in array order, and the private constructors read them back through
    /// Id in their own order. If Members and a constructor disagree on order, every id after the
    /// first difference lands on the wrong member.
    /// </summary>
    public static void WriteIds(BinaryWriter writer, params KeyValuePair<string, RdReactiveBase>[] members)
    {
      foreach (var member in members)
        writer.Write(member.Value.RdId);
    }

    /// <summary>
    /// Pairs a member with the name that Bind uses for it.
    /// </summary>
    public static KeyValuePair<string, RdReactiveBase> Named(string name, RdReactiveBase member) => new KeyValuePair<string, RdReactiveBase>(name, member);
  }

  /// <summary>
  /// What the IDE asks the host to serve, with the toolset to evaluate with. It travels with the name of its class.
  /// </summary>
  public abstract class Session : RdBindableBase
  {
    protected Session([NotNull] ToolsetContext toolsetContext)
    {
      ToolsetContext = toolsetContext;
    }

    [NotNull] public ToolsetContext ToolsetContext { get; }

    /// <summary>
    /// Each subclass lists its members here, in the order its private constructor reads their ids.
    /// The array is built anew from the properties on every get.
    /// </summary>
    protected abstract KeyValuePair<string, RdReactiveBase>[] Members { get; }

    /// <summary>
    /// Binding and identifying both go through Members, so a member left out of that array is
    /// neither bound nor given an id.
    /// </summary>
    protected override void Init(Lifetime lifetime) => ModelMembers.Bind(lifetime, this, Members);

    public override void Identify(IIdentities ids) => ModelMembers.Identify(ids, Members);

    /// <summary>
    /// Goes through the serializers registered in the context, which pick the concrete class. The
    /// subclasses' Read and Write hide these and handle only the fields and ids of one class.
    /// </summary>
    public static readonly CtxReadDelegate<Session> Read = (ctx, r) => ctx.Serializers.Read<Session>(ctx, r);
    public static readonly CtxWriteDelegate<Session> Write = (ctx, w, v) => ctx.Serializers.Write(ctx, w, v);
  }

  /// <summary>
  /// Builds the projects that BeginBuild asks for; warnings, errors and messages come on the realtime signals as
  /// they happen.
  /// </summary>
  public class BuildSession : Session
  {
    /// <summary>
    /// Made on this side with no reader, so all four members start with id 0 until Identify.
    /// </summary>
    public BuildSession([NotNull] ToolsetContext toolsetContext, [NotNull] RdBuildSessionContext context) : this(toolsetContext, context, null)
    {
    }

    /// <summary>
    /// Shared by both constructors: ids is null for the public one and the stream for Read. Each Id
    /// call takes the next id, so the four members take the first to fourth id that Write put out.
    /// </summary>
    private BuildSession(ToolsetContext toolsetContext, RdBuildSessionContext context, BinaryReader ids) : base(toolsetContext)
    {
      Context = context;
      RealtimeOutputEvents = new RdSignal<OutputEventForProject>(OutputEventForProject.Read, OutputEventForProject.Write) {RdId = ModelMembers.Id(ids)};
      RealtimeEvents = new RdSignal<BuildEventForProject>(BuildEventForProject.Read, BuildEventForProject.Write) {RdId = ModelMembers.Id(ids)};
      UnexpectedException = new RdSignal<string>(Serializers.ReadString, Serializers.WriteString) {RdId = ModelMembers.Id(ids)};
      BeginBuild = new RdCall<RdBuildRequest, RdBuildResult>(RdBuildRequest.Read, RdBuildRequest.Write, RdBuildResult.Read, RdBuildResult.Write) {RdId = ModelMembers.Id(ids)};
    }

    [NotNull] public RdBuildSessionContext Context { get; }
    [NotNull] public RdSignal<OutputEventForProject> RealtimeOutputEvents { get; }
    [NotNull] public RdSignal<BuildEventForProject> RealtimeEvents { get; }
    [NotNull] public RdSignal<string> UnexpectedException { get; }
    [NotNull] public RdCall<RdBuildRequest, RdBuildResult> BeginBuild { get; }

    /// <summary>
    /// Kept in the constructor's order, because WriteIds writes the ids in this order.
    /// </summary>
    protected override KeyValuePair<string, RdReactiveBase>[] Members => new[]
    {
      ModelMembers.Named("realtimeOutputEvents", RealtimeOutputEvents), ModelMembers.Named("realtimeEvents", RealtimeEvents),
      ModelMembers.Named("unexpectedException", UnexpectedException), ModelMembers.Named("beginBuild", BeginBuild)
    };

    /// <summary>
    /// Reads the toolset and the build context, then leaves the reader at the ids for the
    /// constructor, in the same order as Write.
    /// </summary>
    public new static readonly CtxReadDelegate<BuildSession> Read = (ctx, r) => new BuildSession(ToolsetContext.Read(ctx, r), RdBuildSessionContext.Read(ctx, r), r);
    public new static readonly CtxWriteDelegate<BuildSession> Write = (ctx, w, v) =>
    {
      ToolsetContext.Write(ctx, w, v.ToolsetContext);
      RdBuildSessionContext.Write(ctx, w, v.Context);
      // The ids go after the fields because the constructor reads them only after Read has taken
      // the fields.
      ModelMembers.WriteIds(w, v.Members);
    };
  }

  /// <summary>
  /// Keeps the projects put in Projects registered and answers their calls; EvaluateProperties evaluates any
  /// project file for its properties.
  /// </summary>
  public class ProjectModelSession : Session
  {
    public ProjectModelSession([NotNull] ToolsetContext toolsetContext) : this(toolsetContext, null)
    {
    }

    /// <summary>
    /// Projects takes the first id and EvaluateProperties the second, as in Members.
    /// </summary>
    private ProjectModelSession(ToolsetContext toolsetContext, BinaryReader ids) : base(toolsetContext)
    {
      Projects = new RdMap<RdProjectId, Project>(RdProjectId.Read, RdProjectId.Write, Project.Read, Project.Write) {RdId = ModelMembers.Id(ids)};
      EvaluateProperties = new RdCall<ProjectPropertiesRequest, ProjectPropertiesSet>(ProjectPropertiesRequest.Read, ProjectPropertiesRequest.Write, ProjectPropertiesSet.Read, ProjectPropertiesSet.Write) {RdId = ModelMembers.Id(ids)};
    }

    [NotNull] public RdMap<RdProjectId, Project> Projects { get; }
    [NotNull] public RdCall<ProjectPropertiesRequest, ProjectPropertiesSet> EvaluateProperties { get; }

    protected override KeyValuePair<string, RdReactiveBase>[] Members => new[] {ModelMembers.Named("projects", Projects), ModelMembers.Named("evaluateProperties", EvaluateProperties)};

    /// <summary>
    /// Only the toolset travels as a field. The map goes over as its id alone; its entries are not
    /// written here.
    /// </summary>
    public new static readonly CtxReadDelegate<ProjectModelSession> Read = (ctx, r) => new ProjectModelSession(ToolsetContext.Read(ctx, r), r);
    public new static readonly CtxWriteDelegate<ProjectModelSession> Write = (ctx, w, v) =>
    {
      ToolsetContext.Write(ctx, w, v.ToolsetContext);
      ModelMembers.WriteIds(w, v.Members);
    };
  }

  /// <summary>
  /// A registered project file and the calls that load, read and edit it.
  /// </summary>
  public class Project : RdBindableBase
  {
    /// <summary>
    /// Made on this side from the project file path, so its ten calls get id 0 until Identify.
    /// </summary>
    public Project([NotNull] string path) : this(path, null)
    {
    }

    /// <summary>
    /// Reads one id per call in the order of Members. GetItems takes Unit, and RemoveItem,
    /// AddImport, RemoveImport and SaveProperties return Unit, so those sides carry no data.
    /// </summary>
    private Project(string path, BinaryReader ids)
    {
      Path = path;
      Load = new RdCall<RdProjectLoadContext, RdProjectLoadResult>(RdProjectLoadContext.Read, RdProjectLoadContext.Write, RdProjectLoadResult.Read, RdProjectLoadResult.Write) {RdId = ModelMembers.Id(ids)};
      GetItems = new RdCall<Unit, GetItemsResult>(Unit.Read, Unit.Write, GetItemsResult.Read, GetItemsResult.Write) {RdId = ModelMembers.Id(ids)};
      GetProjectFile = new RdCall<RdGetProjectFileContext, RdGetProjectFileResult>(RdGetProjectFileContext.Read, RdGetProjectFileContext.Write, RdGetProjectFileResult.Read, RdGetProjectFileResult.Write) {RdId = ModelMembers.Id(ids)};
      AddItem = new RdCall<RdAddItemContext, RdProjectItemId>(RdAddItemContext.Read, RdAddItemContext.Write, RdProjectItemId.Read, RdProjectItemId.Write) {RdId = ModelMembers.Id(ids)};
      UpdateItem = new RdCall<RdUpdateItemContext, RdProjectItemId>(RdUpdateItemContext.Read, RdUpdateItemContext.Write, RdProjectItemId.Read, RdProjectItemId.Write) {RdId = ModelMembers.Id(ids)};
      UpdateItemWithMetadata = new RdCall<RdUpdateItemWithMetadataContext, RdProjectItemId>(RdUpdateItemWithMetadataContext.Read, RdUpdateItemWithMetadataContext.Write, RdProjectItemId.Read, RdProjectItemId.Write) {RdId = ModelMembers.Id(ids)};
      RemoveItem = new RdCall<RdRemoveItemContext, Unit>(RdRemoveItemContext.Read, RdRemoveItemContext.Write, Unit.Read, Unit.Write) {RdId = ModelMembers.Id(ids)};
      AddImport = new RdCall<RdAddImportContext, Unit>(RdAddImportContext.Read, RdAddImportContext.Write, Unit.Read, Unit.Write) {RdId = ModelMembers.Id(ids)};
      RemoveImport = new RdCall<RdProjectImportId, Unit>(RdProjectImportId.Read, RdProjectImportId.Write, Unit.Read, Unit.Write) {RdId = ModelMembers.Id(ids)};
      SaveProperties = new RdCall<RdSavePropertiesContext, Unit>(RdSavePropertiesContext.Read, RdSavePropertiesContext.Write, Unit.Read, Unit.Write) {RdId = ModelMembers.Id(ids)};
    }

    [NotNull] public string Path { get; }
    [NotNull] public RdCall<RdProjectLoadContext, RdProjectLoadResult> Load { get; }
    [NotNull] public RdCall<Unit, GetItemsResult> GetItems { get; }
    [NotNull] public RdCall<RdGetProjectFileContext, RdGetProjectFileResult> GetProjectFile { get; }
    [NotNull] public RdCall<RdAddItemContext, RdProjectItemId> AddItem { get; }
    [NotNull] public RdCall<RdUpdateItemContext, RdProjectItemId> UpdateItem { get; }
    [NotNull] public RdCall<RdUpdateItemWithMetadataContext, RdProjectItemId> UpdateItemWithMetadata { get; }
    [NotNull] public RdCall<RdRemoveItemContext, Unit> RemoveItem { get; }
    [NotNull] public RdCall<RdAddImportContext, Unit> AddImport { get; }
    [NotNull] public RdCall<RdProjectImportId, Unit> RemoveImport { get; }
    [NotNull] public RdCall<RdSavePropertiesContext, Unit> SaveProperties { get; }

    /// <summary>
    /// Private because Project is not a Session; it feeds the Init, Identify and Write below.
    /// </summary>
    private KeyValuePair<string, RdReactiveBase>[] Members => new[]
    {
      ModelMembers.Named("load", Load), ModelMembers.Named("getItems", GetItems), ModelMembers.Named("getProjectFile", GetProjectFile),
      ModelMembers.Named("addItem", AddItem), ModelMembers.Named("updateItem", UpdateItem), ModelMembers.Named("updateItemWithMetadata", UpdateItemWithMetadata),
      ModelMembers.Named("removeItem", RemoveItem), ModelMembers.Named("addImport", AddImport), ModelMembers.Named("removeImport", RemoveImport),
      ModelMembers.Named("saveProperties", SaveProperties)
    };

    /// <summary>
    /// Same binding as Session, repeated here because Project derives from RdBindableBase directly.
    /// </summary>
    protected override void Init(Lifetime lifetime) => ModelMembers.Bind(lifetime, this, Members);

    public override void Identify(IIdentities ids) => ModelMembers.Identify(ids, Members);

    /// <summary>
    /// The path travels first, then the ten ids.
    /// </summary>
    public static readonly CtxReadDelegate<Project> Read = (ctx, r) => new Project(Serializers.ReadString(ctx, r), r);
    public static readonly CtxWriteDelegate<Project> Write = (ctx, w, v) =>
    {
      Serializers.WriteString(ctx, w, v.Path);
      ModelMembers.WriteIds(w, v.Members);
    };
  }

  /// <summary>
  /// Evaluates one project file for the project properties editor; the host sets EvaluatedResult when done.
  /// </summary>
  public class RdEditProjectPropertiesSession : Session
  {
    public RdEditProjectPropertiesSession([NotNull] ToolsetContext toolsetContext, [NotNull] string projectFilePath, [NotNull] List<RdInputProperty> properties)
      : this(toolsetContext, projectFilePath, properties, null)
    {
    }

    /// <summary>
    /// The fields come before the single id: toolset, then file path, then input properties.
    /// </summary>
    private RdEditProjectPropertiesSession(ToolsetContext toolsetContext, string projectFilePath, List<RdInputProperty> properties, BinaryReader ids) : base(toolsetContext)
    {
      ProjectFilePath = projectFilePath;
      Properties = properties;
      // The only reactive member, so it takes the one id written after the property list.
      EvaluatedResult = new RdProperty<RdEditProjectProperties>(RdEditProjectProperties.Read, RdEditProjectProperties.Write) {RdId = ModelMembers.Id(ids)};
    }

    [NotNull] public string ProjectFilePath { get; }
    [NotNull] public List<RdInputProperty> Properties { get; }
    [NotNull] public RdProperty<RdEditProjectProperties> EvaluatedResult { get; }

    protected override KeyValuePair<string, RdReactiveBase>[] Members => new[] {ModelMembers.Named("evaluatedResult", EvaluatedResult)};

    /// <summary>
    /// Reads the toolset, path and list in Write's order, then the id through the constructor,
    /// which keeps the list read here as Properties.
    /// </summary>
    public new static readonly CtxReadDelegate<RdEditProjectPropertiesSession> Read = (ctx, r) =>
      new RdEditProjectPropertiesSession(ToolsetContext.Read(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdInputProperty.Read), r);
    public new static readonly CtxWriteDelegate<RdEditProjectPropertiesSession> Write = (ctx, w, v) =>
    {
      ToolsetContext.Write(ctx, w, v.ToolsetContext);
      Serializers.WriteString(ctx, w, v.ProjectFilePath);
      Serializers.WriteList(ctx, w, v.Properties, RdInputProperty.Write);
      ModelMembers.WriteIds(w, v.Members);
    };
  }
}
