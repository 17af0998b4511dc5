/*
 * Holds the debug host's protocol state: a process-list type that can be serialized and compared,
 * and a bindable model that pairs a task handler with a map of debugger sessions.
 * CalculateProcessesResult wraps a list of ProcessInfo and writes it as a count followed by each
 * element, reading it back in the same order. DotNetDebugHostModel owns two protocol members. Init
 * binds each one under a fixed name, Identify passes the ids source to each, and Read and Write
 * handle them in the same order as the constructor takes them.
 */
namespace JetBrains.Rider.Model {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Annotations;
  using JetBrains.DataFlow;
  using JetBrains.Platform.RdFramework;
  using JetBrains.Platform.RdFramework.Base;
  using JetBrains.Platform.RdFramework.Impl;
  using JetBrains.Platform.RdFramework.Util;
  using JetBrains.Platform.RdFramework.Tasks;
  using JetBrains.Platform.RdFramework.Tasks.Impl;
  using JetBrains.Util;
  using JetBrains.Util.PersistentMap;
  
  /// <summary>
  /// Result of calculating processes
  /// </summary>
  public class CalculateProcessesResult : IEquatable<CalculateProcessesResult>, IPrintable {
    /// <summary>
    /// Keeps the caller's list itself rather than a copy, so later edits to that list show through
    /// Processes and change Equals and GetHashCode results.
    /// </summary>
    public CalculateProcessesResult([NotNull] List<ProcessInfo> processes) {
      if (processes == null) throw new ArgumentNullException("processes");
      Processes = processes;
    }
    [NotNull]
    public List<ProcessInfo> Processes {get; private set;}
    public void Print(PrettyPrinter printer) {
      printer.Println("CalculateProcessesResult (");
      using (printer.IndentCookie()) {
        printer.Print("processes = "); PrintableEx.PrintEx(Processes, printer); printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// Expects an int count and then that many ProcessInfo records, which is exactly the layout
    /// Write produces. A stream of 0 yields an empty list.
    /// </summary>
    public static CalculateProcessesResult Read(SerializationCtx ctx, UnsafeReader reader) {
      List<ProcessInfo> processes = new List<ProcessInfo>();
      int processesAmount = reader.ReadInt();
      // Sizes the list to the count up front; a negative count from the stream makes this
      // assignment throw ArgumentOutOfRangeException before any element is read.
      processes.Capacity = processesAmount;
      for (int i = 0; i < processesAmount; i++) {
        processes.Add(ProcessInfo.Read(ctx, reader));
      }
      return new CalculateProcessesResult(processes);
    }
    /// <summary>
    /// Writes Processes.Count first and then each element in list order, so Read can rebuild the
    /// same sequence.
    /// </summary>
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, CalculateProcessesResult value) {
      writer.Write(value.Processes.Count);
      foreach (var element_111 in value.Processes) {
        ProcessInfo.Write(ctx, writer, element_111);
      }
    }
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The exact runtime type must match, so an instance of a subclass never equals an instance
      // of this class even with the same processes.
      if (obj.GetType() != GetType()) return false;
      return Equals((CalculateProcessesResult)obj);
    }
    public bool Equals(CalculateProcessesResult other) {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Compares element by element in order using each ProcessInfo's Equals, so the same
      // processes in a different order are not equal.
      return Processes.SequenceEqual(other.Processes);
    }
    public override int GetHashCode() {
      unchecked {
        int hash = 0;
        // The hash starts at 0, so this step reduces to the collection hash alone: (0 * 397) ^ h
        // gives h.
        hash = (hash * 397) ^ CollectionUtil.GetHashCode(Processes);
        return hash;
      }
    }
  }
  /// <summary>
  /// A bindable model whose two members become live only after Init binds them to a lifetime.
  /// </summary>
  public class DotNetDebugHostModel : RdBindableBase {
    /// <summary>
    /// Receives members that already exist; Read uses this path to wrap the members it has just
    /// deserialized.
    /// </summary>
    internal DotNetDebugHostModel([NotNull] RdTaskHandler<Boolean, Boolean, CalculateProcessesResult> calculateProcesses, [NotNull] RdMap<Int64, DotNetDebuggerSessionModel> sessions) {
      if (calculateProcesses == null) throw new ArgumentNullException("calculateProcesses");
      if (sessions == null) throw new ArgumentNullException("sessions");
      _calculateProcesses = calculateProcesses;
      _sessions = sessions;
    }
    /// <summary>
    /// Creates empty members for a new model made locally.
    /// </summary>
    public DotNetDebugHostModel() : 
        this(
            new RdTaskHandler<Boolean, Boolean, CalculateProcessesResult>(),
            new RdMap<Int64, DotNetDebuggerSessionModel>()
        ) {}
    [NotNull] private readonly RdTaskHandler<Boolean, Boolean, CalculateProcessesResult> _calculateProcesses;
    [NotNull] private readonly RdMap<Int64, DotNetDebuggerSessionModel> _sessions;
    //readonly properties
    [NotNull]
    public IRdTaskHandler<Boolean, Boolean, CalculateProcessesResult> CalculateProcesses {get {return _calculateProcesses;}}
    [NotNull]
    public IViewableMap<Int64, DotNetDebuggerSessionModel> Sessions {get {return _sessions;}}
    
    /// <summary>
    /// Binds each member to the lifetime with this model as parent under its own name; renaming a
    /// string here changes the name that member is bound under.
    /// </summary>
    protected override void Init(Lifetime lifetime) {
      _calculateProcesses.Bind(lifetime, this, "calculateProcesses");
      _sessions.Bind(lifetime, this, "sessions");
    }
    
    /// <summary>
    /// Passes the same ids source to each member, in the same order as Init binds them.
    /// </summary>
    public override void Identify(IIdentities ids) {
      _calculateProcesses.Identify(ids);
      _sessions.Identify(ids);
    }
    
    public override void Print(PrettyPrinter printer) {
      printer.Println("DotNetDebugHostModel (");
      using (printer.IndentCookie()) {
        printer.Print("calculateProcesses = "); PrintableEx.PrintEx(_calculateProcesses, printer); printer.Println();
        printer.Print("sessions = "); PrintableEx.PrintEx(_sessions, printer); printer.Println();
      }
      printer.Print(")");
    }
    /// <summary>
    /// The task handler must be read before the map, mirroring Write; swapping either order would
    /// desynchronize the stream.
    /// </summary>
    public static DotNetDebugHostModel Read(SerializationCtx ctx, UnsafeReader reader) {
      RdTaskHandler<Boolean, Boolean, CalculateProcessesResult> calculateProcesses = RdTaskHandler<Boolean, Boolean, CalculateProcessesResult>.Read(ctx, reader);
      RdMap<Int64, DotNetDebuggerSessionModel> sessions = RdMap<Int64, DotNetDebuggerSessionModel>.Read(ctx, reader);
      return new DotNetDebugHostModel(calculateProcesses, sessions);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DotNetDebugHostModel value) {
      RdTaskHandler<Boolean, Boolean, CalculateProcessesResult>.Write(ctx, writer, value._calculateProcesses);
      RdMap<Int64, DotNetDebuggerSessionModel>.Write(ctx, writer, value._sessions);
    }
  }
}
