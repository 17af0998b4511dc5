/*
 * Defines the data records for MSBuild project work: what a project load returns, and the contexts
 * for edits, property saves and toolset choice. Each class holds get-only properties and a static
 * Read and Write delegate pair. A composite class encodes itself by calling its parts' delegates
 * and Serializers.ReadList or WriteList, so a whole RdProjectLoadResult is written depth-first
 * down to its strings and booleans. No field carries a name or tag; each value is found only by
 * its position, so Read and Write of a class must keep the same order. The abstract item id and
 * the two nullable members of the load result go through the context's serializer registry rather
 * than a class's own delegate.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;

// The data classes of the project model that MsBuildModel registers: what a project load gives, and the
// contexts of the project edits. Each reads and writes its fields in the order of its constructor.
namespace JetBrains.Platform.MsBuildModel
{
  /// <summary>
  /// A path paired with a logging level. The level is sent through Serializers.WriteEnum and read
  /// back by ReadEnum, so both ends must agree on the members of RdLoggingLevel.
  /// </summary>
  public class RdAdditionalLogger
  {
    public RdAdditionalLogger([NotNull] string path, RdLoggingLevel loggingLevel)
    {
      Path = path;
      LoggingLevel = loggingLevel;
    }

    [NotNull] public string Path { get; }
    public RdLoggingLevel LoggingLevel { get; }

    /// <summary>
    /// C# evaluates constructor arguments left to right, so this reads the path first and then the
    /// level, in the order Write emits them. The same rule holds for every one-line Read in this
    /// file.
    /// </summary>
    public static readonly CtxReadDelegate<RdAdditionalLogger> Read = (ctx, r) => new RdAdditionalLogger(Serializers.ReadString(ctx, r), Serializers.ReadEnum<RdLoggingLevel>(ctx, r));
    public static readonly CtxWriteDelegate<RdAdditionalLogger> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.Path); Serializers.WriteEnum(ctx, w, v.LoggingLevel); };
  }

  /// <summary>
  /// A load message with an optional task, target and file, plus a line and a column.
  /// </summary>
  public class RdLoadError
  {
    public RdLoadError([NotNull] string presentableTest, [CanBeNull] string task, [CanBeNull] string target, [CanBeNull] string file, int line, int column)
    {
      PresentableTest = presentableTest;
      Task = task;
      Target = target;
      File = file;
      Line = line;
      Column = column;
    }

    [NotNull] public string PresentableTest { get; }
    [CanBeNull] public string Task { get; }
    [CanBeNull] public string Target { get; }
    [CanBeNull] public string File { get; }
    public int Line { get; }
    public int Column { get; }

    /// <summary>
    /// Four strings come first, then two integers. Line and Column go straight through the reader
    /// and writer rather than through Serializers. Write has no branch on the nullable strings, so
    /// all six slots are present in every record.
    /// </summary>
    public static readonly CtxReadDelegate<RdLoadError> Read = (ctx, r) => new RdLoadError(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), r.ReadInt32(), r.ReadInt32());
    public static readonly CtxWriteDelegate<RdLoadError> Write = (ctx, w, v) =>
    {
      Serializers.WriteString(ctx, w, v.PresentableTest);
      Serializers.WriteString(ctx, w, v.Task);
      Serializers.WriteString(ctx, w, v.Target);
      Serializers.WriteString(ctx, w, v.File);
      w.Write(v.Line);
      w.Write(v.Column);
    };
  }

  /// <summary>
  /// A property after evaluation: its name, its evaluated value and an IsImported flag.
  /// </summary>
  public class RdProjectProperty
  {
    public RdProjectProperty([NotNull] string name, [NotNull] string evaluatedValue, bool isImported)
    {
      Name = name;
      EvaluatedValue = evaluatedValue;
      IsImported = isImported;
    }

    [NotNull] public string Name { get; }
    [NotNull] public string EvaluatedValue { get; }
    public bool IsImported { get; }

    /// <summary>
    /// The layout is two strings and then a boolean, which is the same layout as RdProjectMetadata.
    /// Nothing in the stream tells the two apart, so which one is read is fixed only by where the
    /// value sits inside its parent.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectProperty> Read = (ctx, r) => new RdProjectProperty(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), r.ReadBoolean());
    public static readonly CtxWriteDelegate<RdProjectProperty> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.Name); Serializers.WriteString(ctx, w, v.EvaluatedValue); w.Write(v.IsImported); };
  }

  /// <summary>
  /// The metadata record used by task items, item definitions, items and wildcard items. Its fields
  /// and encoding match RdProjectProperty exactly.
  /// </summary>
  public class RdProjectMetadata
  {
    public RdProjectMetadata([NotNull] string name, [NotNull] string evaluatedValue, bool isImported)
    {
      Name = name;
      EvaluatedValue = evaluatedValue;
      IsImported = isImported;
    }

    [NotNull] public string Name { get; }
    [NotNull] public string EvaluatedValue { get; }
    public bool IsImported { get; }

    public static readonly CtxReadDelegate<RdProjectMetadata> Read = (ctx, r) => new RdProjectMetadata(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), r.ReadBoolean());
    public static readonly CtxWriteDelegate<RdProjectMetadata> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.Name); Serializers.WriteString(ctx, w, v.EvaluatedValue); w.Write(v.IsImported); };
  }

  /// <summary>
  /// An item spec with its metadata. The constructor keeps the given list itself rather than a
  /// copy, so later changes to that list show up in what Write sends.
  /// </summary>
  public class RdTaskItem
  {
    public RdTaskItem([NotNull] string itemSpec, [NotNull] List<RdProjectMetadata> metadata)
    {
      ItemSpec = itemSpec;
      Metadata = metadata;
    }

    [NotNull] public string ItemSpec { get; }
    [NotNull] public List<RdProjectMetadata> Metadata { get; }

    /// <summary>
    /// Metadata is read by ReadList, which applies RdProjectMetadata.Read to each element. This
    /// mirrors the WriteList call in Write, which uses RdProjectMetadata.Write.
    /// </summary>
    public static readonly CtxReadDelegate<RdTaskItem> Read = (ctx, r) => new RdTaskItem(Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdProjectMetadata.Read));
    public static readonly CtxWriteDelegate<RdTaskItem> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.ItemSpec); Serializers.WriteList(ctx, w, v.Metadata, RdProjectMetadata.Write); };
  }

  /// <summary>
  /// A target name and its items. Decoding goes three levels deep: RdTargetResult, then RdTaskItem,
  /// then RdProjectMetadata. A change in a lower record's layout therefore changes the bytes of
  /// every level above it.
  /// </summary>
  public class RdTargetResult
  {
    public RdTargetResult([NotNull] string target, [NotNull] List<RdTaskItem> targetItems)
    {
      Target = target;
      TargetItems = targetItems;
    }

    [NotNull] public string Target { get; }
    [NotNull] public List<RdTaskItem> TargetItems { get; }

    public static readonly CtxReadDelegate<RdTargetResult> Read = (ctx, r) => new RdTargetResult(Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdTaskItem.Read));
    public static readonly CtxWriteDelegate<RdTargetResult> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.Target); Serializers.WriteList(ctx, w, v.TargetItems, RdTaskItem.Write); };
  }

  /// <summary>
  /// An item type with a metadata list. The shape is the same as RdTaskItem, with ItemType in the
  /// place of ItemSpec, so the two encode identically.
  /// </summary>
  public class RdProjectItemDefinition
  {
    public RdProjectItemDefinition([NotNull] string itemType, [NotNull] List<RdProjectMetadata> metadata)
    {
      ItemType = itemType;
      Metadata = metadata;
    }

    [NotNull] public string ItemType { get; }
    [NotNull] public List<RdProjectMetadata> Metadata { get; }

    public static readonly CtxReadDelegate<RdProjectItemDefinition> Read = (ctx, r) => new RdProjectItemDefinition(Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdProjectMetadata.Read));
    public static readonly CtxWriteDelegate<RdProjectItemDefinition> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.ItemType); Serializers.WriteList(ctx, w, v.Metadata, RdProjectMetadata.Write); };
  }

  /// <summary>
  /// An import as its Project attribute is written.
  /// </summary>
  public class RdProjectImportId
  {
    public RdProjectImportId([NotNull] string project)
    {
      Project = project;
    }

    [NotNull] public string Project { get; }

    /// <summary>
    /// A single string, so an import id is encoded exactly like a bare string. RdProjectImport
    /// writes it first, before its path and label.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectImportId> Read = (ctx, r) => new RdProjectImportId(Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdProjectImportId> Write = (ctx, w, v) => Serializers.WriteString(ctx, w, v.Project);
  }

  /// <summary>
  /// Where an item is declared: in the project file, in an imported file, or nowhere (evaluated only). It travels
  /// with the name of its class.
  /// </summary>
  public abstract class RdProjectItemId
  {
    /// <summary>
    /// The constructor is protected, so only the three subclasses below create ids. ItemType lives
    /// here, but each subclass writes it after its own fields.
    /// </summary>
    protected RdProjectItemId([NotNull] string itemType)
    {
      ItemType = itemType;
    }

    [NotNull] public string ItemType { get; }

    /// <summary>
    /// This Read does not build an object itself; it asks the context's serializer registry, which
    /// must know each concrete subclass for an id to round-trip. Every class in this file that
    /// holds an id calls this base pair, never a subclass pair.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectItemId> Read = (ctx, r) => ctx.Serializers.Read<RdProjectItemId>(ctx, r);
    public static readonly CtxWriteDelegate<RdProjectItemId> Write = (ctx, w, v) => ctx.Serializers.Write(ctx, w, v);
  }

  /// <summary>
  /// An id for an item declared in the project file itself, holding the include as written.
  /// </summary>
  public class RdThisProjectItemId : RdProjectItemId
  {
    public RdThisProjectItemId([NotNull] string unevaluatedInclude, [NotNull] string itemType) : base(itemType)
    {
      UnevaluatedInclude = unevaluatedInclude;
    }

    [NotNull] public string UnevaluatedInclude { get; }

    /// <summary>
    /// The new keyword hides the base Read and Write. These read and write only the fields: include
    /// first, then item type. They expect none of the class-name data that the base path adds, so
    /// calling them on a stream written by the base Write would misread it.
    /// </summary>
    public new static readonly CtxReadDelegate<RdThisProjectItemId> Read = (ctx, r) => new RdThisProjectItemId(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public new static readonly CtxWriteDelegate<RdThisProjectItemId> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.UnevaluatedInclude); Serializers.WriteString(ctx, w, v.ItemType); };
  }

  public class RdImportedProjectItemId : RdProjectItemId
  {
    /// <summary>
    /// An id for an item declared in an imported file, naming that file.
    /// </summary>
    public RdImportedProjectItemId([NotNull] string unevaluatedInclude, [NotNull] string importProjectFile, [NotNull] string itemType) : base(itemType)
    {
      UnevaluatedInclude = unevaluatedInclude;
      ImportProjectFile = importProjectFile;
    }

    [NotNull] public string UnevaluatedInclude { get; }
    [NotNull] public string ImportProjectFile { get; }

    /// <summary>
    /// Three strings in the order include, import file, item type. The item type is last here, as
    /// it is in the other two subclasses.
    /// </summary>
    public new static readonly CtxReadDelegate<RdImportedProjectItemId> Read = (ctx, r) => new RdImportedProjectItemId(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public new static readonly CtxWriteDelegate<RdImportedProjectItemId> Write = (ctx, w, v) =>
    {
      Serializers.WriteString(ctx, w, v.UnevaluatedInclude);
      Serializers.WriteString(ctx, w, v.ImportProjectFile);
      Serializers.WriteString(ctx, w, v.ItemType);
    };
  }

  /// <summary>
  /// An id holding the evaluated include rather than the unevaluated one. It is used for items that
  /// are declared in no file.
  /// </summary>
  public class RdEvaluatedProjectItemId : RdProjectItemId
  {
    public RdEvaluatedProjectItemId([NotNull] string evaluatedInclude, [NotNull] string itemType) : base(itemType)
    {
      EvaluatedInclude = evaluatedInclude;
    }

    [NotNull] public string EvaluatedInclude { get; }

    /// <summary>
    /// The encoding is the same two strings as RdThisProjectItemId. Only the class name added by
    /// the base path tells these two apart.
    /// </summary>
    public new static readonly CtxReadDelegate<RdEvaluatedProjectItemId> Read = (ctx, r) => new RdEvaluatedProjectItemId(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public new static readonly CtxWriteDelegate<RdEvaluatedProjectItemId> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.EvaluatedInclude); Serializers.WriteString(ctx, w, v.ItemType); };
  }

  /// <summary>
  /// One evaluated item: its declaration id, its evaluated include and its metadata.
  /// </summary>
  public class RdProjectItem
  {
    public RdProjectItem([NotNull] RdProjectItemId id, [NotNull] string evaluatedInclude, [NotNull] List<RdProjectMetadata> metadata)
    {
      Id = id;
      EvaluatedInclude = evaluatedInclude;
      Metadata = metadata;
    }

    [NotNull] public RdProjectItemId Id { get; }
    [NotNull] public string EvaluatedInclude { get; }
    [NotNull] public List<RdProjectMetadata> Metadata { get; }

    /// <summary>
    /// Id comes first and is polymorphic, so how long its data is depends on the subclass. The
    /// reader must pass through RdProjectItemId.Read before it can reach the include string and the
    /// metadata list.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectItem> Read = (ctx, r) => new RdProjectItem(RdProjectItemId.Read(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdProjectMetadata.Read));
    public static readonly CtxWriteDelegate<RdProjectItem> Write = (ctx, w, v) =>
    {
      RdProjectItemId.Write(ctx, w, v.Id);
      Serializers.WriteString(ctx, w, v.EvaluatedInclude);
      Serializers.WriteList(ctx, w, v.Metadata, RdProjectMetadata.Write);
    };
  }

  /// <summary>
  /// An item defined by an include pattern, with an optional exclude and its metadata.
  /// </summary>
  public class RdProjectWildcardItem
  {
    public RdProjectWildcardItem([NotNull] RdProjectItemId id, [NotNull] string include, [CanBeNull] string exclude, [NotNull] List<RdProjectMetadata> metadata)
    {
      Id = id;
      Include = include;
      Exclude = exclude;
      Metadata = metadata;
    }

    [NotNull] public RdProjectItemId Id { get; }
    [NotNull] public string Include { get; }
    [CanBeNull] public string Exclude { get; }
    [NotNull] public List<RdProjectMetadata> Metadata { get; }

    /// <summary>
    /// The order is Id, Include, Exclude, then Metadata. Write has no branch on the nullable
    /// Exclude, so its slot sits between Include and Metadata in every record.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectWildcardItem> Read = (ctx, r) => new RdProjectWildcardItem(RdProjectItemId.Read(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdProjectMetadata.Read));
    public static readonly CtxWriteDelegate<RdProjectWildcardItem> Write = (ctx, w, v) =>
    {
      RdProjectItemId.Write(ctx, w, v.Id);
      Serializers.WriteString(ctx, w, v.Include);
      Serializers.WriteString(ctx, w, v.Exclude);
      Serializers.WriteList(ctx, w, v.Metadata, RdProjectMetadata.Write);
    };
  }

  /// <summary>
  /// An import: the id as its Project attribute is written, the path it resolved to, and an
  /// optional label.
  /// </summary>
  public class RdProjectImport
  {
    public RdProjectImport([NotNull] RdProjectImportId id, [NotNull] string projectPath, [CanBeNull] string label)
    {
      Id = id;
      ProjectPath = projectPath;
      Label = label;
    }

    [NotNull] public RdProjectImportId Id { get; }
    [NotNull] public string ProjectPath { get; }
    [CanBeNull] public string Label { get; }

    /// <summary>
    /// The id is written first through RdProjectImportId.Write, which adds just its one string,
    /// followed by the path and the label.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectImport> Read = (ctx, r) => new RdProjectImport(RdProjectImportId.Read(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdProjectImport> Write = (ctx, w, v) => { RdProjectImportId.Write(ctx, w, v.Id); Serializers.WriteString(ctx, w, v.ProjectPath); Serializers.WriteString(ctx, w, v.Label); };
  }

  /// <summary>
  /// A project as evaluated, without its imported targets built.
  /// </summary>
  public class RdProjectDescription
  {
    public RdProjectDescription([NotNull] string directoryPath, [NotNull] string fullPath, [NotNull] string toolsVersion, [NotNull] List<RdProjectProperty> properties)
    {
      DirectoryPath = directoryPath;
      FullPath = fullPath;
      ToolsVersion = toolsVersion;
      Properties = properties;
    }

    [NotNull] public string DirectoryPath { get; }
    [NotNull] public string FullPath { get; }
    [NotNull] public string ToolsVersion { get; }
    [NotNull] public List<RdProjectProperty> Properties { get; }

    /// <summary>
    /// Three strings, then the property list last. DirectoryPath and FullPath are independent
    /// fields, and nothing here checks that one agrees with the other.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectDescription> Read = (ctx, r) => new RdProjectDescription(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdProjectProperty.Read));
    public static readonly CtxWriteDelegate<RdProjectDescription> Write = (ctx, w, v) =>
    {
      Serializers.WriteString(ctx, w, v.DirectoryPath);
      Serializers.WriteString(ctx, w, v.FullPath);
      Serializers.WriteString(ctx, w, v.ToolsVersion);
      Serializers.WriteList(ctx, w, v.Properties, RdProjectProperty.Write);
    };
  }

  /// <summary>
  /// A project as evaluated and built for one target framework, with the results of the targets asked for.
  /// </summary>
  public class RdProject
  {
    /// <summary>
    /// Every argument is a list that is kept by reference and never copied or checked here.
    /// </summary>
    public RdProject([NotNull] List<RdProjectProperty> properties, [NotNull] List<RdProjectItem> items, [NotNull] List<RdProjectItemDefinition> itemDefinitions,
      [NotNull] List<RdProjectWildcardItem> wildcardItems, [NotNull] List<RdProjectImport> imports, [NotNull] List<RdLoadError> targetErrors,
      [NotNull] List<RdLoadError> targetWarnings, [NotNull] List<RdTargetResult> targetResults)
    {
      Properties = properties;
      Items = items;
      ItemDefinitions = itemDefinitions;
      WildcardItems = wildcardItems;
      Imports = imports;
      TargetErrors = targetErrors;
      TargetWarnings = targetWarnings;
      TargetResults = targetResults;
    }

    [NotNull] public List<RdProjectProperty> Properties { get; }
    [NotNull] public List<RdProjectItem> Items { get; }
    [NotNull] public List<RdProjectItemDefinition> ItemDefinitions { get; }
    [NotNull] public List<RdProjectWildcardItem> WildcardItems { get; }
    [NotNull] public List<RdProjectImport> Imports { get; }
    [NotNull] public List<RdLoadError> TargetErrors { get; }
    [NotNull] public List<RdLoadError> TargetWarnings { get; }
    [NotNull] public List<RdTargetResult> TargetResults { get; }

    /// <summary>
    /// Eight lists are read in constructor order, and left-to-right argument evaluation makes that
    /// the written order. TargetErrors and TargetWarnings are both RdLoadError lists, so swapping
    /// their positions in either delegate would silently exchange them without any decoding error.
    /// </summary>
    public static readonly CtxReadDelegate<RdProject> Read = (ctx, r) => new RdProject(
      Serializers.ReadList(ctx, r, RdProjectProperty.Read), Serializers.ReadList(ctx, r, RdProjectItem.Read), Serializers.ReadList(ctx, r, RdProjectItemDefinition.Read),
      Serializers.ReadList(ctx, r, RdProjectWildcardItem.Read), Serializers.ReadList(ctx, r, RdProjectImport.Read), Serializers.ReadList(ctx, r, RdLoadError.Read),
      Serializers.ReadList(ctx, r, RdLoadError.Read), Serializers.ReadList(ctx, r, RdTargetResult.Read));
    /// <summary>
    /// This must list the same eight members in the same order as Read above. A new member has to
    /// be added to the constructor, to Read and to Write at the same position.
    /// </summary>
    public static readonly CtxWriteDelegate<RdProject> Write = (ctx, w, v) =>
    {
      Serializers.WriteList(ctx, w, v.Properties, RdProjectProperty.Write);
      Serializers.WriteList(ctx, w, v.Items, RdProjectItem.Write);
      Serializers.WriteList(ctx, w, v.ItemDefinitions, RdProjectItemDefinition.Write);
      Serializers.WriteList(ctx, w, v.WildcardItems, RdProjectWildcardItem.Write);
      Serializers.WriteList(ctx, w, v.Imports, RdProjectImport.Write);
      Serializers.WriteList(ctx, w, v.TargetErrors, RdLoadError.Write);
      Serializers.WriteList(ctx, w, v.TargetWarnings, RdLoadError.Write);
      Serializers.WriteList(ctx, w, v.TargetResults, RdTargetResult.Write);
    };
  }

  /// <summary>
  /// A name and value given to MSBuild: a global property, or a metadata value of an item.
  /// </summary>
  public class RdInputProperty
  {
    /// <summary>
    /// Unlike RdProjectProperty, this has no IsImported flag: just two strings, name first and then
    /// value.
    /// </summary>
    public RdInputProperty([NotNull] string name, [NotNull] string value)
    {
      Name = name;
      Value = value;
    }

    [NotNull] public string Name { get; }
    [NotNull] public string Value { get; }

    public static readonly CtxReadDelegate<RdInputProperty> Read = (ctx, r) => new RdInputProperty(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdInputProperty> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.Name); Serializers.WriteString(ctx, w, v.Value); };
  }

  /// <summary>
  /// Input properties plus a list of target names.
  /// </summary>
  public class RdProjectLoadContext
  {
    public RdProjectLoadContext([NotNull] List<RdInputProperty> properties, [NotNull] List<string> targets)
    {
      Properties = properties;
      Targets = targets;
    }

    [NotNull] public List<RdInputProperty> Properties { get; }
    [NotNull] public List<string> Targets { get; }

    /// <summary>
    /// Targets uses Serializers.ReadString as its element reader, so each target is a plain string.
    /// WriteString is the matching element writer in Write.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectLoadContext> Read = (ctx, r) => new RdProjectLoadContext(Serializers.ReadList(ctx, r, RdInputProperty.Read), Serializers.ReadList(ctx, r, Serializers.ReadString));
    public static readonly CtxWriteDelegate<RdProjectLoadContext> Write = (ctx, w, v) => { Serializers.WriteList(ctx, w, v.Properties, RdInputProperty.Write); Serializers.WriteList(ctx, w, v.Targets, Serializers.WriteString); };
  }

  /// <summary>
  /// One project per target framework and the plain evaluation; or, when the load failed, none and the error.
  /// </summary>
  public class RdProjectLoadResult
  {
    public RdProjectLoadResult([NotNull] List<RdProject> projects, [CanBeNull] RdProjectDescription description, [CanBeNull] RdLoadError fatalError)
    {
      Projects = projects;
      Description = description;
      FatalError = fatalError;
    }

    [NotNull] public List<RdProject> Projects { get; }
    [CanBeNull] public RdProjectDescription Description { get; }
    [CanBeNull] public RdLoadError FatalError { get; }

    /// <summary>
    /// Projects goes through ReadList. Description and FatalError, the two members annotated as
    /// nullable, go through the context's serializer registry instead of their own Read, just as
    /// the abstract item id does. The registry must therefore know both classes, and Write must use
    /// the same path for each, or everything after them misaligns.
    /// </summary>
    public static readonly CtxReadDelegate<RdProjectLoadResult> Read = (ctx, r) => new RdProjectLoadResult(Serializers.ReadList(ctx, r, RdProject.Read), ctx.Serializers.Read<RdProjectDescription>(ctx, r), ctx.Serializers.Read<RdLoadError>(ctx, r));
    public static readonly CtxWriteDelegate<RdProjectLoadResult> Write = (ctx, w, v) =>
    {
      Serializers.WriteList(ctx, w, v.Projects, RdProject.Write);
      ctx.Serializers.Write(ctx, w, v.Description);
      ctx.Serializers.Write(ctx, w, v.FatalError);
    };
  }

  /// <summary>
  /// A path paired with a file's whole text, sent as a single string.
  /// </summary>
  public class RdProjectFileContent
  {
    public RdProjectFileContent([NotNull] string path, [NotNull] string content)
    {
      Path = path;
      Content = content;
    }

    [NotNull] public string Path { get; }
    [NotNull] public string Content { get; }

    public static readonly CtxReadDelegate<RdProjectFileContent> Read = (ctx, r) => new RdProjectFileContent(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdProjectFileContent> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.Path); Serializers.WriteString(ctx, w, v.Content); };
  }

  /// <summary>
  /// The key of a registered project; equal ids name the same project.
  /// </summary>
  public class RdProjectId : IEquatable<RdProjectId>
  {
    /// <summary>
    /// Only the Id string takes part in equality, hashing and ToString, so these ids work as
    /// dictionary keys.
    /// </summary>
    public RdProjectId([NotNull] string id)
    {
      Id = id;
    }

    [NotNull] public string Id { get; }

    /// <summary>
    /// other != null is a reference check, because this class overloads no operator. Id is compared
    /// with string ==, which is ordinal and case-sensitive, so ids "A" and "a" are different keys.
    /// </summary>
    public bool Equals(RdProjectId other) => other != null && Id == other.Id;
    /// <summary>
    /// The as cast turns null or any other type into null, so Equals returns false for them.
    /// </summary>
    public override bool Equals(object obj) => Equals(obj as RdProjectId);
    /// <summary>
    /// The hash comes from Id alone, which keeps it consistent with Equals. Id must be non-null, as
    /// annotated, since GetHashCode is called on it directly.
    /// </summary>
    public override int GetHashCode() => Id.GetHashCode();
    /// <summary>
    /// Returns the raw Id, so logs and string joins show the key itself.
    /// </summary>
    public override string ToString() => Id;

    public static readonly CtxReadDelegate<RdProjectId> Read = (ctx, r) => new RdProjectId(Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdProjectId> Write = (ctx, w, v) => Serializers.WriteString(ctx, w, v.Id);
  }

  /// <summary>
  /// A bare item list, encoded with the same per-element delegate as RdProject.Items.
  /// </summary>
  public class GetItemsResult
  {
    public GetItemsResult([NotNull] List<RdProjectItem> items)
    {
      Items = items;
    }

    [NotNull] public List<RdProjectItem> Items { get; }

    public static readonly CtxReadDelegate<GetItemsResult> Read = (ctx, r) => new GetItemsResult(Serializers.ReadList(ctx, r, RdProjectItem.Read));
    public static readonly CtxWriteDelegate<GetItemsResult> Write = (ctx, w, v) => Serializers.WriteList(ctx, w, v.Items, RdProjectItem.Write);
  }

  /// <summary>
  /// The project file itself, or with ImportProject the imported file whose Project attribute or full path it is.
  /// </summary>
  public class RdGetProjectFileContext
  {
    public RdGetProjectFileContext([CanBeNull] string importProject)
    {
      ImportProject = importProject;
    }

    [CanBeNull] public string ImportProject { get; }

    /// <summary>
    /// One string slot, which carries ImportProject whatever its value.
    /// </summary>
    public static readonly CtxReadDelegate<RdGetProjectFileContext> Read = (ctx, r) => new RdGetProjectFileContext(Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdGetProjectFileContext> Write = (ctx, w, v) => Serializers.WriteString(ctx, w, v.ImportProject);
  }

  /// <summary>
  /// Wraps one file content. Write calls RdProjectFileContent.Write directly, so this wrapper adds
  /// no bytes of its own.
  /// </summary>
  public class RdGetProjectFileResult
  {
    public RdGetProjectFileResult([NotNull] RdProjectFileContent file)
    {
      File = file;
    }

    [NotNull] public RdProjectFileContent File { get; }

    public static readonly CtxReadDelegate<RdGetProjectFileResult> Read = (ctx, r) => new RdGetProjectFileResult(RdProjectFileContent.Read(ctx, r));
    public static readonly CtxWriteDelegate<RdGetProjectFileResult> Write = (ctx, w, v) => RdProjectFileContent.Write(ctx, w, v.File);
  }

  /// <summary>
  /// An import to add: its Project value, an optional condition and label, and where to place it.
  /// </summary>
  public class RdAddImportContext
  {
    public RdAddImportContext([NotNull] string project, [CanBeNull] string condition, [CanBeNull] string label, RdAddImportLocation location)
    {
      Project = project;
      Condition = condition;
      Label = label;
      Location = location;
    }

    [NotNull] public string Project { get; }
    [CanBeNull] public string Condition { get; }
    [CanBeNull] public string Label { get; }
    public RdAddImportLocation Location { get; }

    /// <summary>
    /// Three strings come first, and the Location enum is last. Condition and Label each keep their
    /// slot in every record.
    /// </summary>
    public static readonly CtxReadDelegate<RdAddImportContext> Read = (ctx, r) => new RdAddImportContext(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadEnum<RdAddImportLocation>(ctx, r));
    public static readonly CtxWriteDelegate<RdAddImportContext> Write = (ctx, w, v) =>
    {
      Serializers.WriteString(ctx, w, v.Project);
      Serializers.WriteString(ctx, w, v.Condition);
      Serializers.WriteString(ctx, w, v.Label);
      Serializers.WriteEnum(ctx, w, v.Location);
    };
  }

  /// <summary>
  /// The id gives the item's kind and include. The metadata uses RdInputProperty name and value
  /// pairs, not RdProjectMetadata, so it has no IsImported flags.
  /// </summary>
  public class RdAddItemContext
  {
    public RdAddItemContext([NotNull] RdProjectItemId itemId, [NotNull] List<RdInputProperty> metadata)
    {
      ItemId = itemId;
      Metadata = metadata;
    }

    [NotNull] public RdProjectItemId ItemId { get; }
    [NotNull] public List<RdInputProperty> Metadata { get; }

    public static readonly CtxReadDelegate<RdAddItemContext> Read = (ctx, r) => new RdAddItemContext(RdProjectItemId.Read(ctx, r), Serializers.ReadList(ctx, r, RdInputProperty.Read));
    public static readonly CtxWriteDelegate<RdAddItemContext> Write = (ctx, w, v) => { RdProjectItemId.Write(ctx, w, v.ItemId); Serializers.WriteList(ctx, w, v.Metadata, RdInputProperty.Write); };
  }

  /// <summary>
  /// Gives the item a new type and include and keeps its metadata.
  /// </summary>
  public class RdUpdateItemContext
  {
    public RdUpdateItemContext([NotNull] RdProjectItemId itemId, [NotNull] string itemType, [NotNull] string unevaluatedInclude)
    {
      ItemId = itemId;
      ItemType = itemType;
      UnevaluatedInclude = unevaluatedInclude;
    }

    [NotNull] public RdProjectItemId ItemId { get; }
    [NotNull] public string ItemType { get; }
    [NotNull] public string UnevaluatedInclude { get; }

    /// <summary>
    /// The order is id, new type, new include. This stream is a prefix of the
    /// RdUpdateItemWithMetadataContext layout, but with no marker of which one it is.
    /// </summary>
    public static readonly CtxReadDelegate<RdUpdateItemContext> Read = (ctx, r) => new RdUpdateItemContext(RdProjectItemId.Read(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdUpdateItemContext> Write = (ctx, w, v) => { RdProjectItemId.Write(ctx, w, v.ItemId); Serializers.WriteString(ctx, w, v.ItemType); Serializers.WriteString(ctx, w, v.UnevaluatedInclude); };
  }

  /// <summary>
  /// Gives the item a new type and include, and the metadata given in place of all it had.
  /// </summary>
  public class RdUpdateItemWithMetadataContext
  {
    public RdUpdateItemWithMetadataContext([NotNull] RdProjectItemId itemId, [NotNull] string itemType, [NotNull] string unevaluatedInclude, [NotNull] List<RdInputProperty> metadata)
    {
      ItemId = itemId;
      ItemType = itemType;
      UnevaluatedInclude = unevaluatedInclude;
      Metadata = metadata;
    }

    [NotNull] public RdProjectItemId ItemId { get; }
    [NotNull] public string ItemType { get; }
    [NotNull] public string UnevaluatedInclude { get; }
    [NotNull] public List<RdInputProperty> Metadata { get; }

    /// <summary>
    /// This differs from RdUpdateItemContext only by the trailing metadata list, so each reader
    /// must be used only on its own writer's data.
    /// </summary>
    public static readonly CtxReadDelegate<RdUpdateItemWithMetadataContext> Read = (ctx, r) => new RdUpdateItemWithMetadataContext(RdProjectItemId.Read(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdInputProperty.Read));
    public static readonly CtxWriteDelegate<RdUpdateItemWithMetadataContext> Write = (ctx, w, v) =>
    {
      RdProjectItemId.Write(ctx, w, v.ItemId);
      Serializers.WriteString(ctx, w, v.ItemType);
      Serializers.WriteString(ctx, w, v.UnevaluatedInclude);
      Serializers.WriteList(ctx, w, v.Metadata, RdInputProperty.Write);
    };
  }

  /// <summary>
  /// Carries only the id. Its stream is exactly the polymorphic id as the base path writes it.
  /// </summary>
  public class RdRemoveItemContext
  {
    public RdRemoveItemContext([NotNull] RdProjectItemId itemId)
    {
      ItemId = itemId;
    }

    [NotNull] public RdProjectItemId ItemId { get; }

    public static readonly CtxReadDelegate<RdRemoveItemContext> Read = (ctx, r) => new RdRemoveItemContext(RdProjectItemId.Read(ctx, r));
    public static readonly CtxWriteDelegate<RdRemoveItemContext> Write = (ctx, w, v) => RdProjectItemId.Write(ctx, w, v.ItemId);
  }

  /// <summary>
  /// A property value to save: unconditioned when Configuration and Platform are both empty, else into the group
  /// whose condition names them.
  /// </summary>
  public class RdSaveProperty
  {
    public RdSaveProperty([NotNull] string name, [NotNull] string newValue, [NotNull] string configuration, [NotNull] string platform)
    {
      Name = name;
      NewValue = newValue;
      Configuration = configuration;
      Platform = platform;
    }

    [NotNull] public string Name { get; }
    [NotNull] public string NewValue { get; }
    [NotNull] public string Configuration { get; }
    [NotNull] public string Platform { get; }

    /// <summary>
    /// Four strings. Configuration comes before Platform here, which is the reverse of
    /// RdEditProjectPropertiesConfiguration.
    /// </summary>
    public static readonly CtxReadDelegate<RdSaveProperty> Read = (ctx, r) => new RdSaveProperty(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdSaveProperty> Write = (ctx, w, v) =>
    {
      Serializers.WriteString(ctx, w, v.Name);
      Serializers.WriteString(ctx, w, v.NewValue);
      Serializers.WriteString(ctx, w, v.Configuration);
      Serializers.WriteString(ctx, w, v.Platform);
    };
  }

  /// <summary>
  /// A batch of property saves. Each entry follows the rule on RdSaveProperty on its own.
  /// </summary>
  public class RdSavePropertiesContext
  {
    public RdSavePropertiesContext([NotNull] List<RdSaveProperty> properties)
    {
      Properties = properties;
    }

    [NotNull] public List<RdSaveProperty> Properties { get; }

    public static readonly CtxReadDelegate<RdSavePropertiesContext> Read = (ctx, r) => new RdSavePropertiesContext(Serializers.ReadList(ctx, r, RdSaveProperty.Read));
    public static readonly CtxWriteDelegate<RdSavePropertiesContext> Write = (ctx, w, v) => Serializers.WriteList(ctx, w, v.Properties, RdSaveProperty.Write);
  }

  /// <summary>
  /// A project file path plus input properties given as name and value pairs.
  /// </summary>
  public class ProjectPropertiesRequest
  {
    public ProjectPropertiesRequest([NotNull] string projectFilePath, [NotNull] List<RdInputProperty> properties)
    {
      ProjectFilePath = projectFilePath;
      Properties = properties;
    }

    [NotNull] public string ProjectFilePath { get; }
    [NotNull] public List<RdInputProperty> Properties { get; }

    /// <summary>
    /// The path string comes first, then the property list.
    /// </summary>
    public static readonly CtxReadDelegate<ProjectPropertiesRequest> Read = (ctx, r) => new ProjectPropertiesRequest(Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdInputProperty.Read));
    public static readonly CtxWriteDelegate<ProjectPropertiesRequest> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.ProjectFilePath); Serializers.WriteList(ctx, w, v.Properties, RdInputProperty.Write); };
  }

  /// <summary>
  /// A result set of evaluated properties, each carrying its IsImported flag.
  /// </summary>
  public class ProjectPropertiesSet
  {
    public ProjectPropertiesSet([NotNull] List<RdProjectProperty> properties)
    {
      Properties = properties;
    }

    [NotNull] public List<RdProjectProperty> Properties { get; }

    public static readonly CtxReadDelegate<ProjectPropertiesSet> Read = (ctx, r) => new ProjectPropertiesSet(Serializers.ReadList(ctx, r, RdProjectProperty.Read));
    public static readonly CtxWriteDelegate<ProjectPropertiesSet> Write = (ctx, w, v) => Serializers.WriteList(ctx, w, v.Properties, RdProjectProperty.Write);
  }

  /// <summary>
  /// Properties for one platform and configuration pair. Platform comes first, both as a
  /// constructor parameter and in the stream.
  /// </summary>
  public class RdEditProjectPropertiesConfiguration
  {
    public RdEditProjectPropertiesConfiguration([NotNull] string platform, [NotNull] string configuration, [NotNull] List<RdProjectProperty> properties)
    {
      Platform = platform;
      Configuration = configuration;
      Properties = properties;
    }

    [NotNull] public string Platform { get; }
    [NotNull] public string Configuration { get; }
    [NotNull] public List<RdProjectProperty> Properties { get; }

    /// <summary>
    /// Platform, then Configuration, then the property list. Any code that builds or reads this
    /// record must keep that order, which is the reverse of RdSaveProperty.
    /// </summary>
    public static readonly CtxReadDelegate<RdEditProjectPropertiesConfiguration> Read = (ctx, r) => new RdEditProjectPropertiesConfiguration(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdProjectProperty.Read));
    public static readonly CtxWriteDelegate<RdEditProjectPropertiesConfiguration> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.Platform); Serializers.WriteString(ctx, w, v.Configuration); Serializers.WriteList(ctx, w, v.Properties, RdProjectProperty.Write); };
  }

  /// <summary>
  /// The files the project imports, its properties per configuration and platform, and its plain properties.
  /// </summary>
  public class RdEditProjectProperties
  {
    public RdEditProjectProperties([NotNull] List<string> relatedFiles, [NotNull] List<RdEditProjectPropertiesConfiguration> configurations, [NotNull] List<RdProjectProperty> properties)
    {
      RelatedFiles = relatedFiles;
      Configurations = configurations;
      Properties = properties;
    }

    [NotNull] public List<string> RelatedFiles { get; }
    [NotNull] public List<RdEditProjectPropertiesConfiguration> Configurations { get; }
    [NotNull] public List<RdProjectProperty> Properties { get; }

    /// <summary>
    /// Three lists in constructor order. RelatedFiles is a list of plain strings, read with
    /// ReadString and written with WriteString per element.
    /// </summary>
    public static readonly CtxReadDelegate<RdEditProjectProperties> Read = (ctx, r) => new RdEditProjectProperties(Serializers.ReadList(ctx, r, Serializers.ReadString), Serializers.ReadList(ctx, r, RdEditProjectPropertiesConfiguration.Read), Serializers.ReadList(ctx, r, RdProjectProperty.Read));
    public static readonly CtxWriteDelegate<RdEditProjectProperties> Write = (ctx, w, v) =>
    {
      Serializers.WriteList(ctx, w, v.RelatedFiles, Serializers.WriteString);
      Serializers.WriteList(ctx, w, v.Configurations, RdEditProjectPropertiesConfiguration.Write);
      Serializers.WriteList(ctx, w, v.Properties, RdProjectProperty.Write);
    };
  }

  /// <summary>
  /// The MSBuild toolset to evaluate with; with UseDefaultProjectCollection, MSBuild's own and the rest unused.
  /// </summary>
  public class ToolsetContext
  {
    public ToolsetContext(bool useDefaultProjectCollection, string toolsVersion, string toolsPath, string frameworkSDKRoot, string msBuildToolsRoot,
      string msBuildFrameworkToolsPath, string msBuildFrameworkToolsPath32, string msBuildRuntimeVersion, string sdk35ToolsPath, string sdk40ToolsPath,
      string msBuildExtensionsPath, string msBuildExtensionsPath32, string msBuildExtensionsPath64)
    {
      UseDefaultProjectCollection = useDefaultProjectCollection;
      ToolsVersion = toolsVersion;
      ToolsPath = toolsPath;
      FrameworkSDKRoot = frameworkSDKRoot;
      MsBuildToolsRoot = msBuildToolsRoot;
      MsBuildFrameworkToolsPath = msBuildFrameworkToolsPath;
      MsBuildFrameworkToolsPath32 = msBuildFrameworkToolsPath32;
      MsBuildRuntimeVersion = msBuildRuntimeVersion;
      Sdk35ToolsPath = sdk35ToolsPath;
      Sdk40ToolsPath = sdk40ToolsPath;
      MsBuildExtensionsPath = msBuildExtensionsPath;
      MsBuildExtensionsPath32 = msBuildExtensionsPath32;
      MsBuildExtensionsPath64 = msBuildExtensionsPath64;
    }

    public bool UseDefaultProjectCollection { get; }
    public string ToolsVersion { get; }
    public string ToolsPath { get; }
    public string FrameworkSDKRoot { get; }
    public string MsBuildToolsRoot { get; }
    public string MsBuildFrameworkToolsPath { get; }
    public string MsBuildFrameworkToolsPath32 { get; }
    public string MsBuildRuntimeVersion { get; }
    public string Sdk35ToolsPath { get; }
    public string Sdk40ToolsPath { get; }
    public string MsBuildExtensionsPath { get; }
    public string MsBuildExtensionsPath32 { get; }
    public string MsBuildExtensionsPath64 { get; }

    /// <summary>
    /// The boolean comes first through the raw reader, then twelve strings in constructor order.
    /// </summary>
    public static readonly CtxReadDelegate<ToolsetContext> Read = (ctx, r) => new ToolsetContext(r.ReadBoolean(),
      Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r),
      Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r),
      Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<ToolsetContext> Write = (ctx, w, v) =>
    {
      w.Write(v.UseDefaultProjectCollection);
      // This array holds the same twelve strings in the order Read consumes them. Adding a path
      // means adding it to the constructor, to Read and to this array, each in the matching
      // position.
      foreach (var text in new[] {v.ToolsVersion, v.ToolsPath, v.FrameworkSDKRoot, v.MsBuildToolsRoot, v.MsBuildFrameworkToolsPath, v.MsBuildFrameworkToolsPath32,
                 v.MsBuildRuntimeVersion, v.Sdk35ToolsPath, v.Sdk40ToolsPath, v.MsBuildExtensionsPath, v.MsBuildExtensionsPath32, v.MsBuildExtensionsPath64})
        Serializers.WriteString(ctx, w, text);
    };
  }
}
