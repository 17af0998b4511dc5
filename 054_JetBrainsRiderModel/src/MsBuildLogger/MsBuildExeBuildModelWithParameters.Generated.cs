/*
 * Describes one MSBuild build run as a protocol model, together with the values it carries.
 * MsBuildExeBuildModelWithParameters holds two fixed fields, isMsBuild and solutionFileName, and
 * five signals: events, output, buildDone, and the string signals projectFinished and
 * projectStarted. Its Read and Write handle the fields first and then the signals, in one fixed
 * order. Identify gives the signals ids, and Init binds them under their names once the model is
 * bound to a lifetime. MsBuildExeBuildOutputMessage and MsBuildExeBuildResult are the payloads of
 * the output and buildDone signals, and MsBuildExeLogEntry is a separate value. All three value
 * types are immutable, compare field by field and print one field per line.
 */
using System;

namespace JetBrains.Rider.Model.MsBuildLogger {
  /// <summary>
  /// The model is sent whole through Read and Write and then lives through Identify and Init.
  /// IsMsBuild and SolutionFileName never change after construction, so only the signals carry
  /// anything afterwards.
  /// </summary>
  public class MsBuildExeBuildModelWithParameters : JetBrains.Platform.RdFramework.Base.RdBindableBase {
    
    /// <summary>
    /// Private, so signals come only from the public constructor, which makes fresh ones, or from
    /// Read, which rebuilds them from the stream. Every reference argument is checked for null
    /// before any field is set.
    /// </summary>
    private MsBuildExeBuildModelWithParameters(bool isMsBuild, [JetBrains.Annotations.NotNull] string solutionFileName, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildEvent> events, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildOutputMessage> output, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildResult> buildDone, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<string> projectFinished, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<string> projectStarted) {
      if (solutionFileName == null) throw new System.ArgumentNullException("solutionFileName");
      if (events == null) throw new System.ArgumentNullException("events");
      if (output == null) throw new System.ArgumentNullException("output");
      if (buildDone == null) throw new System.ArgumentNullException("buildDone");
      if (projectFinished == null) throw new System.ArgumentNullException("projectFinished");
      if (projectStarted == null) throw new System.ArgumentNullException("projectStarted");
      IsMsBuild = isMsBuild;
      SolutionFileName = solutionFileName;
      _Events = events;
      _Output = output;
      _BuildDone = buildDone;
      _ProjectFinished = projectFinished;
      _ProjectStarted = projectStarted;
    }
    
    /// <summary>
    /// Makes five new signals, each given the read and write delegates for its payload. Those
    /// payloads are MsBuildExeBuildEvent, MsBuildExeBuildOutputMessage, MsBuildExeBuildResult, and
    /// plain strings for the two project signals. A null solutionFileName is rejected by the
    /// private constructor.
    /// </summary>
    public MsBuildExeBuildModelWithParameters(bool isMsBuild, [JetBrains.Annotations.NotNull] string solutionFileName) : this(isMsBuild, solutionFileName, new JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildEvent>(JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildEvent.Read, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildEvent.Write), new JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildOutputMessage>(JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage.Read, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage.Write), new JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildResult>(JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult.Read, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult.Write), new JetBrains.Platform.RdFramework.Impl.RdSignal<string>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString), new JetBrains.Platform.RdFramework.Impl.RdSignal<string>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString)) {}
    
    /// <summary>
    /// Reads in exactly the order Write writes: a bool, a string, then the signals events, output,
    /// buildDone, projectFinished and projectStarted. Reordering one side alone would read each
    /// value from another field's bytes. For example, swapping the two string signals on one side
    /// only would give projectStarted's data to projectFinished.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildModelWithParameters> Read = (ctx, reader) => {
      bool isMsBuild = reader.ReadBool();
      string solutionFileName = reader.ReadString();
      // Each signal is rebuilt with the same payload delegates the public constructor uses, so a
      // received model handles its payloads exactly as a locally made one does.
      JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildEvent> events = JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildEvent>.Read(ctx, reader, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildEvent.Read, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildEvent.Write);
      JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage> output = JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage>.Read(ctx, reader, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage.Read, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage.Write);
      JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult> buildDone = JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult>.Read(ctx, reader, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult.Read, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult.Write);
      JetBrains.Platform.RdFramework.Impl.RdSignal<string> projectFinished = JetBrains.Platform.RdFramework.Impl.RdSignal<string>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
      JetBrains.Platform.RdFramework.Impl.RdSignal<string> projectStarted = JetBrains.Platform.RdFramework.Impl.RdSignal<string>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadString, JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
      return new MsBuildExeBuildModelWithParameters(isMsBuild, solutionFileName, events, output, buildDone, projectFinished, projectStarted);
    };
    
    /// <summary>
    /// Writes the stored values with no checks of its own; the constructor has already rejected
    /// every null reference, so none of these can be null.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildModelWithParameters> Write = (ctx, writer, value) => {
      writer.Write(value.IsMsBuild);
      writer.Write(value.SolutionFileName);
      JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildEvent>.Write(ctx, writer, value._Events);
      JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage>.Write(ctx, writer, value._Output);
      JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult>.Write(ctx, writer, value._BuildDone);
      JetBrains.Platform.RdFramework.Impl.RdSignal<string>.Write(ctx, writer, value._ProjectFinished);
      JetBrains.Platform.RdFramework.Impl.RdSignal<string>.Write(ctx, writer, value._ProjectStarted);
    };
    
    /// <summary>
    /// Kept as the concrete RdSignal so that Init, Identify, Print and Write can reach it. Callers
    /// see only the IRdSignal interface, through the properties below.
    /// </summary>
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildEvent> _Events;
    
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildOutputMessage> _Output;
    
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<MsBuildExeBuildResult> _BuildDone;
    
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<string> _ProjectFinished;
    
    [JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<string> _ProjectStarted;
    
    /// <summary>
    /// Set only by the constructor; like SolutionFileName, it travels inside the model's own bytes
    /// rather than through a signal.
    /// </summary>
    public bool IsMsBuild {get; private set;}
    [JetBrains.Annotations.NotNull] public string SolutionFileName {get; private set;}
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdSignal<MsBuildExeBuildEvent> Events {
      get {return _Events;}
    }
    
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdSignal<MsBuildExeBuildOutputMessage> Output {
      get {return _Output;}
    }
    
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdSignal<MsBuildExeBuildResult> BuildDone {
      get {return _BuildDone;}
    }
    
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdSignal<string> ProjectFinished {
      get {return _ProjectFinished;}
    }
    
    [JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdSignal<string> ProjectStarted {
      get {return _ProjectStarted;}
    }
    
    /// <summary>
    /// Binds each signal to the given lifetime, with this model as parent and the name shown; these
    /// are the same names Print writes. The two plain fields need no binding.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime) {
      _Events.BindEx(lifetime, this, "events");
      _Output.BindEx(lifetime, this, "output");
      _BuildDone.BindEx(lifetime, this, "buildDone");
      _ProjectFinished.BindEx(lifetime, this, "projectFinished");
      _ProjectStarted.BindEx(lifetime, this, "projectStarted");
    }
    
    /// <summary>
    /// Gives each signal an identity from ids, in the same order as Init. The plain fields get none
    /// because they are not addressed on their own.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids) {
      _Events.IdentifyEx(ids);
      _Output.IdentifyEx(ids);
      _BuildDone.IdentifyEx(ids);
      _ProjectFinished.IdentifyEx(ids);
      _ProjectStarted.IdentifyEx(ids);
    }
    
    /// <summary>
    /// Writes the type name, then one indented line per field in declaration order, then a closing
    /// parenthesis. Signals print through their own PrintEx.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("MsBuildExeBuildModelWithParameters (");
      using (printer.IndentCookie()) {
        printer.Print("isMsBuild = "); IsMsBuild.PrintEx(printer); printer.Println();
        printer.Print("solutionFileName = "); SolutionFileName.PrintEx(printer); printer.Println();
        printer.Print("events = "); _Events.PrintEx(printer); printer.Println();
        printer.Print("output = "); _Output.PrintEx(printer); printer.Println();
        printer.Print("buildDone = "); _BuildDone.PrintEx(printer); printer.Println();
        printer.Print("projectFinished = "); _ProjectFinished.PrintEx(printer); printer.Println();
        printer.Print("projectStarted = "); _ProjectStarted.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    /// Sends the same Print output through a SingleLinePrettyPrinter, so the result comes out on
    /// one line instead of the indented form.
    /// </summary>
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
  
  /// <summary>
  /// One line of build output: its text, its kind and an indent count. Two messages are equal only
  /// when all three match.
  /// </summary>
  public class MsBuildExeBuildOutputMessage : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<MsBuildExeBuildOutputMessage> {
    
    public MsBuildExeBuildOutputMessage([JetBrains.Annotations.NotNull] string message, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeEventKind kind, int indent) {
      if (message == null) throw new System.ArgumentNullException("message");
      Message = message;
      Kind = kind;
      Indent = indent;
    }
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage> Read = (ctx, reader) => {
      string message = reader.ReadString();
      // The kind travels as its int value: Write casts it to int and this line casts it back. Both
      // ends must therefore number MsBuildExeEventKind's members the same way.
      JetBrains.Rider.Model.MsBuildLogger.MsBuildExeEventKind kind = (JetBrains.Rider.Model.MsBuildLogger.MsBuildExeEventKind)reader.ReadInt();
      int indent = reader.ReadInt();
      return new MsBuildExeBuildOutputMessage(message, kind, indent);
    };
    
    /// <summary>
    /// Must mirror Read's order (message, kind, indent), or a peer would take the kind's int for
    /// the indent.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildOutputMessage> Write = (ctx, writer, value) => {
      writer.Write(value.Message);
      writer.Write((int)value.Kind);
      writer.Write(value.Indent);
    };
    
    [JetBrains.Annotations.NotNull] public string Message {get; private set;}
    
    public JetBrains.Rider.Model.MsBuildLogger.MsBuildExeEventKind Kind {get; private set;}
    
    public int Indent {get; private set;}
    
    /// <summary>
    /// Only an object of exactly this runtime type can be equal, so an instance of a derived class
    /// never equals a base instance even with the same fields. Otherwise it defers to the typed
    /// Equals.
    /// </summary>
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((MsBuildExeBuildOutputMessage)obj);
    }
    
    public bool Equals(MsBuildExeBuildOutputMessage other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Uses string == for Message, so the texts must match character by character, case included.
      return Message == other.Message && Kind == other.Kind && Indent == other.Indent;
    }
    
    /// <summary>
    /// Folds the fields in as hash*31 plus each one in turn, wrapping on overflow. Take a message
    /// whose hash is 5, a kind value of 2 and an indent of 3: 0*31+5 = 5, then 5*31+2 = 157, then
    /// 157*31+3 = 4870, since an int hashes to itself.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        int hash = 0;
        hash = hash * 31 + Message.GetHashCode();
        hash = hash * 31 + (int) Kind;
        hash = hash * 31 + Indent.GetHashCode();
        return hash;
      }
    }
    
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("MsBuildExeBuildOutputMessage (");
      using (printer.IndentCookie()) {
        printer.Print("message = "); Message.PrintEx(printer); printer.Println();
        printer.Print("kind = "); Kind.PrintEx(printer); printer.Println();
        printer.Print("indent = "); Indent.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
  
  /// <summary>
  /// The payload of buildDone: only a success flag.
  /// </summary>
  public class MsBuildExeBuildResult : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<MsBuildExeBuildResult> {
    
    public MsBuildExeBuildResult(bool success) {
      Success = success;
    }
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult> Read = (ctx, reader) => {
      bool success = reader.ReadBool();
      return new MsBuildExeBuildResult(success);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeBuildResult> Write = (ctx, writer, value) => {
      writer.Write(value.Success);
    };
    
    public bool Success {get; private set;}
    
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((MsBuildExeBuildResult)obj);
    }
    
    public bool Equals(MsBuildExeBuildResult other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return Success == other.Success;
    }
    
    public override int GetHashCode() {
      unchecked {
        int hash = 0;
        // A bool hashes to 1 for true and 0 for false, so this hash is always 0 or 1.
        hash = hash * 31 + Success.GetHashCode();
        return hash;
      }
    }
    
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("MsBuildExeBuildResult (");
      using (printer.IndentCookie()) {
        printer.Print("success = "); Success.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
  
  /// <summary>
  /// A log message with its severity. No signal in this file carries it.
  /// </summary>
  public class MsBuildExeLogEntry : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<MsBuildExeLogEntry> {
    
    public MsBuildExeLogEntry([JetBrains.Annotations.NotNull] string logMessage, JetBrains.Rider.Model.MsBuildLogger.MsBuildExeLogEntryType severity) {
      if (logMessage == null) throw new System.ArgumentNullException("logMessage");
      LogMessage = logMessage;
      Severity = severity;
    }
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeLogEntry> Read = (ctx, reader) => {
      string logMessage = reader.ReadString();
      // Severity travels as its int value, as Kind does in MsBuildExeBuildOutputMessage, so both
      // ends must number MsBuildExeLogEntryType the same way.
      JetBrains.Rider.Model.MsBuildLogger.MsBuildExeLogEntryType severity = (JetBrains.Rider.Model.MsBuildLogger.MsBuildExeLogEntryType)reader.ReadInt();
      return new MsBuildExeLogEntry(logMessage, severity);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.MsBuildLogger.MsBuildExeLogEntry> Write = (ctx, writer, value) => {
      writer.Write(value.LogMessage);
      writer.Write((int)value.Severity);
    };
    
    [JetBrains.Annotations.NotNull] public string LogMessage {get; private set;}
    
    public JetBrains.Rider.Model.MsBuildLogger.MsBuildExeLogEntryType Severity {get; private set;}
    
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((MsBuildExeLogEntry)obj);
    }
    
    public bool Equals(MsBuildExeLogEntry other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Both fields must match, the message compared ordinally with string ==.
      return LogMessage == other.LogMessage && Severity == other.Severity;
    }
    
    public override int GetHashCode() {
      unchecked {
        int hash = 0;
        // Same scheme as MsBuildExeBuildOutputMessage: with a message hash of 7 and a severity
        // value of 1, the result is (0*31+7)*31+1 = 218.
        hash = hash * 31 + LogMessage.GetHashCode();
        hash = hash * 31 + (int) Severity;
        return hash;
      }
    }
    
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("MsBuildExeLogEntry (");
      using (printer.IndentCookie()) {
        printer.Print("logMessage = "); LogMessage.PrintEx(printer); printer.Println();
        printer.Print("severity = "); Severity.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
}
