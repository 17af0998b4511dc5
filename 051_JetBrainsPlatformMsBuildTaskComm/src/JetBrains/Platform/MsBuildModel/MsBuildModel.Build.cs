/*
 * Defines immutable carriers for a build session: the session context, per-project requests,
 * results, warnings and errors, output messages and Copy task records. Each type has a static Read
 * delegate that rebuilds it from a reader and a Write delegate that emits its properties. The two
 * delegates have to agree field by field on both order and serializer, because nothing in the
 * stream marks where one field ends. Nested values are handled in three ways: they go through
 * their own type's delegates, lists go through Serializers.ReadList and WriteList with an element
 * delegate, and nullable numbers and flags go through ReadNullable and WriteNullable.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;

// The data classes of a build session that MsBuildModel registers: the request, the result and the events.
// Each reads and writes its fields in the order of its constructor.
namespace JetBrains.Platform.MsBuildModel
{
  /// <summary>
  /// A warning or error of a build, with where it points.
  /// </summary>
  public class RdBuildEvent
  {
    /// <summary>
    /// ProjectFile is the only string marked not null; line and column numbers are plain ints,
    /// stored without any range check.
    /// </summary>
    public RdBuildEvent(RdBuildEventType type, [CanBeNull] string message, [NotNull] string projectFile, [CanBeNull] string file, [CanBeNull] string subcategory,
      int lineNumber, int endLineNumber, int columnNumber, int endColumnNumber, [CanBeNull] string code)
    {
      Type = type;
      Message = message;
      ProjectFile = projectFile;
      File = file;
      Subcategory = subcategory;
      LineNumber = lineNumber;
      EndLineNumber = endLineNumber;
      ColumnNumber = columnNumber;
      EndColumnNumber = endColumnNumber;
      Code = code;
    }

    public RdBuildEventType Type { get; }
    [CanBeNull] public string Message { get; }
    [NotNull] public string ProjectFile { get; }
    [CanBeNull] public string File { get; }
    [CanBeNull] public string Subcategory { get; }
    public int LineNumber { get; }
    public int EndLineNumber { get; }
    public int ColumnNumber { get; }
    public int EndColumnNumber { get; }
    [CanBeNull] public string Code { get; }

    /// <summary>
    /// For example, Type Error, File a.cs, LineNumber 3, ColumnNumber 5, Code X1 and Message "bad"
    /// give "Error a.cs(3,5): X1 bad". The end positions and Subcategory are left out, and a null
    /// string prints as empty.
    /// </summary>
    public override string ToString() => $"{Type} {File}({LineNumber},{ColumnNumber}): {Code} {Message}";

    /// <summary>
    /// C# evaluates arguments left to right, so the reads happen in constructor order: the enum,
    /// four strings, four Int32 values, then Code.
    /// </summary>
    public static readonly CtxReadDelegate<RdBuildEvent> Read = (ctx, r) => new RdBuildEvent(Serializers.ReadEnum<RdBuildEventType>(ctx, r),
      Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r),
      r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), Serializers.ReadString(ctx, r));
    /// <summary>
    /// The ints go straight through w.Write and pair with r.ReadInt32 in Read; changing the type on
    /// one side alone would shift every field after it.
    /// </summary>
    public static readonly CtxWriteDelegate<RdBuildEvent> Write = (ctx, w, v) =>
    {
      Serializers.WriteEnum(ctx, w, v.Type);
      Serializers.WriteString(ctx, w, v.Message);
      Serializers.WriteString(ctx, w, v.ProjectFile);
      Serializers.WriteString(ctx, w, v.File);
      Serializers.WriteString(ctx, w, v.Subcategory);
      w.Write(v.LineNumber);
      w.Write(v.EndLineNumber);
      w.Write(v.ColumnNumber);
      w.Write(v.EndColumnNumber);
      Serializers.WriteString(ctx, w, v.Code);
    };
  }

  /// <summary>
  /// An output line and its kind; the type is written before the message, and Read takes them in
  /// that same order.
  /// </summary>
  public class RdBuildOutputEvent
  {
    public RdBuildOutputEvent(RdOutputEventType type, [CanBeNull] string message)
    {
      Type = type;
      Message = message;
    }

    public RdOutputEventType Type { get; }
    [CanBeNull] public string Message { get; }

    public static readonly CtxReadDelegate<RdBuildOutputEvent> Read = (ctx, r) => new RdBuildOutputEvent(Serializers.ReadEnum<RdOutputEventType>(ctx, r), Serializers.ReadString(ctx, r));
    public static readonly CtxWriteDelegate<RdBuildOutputEvent> Write = (ctx, w, v) => { Serializers.WriteEnum(ctx, w, v.Type); Serializers.WriteString(ctx, w, v.Message); };
  }

  /// <summary>
  /// One file that a Copy task copied, or left because it was up to date, in a target; equal when all fields are.
  /// </summary>
  public class RdCopyTaskResult : IEquatable<RdCopyTaskResult>
  {
    /// <summary>
    /// Equality and hashing below depend on these five values, none of which can change after
    /// construction.
    /// </summary>
    public RdCopyTaskResult([NotNull] string targetName, [NotNull] string sourceFile, [NotNull] string destinationFile, DateTime sourceFileTimestamp, DateTime destinationFileTimestamp)
    {
      TargetName = targetName;
      SourceFile = sourceFile;
      DestinationFile = destinationFile;
      SourceFileTimestamp = sourceFileTimestamp;
      DestinationFileTimestamp = destinationFileTimestamp;
    }

    [NotNull] public string TargetName { get; }
    [NotNull] public string SourceFile { get; }
    [NotNull] public string DestinationFile { get; }
    public DateTime SourceFileTimestamp { get; }
    public DateTime DestinationFileTimestamp { get; }

    /// <summary>
    /// Strings are compared with ==, which is ordinal and case-sensitive, and timestamps are
    /// compared by their full DateTime value.
    /// </summary>
    public bool Equals(RdCopyTaskResult other) => other != null && TargetName == other.TargetName && SourceFile == other.SourceFile &&
                                                  DestinationFile == other.DestinationFile && SourceFileTimestamp == other.SourceFileTimestamp &&
                                                  DestinationFileTimestamp == other.DestinationFileTimestamp;
    public override bool Equals(object obj) => Equals(obj as RdCopyTaskResult);
    /// <summary>
    /// Only the three strings feed the hash. Two results that differ only in their timestamps
    /// therefore hash alike but are not Equal; that is still consistent, since equal objects always
    /// share the strings.
    /// </summary>
    public override int GetHashCode() => ((TargetName.GetHashCode() * 397) ^ SourceFile.GetHashCode()) * 397 ^ DestinationFile.GetHashCode();
    public override string ToString() => $"{TargetName}: copy '{SourceFile}'({SourceFileTimestamp}) to '{DestinationFile}'({DestinationFileTimestamp})";

    public static readonly CtxReadDelegate<RdCopyTaskResult> Read = (ctx, r) => new RdCopyTaskResult(Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadDateTime(ctx, r), Serializers.ReadDateTime(ctx, r));
    public static readonly CtxWriteDelegate<RdCopyTaskResult> Write = (ctx, w, v) =>
    {
      Serializers.WriteString(ctx, w, v.TargetName);
      Serializers.WriteString(ctx, w, v.SourceFile);
      Serializers.WriteString(ctx, w, v.DestinationFile);
      Serializers.WriteDateTime(ctx, w, v.SourceFileTimestamp);
      Serializers.WriteDateTime(ctx, w, v.DestinationFileTimestamp);
    };
  }

  /// <summary>
  /// The project's settings for every Copy task; null where the project sets none.
  /// </summary>
  public class RdCopyTaskGlobalProperties
  {
    /// <summary>
    /// Each setting is nullable, so "not set" stays distinct from false or 0.
    /// </summary>
    public RdCopyTaskGlobalProperties(bool? skipUnchangedFiles, bool? overwriteReadOnlyFiles, int? retries, int? retryDelayMilliseconds, bool? useHardlinksIfPossible)
    {
      SkipUnchangedFiles = skipUnchangedFiles;
      OverwriteReadOnlyFiles = overwriteReadOnlyFiles;
      Retries = retries;
      RetryDelayMilliseconds = retryDelayMilliseconds;
      UseHardlinksIfPossible = useHardlinksIfPossible;
    }

    public bool? SkipUnchangedFiles { get; }
    public bool? OverwriteReadOnlyFiles { get; }
    public int? Retries { get; }
    public int? RetryDelayMilliseconds { get; }
    public bool? UseHardlinksIfPossible { get; }

    /// <summary>
    /// Each value goes through ReadNullable with its element reader, which keeps null apart from a
    /// present false or 0 on the way back; WriteNullable mirrors this field by field.
    /// </summary>
    public static readonly CtxReadDelegate<RdCopyTaskGlobalProperties> Read = (ctx, r) => new RdCopyTaskGlobalProperties(
      Serializers.ReadNullable<bool>(ctx, r, Serializers.ReadBool), Serializers.ReadNullable<bool>(ctx, r, Serializers.ReadBool),
      Serializers.ReadNullable<int>(ctx, r, Serializers.ReadInt), Serializers.ReadNullable<int>(ctx, r, Serializers.ReadInt),
      Serializers.ReadNullable<bool>(ctx, r, Serializers.ReadBool));
    public static readonly CtxWriteDelegate<RdCopyTaskGlobalProperties> Write = (ctx, w, v) =>
    {
      Serializers.WriteNullable<bool>(ctx, w, v.SkipUnchangedFiles, Serializers.WriteBool);
      Serializers.WriteNullable<bool>(ctx, w, v.OverwriteReadOnlyFiles, Serializers.WriteBool);
      Serializers.WriteNullable<int>(ctx, w, v.Retries, Serializers.WriteInt);
      Serializers.WriteNullable<int>(ctx, w, v.RetryDelayMilliseconds, Serializers.WriteInt);
      Serializers.WriteNullable<bool>(ctx, w, v.UseHardlinksIfPossible, Serializers.WriteBool);
    };
  }

  /// <summary>
  /// Whether the build succeeded, or the error that stopped it; the project's items, its warnings and errors, and
  /// what its Copy tasks did.
  /// </summary>
  public class RdBuildResult
  {
    /// <summary>
    /// Items, events, output events and copy results are all lists marked not null; only
    /// CopyTaskGlobalProperties may be null.
    /// </summary>
    public RdBuildResult(bool succeeded, [NotNull] string errorMessage, [CanBeNull] RdCopyTaskGlobalProperties copyTaskGlobalProperties, [NotNull] List<RdProjectItem> items,
      [NotNull] List<RdBuildEvent> events, [NotNull] List<RdBuildOutputEvent> outputEvents, [NotNull] List<RdCopyTaskResult> copyTaskResults)
    {
      Succeeded = succeeded;
      ErrorMessage = errorMessage;
      CopyTaskGlobalProperties = copyTaskGlobalProperties;
      Items = items;
      Events = events;
      OutputEvents = outputEvents;
      CopyTaskResults = copyTaskResults;
    }

    public bool Succeeded { get; }
    [NotNull] public string ErrorMessage { get; }
    [CanBeNull] public RdCopyTaskGlobalProperties CopyTaskGlobalProperties { get; }
    [NotNull] public List<RdProjectItem> Items { get; }
    [NotNull] public List<RdBuildEvent> Events { get; }
    [NotNull] public List<RdBuildOutputEvent> OutputEvents { get; }
    [NotNull] public List<RdCopyTaskResult> CopyTaskResults { get; }

    /// <summary>
    /// Succeeded is a raw boolean paired with w.Write(bool). The global properties go through the
    /// context's registered serializers rather than the type's own Read, so Write must use that
    /// same path.
    /// </summary>
    public static readonly CtxReadDelegate<RdBuildResult> Read = (ctx, r) => new RdBuildResult(r.ReadBoolean(), Serializers.ReadString(ctx, r),
      ctx.Serializers.Read<RdCopyTaskGlobalProperties>(ctx, r), Serializers.ReadList(ctx, r, RdProjectItem.Read), Serializers.ReadList(ctx, r, RdBuildEvent.Read),
      Serializers.ReadList(ctx, r, RdBuildOutputEvent.Read), Serializers.ReadList(ctx, r, RdCopyTaskResult.Read));
    public static readonly CtxWriteDelegate<RdBuildResult> Write = (ctx, w, v) =>
    {
      w.Write(v.Succeeded);
      Serializers.WriteString(ctx, w, v.ErrorMessage);
      ctx.Serializers.Write(ctx, w, v.CopyTaskGlobalProperties);
      Serializers.WriteList(ctx, w, v.Items, RdProjectItem.Write);
      Serializers.WriteList(ctx, w, v.Events, RdBuildEvent.Write);
      Serializers.WriteList(ctx, w, v.OutputEvents, RdBuildOutputEvent.Write);
      Serializers.WriteList(ctx, w, v.CopyTaskResults, RdCopyTaskResult.Write);
    };
  }

  /// <summary>
  /// One project to build; its properties override the session's of the same name.
  /// </summary>
  public class RdBuildRequest
  {
    /// <summary>
    /// Properties here are per project, as the summary says, while RdBuildSessionContext holds the
    /// session-wide list.
    /// </summary>
    public RdBuildRequest([NotNull] RdProjectId id, [NotNull] string path, [NotNull] List<RdInputProperty> properties)
    {
      Id = id;
      Path = path;
      Properties = properties;
    }

    [NotNull] public RdProjectId Id { get; }
    [NotNull] public string Path { get; }
    [NotNull] public List<RdInputProperty> Properties { get; }

    /// <summary>
    /// The id is read inline by RdProjectId.Read, followed by the path string and the property
    /// list, matching Write one to one.
    /// </summary>
    public static readonly CtxReadDelegate<RdBuildRequest> Read = (ctx, r) => new RdBuildRequest(RdProjectId.Read(ctx, r), Serializers.ReadString(ctx, r), Serializers.ReadList(ctx, r, RdInputProperty.Read));
    public static readonly CtxWriteDelegate<RdBuildRequest> Write = (ctx, w, v) => { RdProjectId.Write(ctx, w, v.Id); Serializers.WriteString(ctx, w, v.Path); Serializers.WriteList(ctx, w, v.Properties, RdInputProperty.Write); };
  }

  /// <summary>
  /// What every build of the session shares: the target, the properties, the messages wanted and the file log.
  /// </summary>
  public class RdBuildSessionContext
  {
    /// <summary>
    /// The constructor stores every value as given. Any relation between LogToFile and
    /// FileLoggerPath, and the range of NodeCount, is left to the code that uses them.
    /// </summary>
    public RdBuildSessionContext([NotNull] string target, [NotNull] List<RdInputProperty> properties, [NotNull] List<string> propertiesToEvaluate,
      RdMessageImportance messageImportance, bool newLogMode, int nodeCount, bool logToFile, [CanBeNull] string fileLoggerPath, RdVerbosityLevel fileLoggerVerbosity)
    {
      Target = target;
      Properties = properties;
      PropertiesToEvaluate = propertiesToEvaluate;
      MessageImportance = messageImportance;
      NewLogMode = newLogMode;
      NodeCount = nodeCount;
      LogToFile = logToFile;
      FileLoggerPath = fileLoggerPath;
      FileLoggerVerbosity = fileLoggerVerbosity;
    }

    [NotNull] public string Target { get; }
    [NotNull] public List<RdInputProperty> Properties { get; }
    [NotNull] public List<string> PropertiesToEvaluate { get; }
    public RdMessageImportance MessageImportance { get; }
    public bool NewLogMode { get; }
    public int NodeCount { get; }
    public bool LogToFile { get; }
    [CanBeNull] public string FileLoggerPath { get; }
    public RdVerbosityLevel FileLoggerVerbosity { get; }

    /// <summary>
    /// Nine values come in constructor order. NewLogMode and LogToFile are both raw booleans around
    /// the NodeCount Int32, so swapping them on one side would still read without error but yield
    /// the wrong flags.
    /// </summary>
    public static readonly CtxReadDelegate<RdBuildSessionContext> Read = (ctx, r) => new RdBuildSessionContext(Serializers.ReadString(ctx, r),
      Serializers.ReadList(ctx, r, RdInputProperty.Read), Serializers.ReadList(ctx, r, Serializers.ReadString), Serializers.ReadEnum<RdMessageImportance>(ctx, r),
      r.ReadBoolean(), r.ReadInt32(), r.ReadBoolean(), Serializers.ReadString(ctx, r), Serializers.ReadEnum<RdVerbosityLevel>(ctx, r));
    public static readonly CtxWriteDelegate<RdBuildSessionContext> Write = (ctx, w, v) =>
    {
      Serializers.WriteString(ctx, w, v.Target);
      Serializers.WriteList(ctx, w, v.Properties, RdInputProperty.Write);
      Serializers.WriteList(ctx, w, v.PropertiesToEvaluate, Serializers.WriteString);
      Serializers.WriteEnum(ctx, w, v.MessageImportance);
      w.Write(v.NewLogMode);
      w.Write(v.NodeCount);
      w.Write(v.LogToFile);
      Serializers.WriteString(ctx, w, v.FileLoggerPath);
      Serializers.WriteEnum(ctx, w, v.FileLoggerVerbosity);
    };
  }

  /// <summary>
  /// A line of text with its console colour; the text comes first, then the colour enum, in both
  /// delegates.
  /// </summary>
  public class RdOutputMessage
  {
    public RdOutputMessage([NotNull] string text, RdConsoleColor color)
    {
      Text = text;
      Color = color;
    }

    [NotNull] public string Text { get; }
    public RdConsoleColor Color { get; }

    public static readonly CtxReadDelegate<RdOutputMessage> Read = (ctx, r) => new RdOutputMessage(Serializers.ReadString(ctx, r), Serializers.ReadEnum<RdConsoleColor>(ctx, r));
    public static readonly CtxWriteDelegate<RdOutputMessage> Write = (ctx, w, v) => { Serializers.WriteString(ctx, w, v.Text); Serializers.WriteEnum(ctx, w, v.Color); };
  }

  /// <summary>
  /// Tags an output event with the project it belongs to. It is written as the project id followed
  /// directly by the event's own fields, with nothing added between or around them.
  /// </summary>
  public class OutputEventForProject
  {
    public OutputEventForProject([NotNull] RdProjectId project, [NotNull] RdBuildOutputEvent outputEvent)
    {
      Project = project;
      OutputEvent = outputEvent;
    }

    [NotNull] public RdProjectId Project { get; }
    [NotNull] public RdBuildOutputEvent OutputEvent { get; }

    public static readonly CtxReadDelegate<OutputEventForProject> Read = (ctx, r) => new OutputEventForProject(RdProjectId.Read(ctx, r), RdBuildOutputEvent.Read(ctx, r));
    public static readonly CtxWriteDelegate<OutputEventForProject> Write = (ctx, w, v) => { RdProjectId.Write(ctx, w, v.Project); RdBuildOutputEvent.Write(ctx, w, v.OutputEvent); };
  }

  /// <summary>
  /// The same layout as OutputEventForProject, but carrying a warning or error: the project id
  /// first, then the RdBuildEvent fields.
  /// </summary>
  public class BuildEventForProject
  {
    public BuildEventForProject([NotNull] RdProjectId project, [NotNull] RdBuildEvent buildEvent)
    {
      Project = project;
      BuildEvent = buildEvent;
    }

    [NotNull] public RdProjectId Project { get; }
    [NotNull] public RdBuildEvent BuildEvent { get; }

    public static readonly CtxReadDelegate<BuildEventForProject> Read = (ctx, r) => new BuildEventForProject(RdProjectId.Read(ctx, r), RdBuildEvent.Read(ctx, r));
    public static readonly CtxWriteDelegate<BuildEventForProject> Write = (ctx, w, v) => { RdProjectId.Write(ctx, w, v.Project); RdBuildEvent.Write(ctx, w, v.BuildEvent); };
  }
}
