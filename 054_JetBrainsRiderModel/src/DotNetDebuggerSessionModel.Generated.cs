/*
 * Describes one .NET debugger session as a bindable protocol model. It carries two plain values,
 * an execution id and start info, alongside six protocol members: three void signals, a breakpoint
 * map, an execution-context map keyed by string, and a command signal. The public properties
 * expose each member through an interface type. Init binds the members by name, Identify passes
 * ids to them, and Read and Write stream every value in constructor order, with the two plain
 * values written before the six members.
 */
namespace JetBrains.Rider.Model {
  using System;
  using JetBrains.Annotations;
  using JetBrains.DataFlow;
  using JetBrains.Platform.RdFramework;
  using JetBrains.Platform.RdFramework.Base;
  using JetBrains.Platform.RdFramework.Impl;
  using JetBrains.Platform.RdFramework.Util;
  using JetBrains.Platform.RdFramework.Tasks;
  using JetBrains.Util;
  using JetBrains.Util.PersistentMap;
  
  /// <summary>
  /// Protocol model for .Net debugger session states.
  /// </summary>
  public class DotNetDebuggerSessionModel : RdBindableBase {
    /// <summary>
    /// Null-checks every reference argument; executionId is a long and needs no check. Read uses
    /// this constructor to wrap the members it has already deserialized.
    /// </summary>
    internal DotNetDebuggerSessionModel(long executionId, [NotNull] DebuggerStartInfoModel startInfo, [NotNull] RdVoidSignal initialized, [NotNull] RdVoidSignal processDetached, [NotNull] RdVoidSignal targetReady, [NotNull] RdMap<BreakpointId, BreakpointModel> breakpoints, [NotNull] RdMap<String, ExecutionContextProxy> executionContext, [NotNull] RdSignal<ExecutionCommandProxy> command) {
      if (startInfo == null) throw new ArgumentNullException("startInfo");
      if (initialized == null) throw new ArgumentNullException("initialized");
      if (processDetached == null) throw new ArgumentNullException("processDetached");
      if (targetReady == null) throw new ArgumentNullException("targetReady");
      if (breakpoints == null) throw new ArgumentNullException("breakpoints");
      if (executionContext == null) throw new ArgumentNullException("executionContext");
      if (command == null) throw new ArgumentNullException("command");
      ExecutionId = executionId;
      StartInfo = startInfo;
      _initialized = initialized;
      _processDetached = processDetached;
      _targetReady = targetReady;
      _breakpoints = breakpoints;
      _executionContext = executionContext;
      _command = command;
    }
    /// <summary>
    /// Starts a session with fresh, empty signals and maps. Unlike the internal constructor,
    /// startInfo carries no [NotNull] mark here, but a null value still reaches the null check
    /// there and throws.
    /// </summary>
    public DotNetDebuggerSessionModel(long executionId, DebuggerStartInfoModel startInfo) : 
        this(
            executionId,
            startInfo,
            new RdVoidSignal(),
            new RdVoidSignal(),
            new RdVoidSignal(),
            new RdMap<BreakpointId, BreakpointModel>(),
            new RdMap<String, ExecutionContextProxy>(),
            new RdSignal<ExecutionCommandProxy>()
        ) {}
    /// <summary>
    /// The fields are readonly and set only by the constructor, so each session keeps the same
    /// member instances for its whole life.
    /// </summary>
    [NotNull] private readonly RdVoidSignal _initialized;
    [NotNull] private readonly RdVoidSignal _processDetached;
    [NotNull] private readonly RdVoidSignal _targetReady;
    [NotNull] private readonly RdMap<BreakpointId, BreakpointModel> _breakpoints;
    [NotNull] private readonly RdMap<String, ExecutionContextProxy> _executionContext;
    [NotNull] private readonly RdSignal<ExecutionCommandProxy> _command;
    //fields
    public long ExecutionId {get; private set;}
    [NotNull]
    public DebuggerStartInfoModel StartInfo {get; private set;}
    //readonly properties
    [NotNull]
    public IVoidSink Initialized {get {return _initialized;}}
    /// <summary>
    /// ProcessDetached and TargetReady are exposed through source interfaces, while Initialized and
    /// Command use sink interfaces. The two groups therefore give callers different operations on
    /// what are the same signal types underneath.
    /// </summary>
    [NotNull]
    public IVoidSource ProcessDetached {get {return _processDetached;}}
    [NotNull]
    public IVoidSource TargetReady {get {return _targetReady;}}
    [NotNull]
    public IViewableMap<BreakpointId, BreakpointModel> Breakpoints {get {return _breakpoints;}}
    [NotNull]
    public IViewableMap<String, ExecutionContextProxy> ExecutionContext {get {return _executionContext;}}
    /// <summary>
    /// Exposes the command signal only through ISink, so callers cannot reach the map or
    /// void-signal members through this property.
    /// </summary>
    [NotNull]
    public ISink<ExecutionCommandProxy> Command {get {return _command;}}
    
    /// <summary>
    /// Binds the six protocol members under their own names. ExecutionId and StartInfo are plain
    /// values and take no part in binding.
    /// </summary>
    protected override void Init(Lifetime lifetime) {
      _initialized.Bind(lifetime, this, "initialized");
      _processDetached.Bind(lifetime, this, "processDetached");
      _targetReady.Bind(lifetime, this, "targetReady");
      _breakpoints.Bind(lifetime, this, "breakpoints");
      _executionContext.Bind(lifetime, this, "executionContext");
      _command.Bind(lifetime, this, "command");
    }
    
    /// <summary>
    /// Visits the same six members as Init and in the same order; the plain values get no ids.
    /// </summary>
    public override void Identify(IIdentities ids) {
      _initialized.Identify(ids);
      _processDetached.Identify(ids);
      _targetReady.Identify(ids);
      _breakpoints.Identify(ids);
      _executionContext.Identify(ids);
      _command.Identify(ids);
    }
    
    /// <summary>
    /// Prints every value, plain or bound, one per indented line between the type name and a
    /// closing parenthesis. No newline follows the closing parenthesis.
    /// </summary>
    public override void Print(PrettyPrinter printer) {
      printer.Println("DotNetDebuggerSessionModel (");
      using (printer.IndentCookie()) {
        printer.Print("executionId = "); PrintableEx.PrintEx(ExecutionId, printer); printer.Println();
        printer.Print("startInfo = "); PrintableEx.PrintEx(StartInfo, printer); printer.Println();
        printer.Print("initialized = "); PrintableEx.PrintEx(_initialized, printer); printer.Println();
        printer.Print("processDetached = "); PrintableEx.PrintEx(_processDetached, printer); printer.Println();
        printer.Print("targetReady = "); PrintableEx.PrintEx(_targetReady, printer); printer.Println();
        printer.Print("breakpoints = "); PrintableEx.PrintEx(_breakpoints, printer); printer.Println();
        printer.Print("executionContext = "); PrintableEx.PrintEx(_executionContext, printer); printer.Println();
        printer.Print("command = "); PrintableEx.PrintEx(_command, printer); printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// Reads a long id, then the start info, then the three void signals, the two maps and the
    /// command signal. Any change to this sequence must be made identically in Write.
    /// </summary>
    public static DotNetDebuggerSessionModel Read(SerializationCtx ctx, UnsafeReader reader) {
      long executionId = reader.ReadLong();
      DebuggerStartInfoModel startInfo = DebuggerStartInfoModel.Read(ctx, reader);
      RdVoidSignal initialized = RdVoidSignal.Read(ctx, reader);
      RdVoidSignal processDetached = RdVoidSignal.Read(ctx, reader);
      RdVoidSignal targetReady = RdVoidSignal.Read(ctx, reader);
      RdMap<BreakpointId, BreakpointModel> breakpoints = RdMap<BreakpointId, BreakpointModel>.Read(ctx, reader);
      RdMap<String, ExecutionContextProxy> executionContext = RdMap<String, ExecutionContextProxy>.Read(ctx, reader);
      RdSignal<ExecutionCommandProxy> command = RdSignal<ExecutionCommandProxy>.Read(ctx, reader);
      return new DotNetDebuggerSessionModel(executionId, startInfo, initialized, processDetached, targetReady, breakpoints, executionContext, command);
    }
    /// <summary>
    /// Writes ExecutionId as a raw long through the writer. Every other value delegates to its own
    /// type's static Write.
    /// </summary>
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DotNetDebuggerSessionModel value) {
      writer.Write(value.ExecutionId);
      DebuggerStartInfoModel.Write(ctx, writer, value.StartInfo);
      RdVoidSignal.Write(ctx, writer, value._initialized);
      RdVoidSignal.Write(ctx, writer, value._processDetached);
      RdVoidSignal.Write(ctx, writer, value._targetReady);
      RdMap<BreakpointId, BreakpointModel>.Write(ctx, writer, value._breakpoints);
      RdMap<String, ExecutionContextProxy>.Write(ctx, writer, value._executionContext);
      RdSignal<ExecutionCommandProxy>.Write(ctx, writer, value._command);
    }
  }
}
