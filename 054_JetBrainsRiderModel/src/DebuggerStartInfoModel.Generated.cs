/*
 * Describes how to start or attach a debugger: optional executable path, working directory,
 * arguments, Mono address and port, a debugger kind, a process handler kind and optional process
 * info. Read and Write stream these in a fixed order, with a nullness marker before each optional
 * field and enums as 32-bit integers. Equality and hashing compare all eight fields by value.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Immutable once built, since every property has a private setter assigned only in the
  /// constructor.
  /// </summary>
  public class DebuggerStartInfoModel : IEquatable<DebuggerStartInfoModel>, IPrintable
  {
    [CanBeNull]
    
    public string ExePath
    {
      get;
      private set;
    }
    
    [CanBeNull]
    
    public string WorkingDirectory
    {
      get;
      private set;
    }
    
    [CanBeNull]
    
    public string Arguments
    {
      get;
      private set;
    }
    
    [CanBeNull]
    
    public string MonoAddress
    {
      get;
      private set;
    }
    
    [CanBeNull]
    
    public int? MonoPort
    {
      // Kept nullable so an absent port can be told apart from any real number, including 0.
      get;
      private set;
    }
    
    public DebuggerKind DebuggerKind
    {
      get;
      private set;
    }
    
    public ProcessHandlerKind ProcessHandler
    {
      get;
      private set;
    }
    
    [CanBeNull]
    
    public ProcessInfo ProcessInfo
    {
      get;
      private set;
    }
    //contructor
    
    public DebuggerStartInfoModel([CanBeNull] string exePath, [CanBeNull] string workingDirectory, [CanBeNull] string arguments, [CanBeNull] string monoAddress, [CanBeNull] int? monoPort, DebuggerKind debuggerKind, ProcessHandlerKind processHandler, [CanBeNull] ProcessInfo processInfo)
    {
      this.ExePath = exePath;
      this.WorkingDirectory = workingDirectory;
      this.Arguments = arguments;
      this.MonoAddress = monoAddress;
      this.MonoPort = monoPort;
      this.DebuggerKind = debuggerKind;
      this.ProcessHandler = processHandler;
      this.ProcessInfo = processInfo;
    }
    //readers
    
    public static DebuggerStartInfoModel Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // Each optional field is read as a presence marker followed by the value only when present,
      // matching the WriteNullness guards in Write.
      var exePath = reader.ReadNullness() ? reader.ReadString() : null;
      var workingDirectory = reader.ReadNullness() ? reader.ReadString() : null;
      var arguments = reader.ReadNullness() ? reader.ReadString() : null;
      var monoAddress = reader.ReadNullness() ? reader.ReadString() : null;
      var monoPort = reader.ReadNullness() ? NullableEx.ToNullable(reader.ReadInt()) : null;
      // Enums travel as raw Int32 values, so a number with no named member is still cast and
      // stored without error.
      var debuggerKind = (DebuggerKind)reader.ReadInt32();
      var processHandler = (ProcessHandlerKind)reader.ReadInt32();
      var processInfo = reader.ReadNullness() ? ProcessInfo.Read(ctx, reader) : null;
      DebuggerStartInfoModel res = new DebuggerStartInfoModel(exePath, workingDirectory, arguments, monoAddress, monoPort, debuggerKind, processHandler, processInfo);
      return res;
    }
    //writers
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DebuggerStartInfoModel value)
    {
      // Write order must stay identical to Read's: four strings, port, two enums, then process
      // info.
      if (writer.WriteNullness(value.ExePath)) writer.Write(value.ExePath);
      if (writer.WriteNullness(value.WorkingDirectory)) writer.Write(value.WorkingDirectory);
      if (writer.WriteNullness(value.Arguments)) writer.Write(value.Arguments);
      if (writer.WriteNullness(value.MonoAddress)) writer.Write(value.MonoAddress);
      // The port is unwrapped with Value only after WriteNullness reports it present, so a null
      // port writes just the marker.
      if (writer.WriteNullness(value.MonoPort)) writer.Write(value.MonoPort.Value);
      writer.Write((Int32)value.DebuggerKind);
      writer.Write((Int32)value.ProcessHandler);
      if (writer.WriteNullness(value.ProcessInfo)) ProcessInfo.Write(ctx, writer, value.ProcessInfo);
    }
    //print
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("DebuggerStartInfoModel (");
      using (printer.IndentCookie()) {
        printer.Print("exePath = "); PrintableEx.PrintEx(ExePath, printer);
        printer.Println();
        printer.Print("workingDirectory = "); PrintableEx.PrintEx(WorkingDirectory, printer);
        printer.Println();
        printer.Print("arguments = "); PrintableEx.PrintEx(Arguments, printer);
        printer.Println();
        printer.Print("monoAddress = "); PrintableEx.PrintEx(MonoAddress, printer);
        printer.Println();
        printer.Print("monoPort = "); PrintableEx.PrintEx(MonoPort, printer);
        printer.Println();
        printer.Print("debuggerKind = "); PrintableEx.PrintEx(DebuggerKind, printer);
        printer.Println();
        printer.Print("processHandler = "); PrintableEx.PrintEx(ProcessHandler, printer);
        printer.Println();
        printer.Print("processInfo = "); PrintableEx.PrintEx(ProcessInfo, printer); 
        printer.Println();
      }
      printer.Print(")");
    }
    //equals
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != this.GetType()) return false;
      return Equals((DebuggerStartInfoModel) obj);
    }
    
    public bool Equals(DebuggerStartInfoModel other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The static object.Equals handles nulls, so two missing strings or two null ports count as
      // equal, while enums compare directly.
      return Equals(ExePath, other.ExePath) && Equals(WorkingDirectory, other.WorkingDirectory) && Equals(Arguments, other.Arguments) && Equals(MonoAddress, other.MonoAddress) && Equals(MonoPort, other.MonoPort) && DebuggerKind == other.DebuggerKind && ProcessHandler == other.ProcessHandler && Equals(ProcessInfo, other.ProcessInfo);
    }
    //hash code
    
    public override int GetHashCode()
    {
      unchecked 
      {
        // With every nullable field null and both enums at 1: the strings and port leave 0,
        // DebuggerKind gives 0 * 397 ^ 1 = 1, ProcessHandler gives 397 ^ 1 = 396, and the null
        // ProcessInfo gives 396 * 397 = 157212.
        int __r = 0;
        __r = __r * 397 ^ (ExePath != null ? ExePath.GetHashCode() : 0);
        __r = __r * 397 ^ (WorkingDirectory != null ? WorkingDirectory.GetHashCode() : 0);
        __r = __r * 397 ^ (Arguments != null ? Arguments.GetHashCode() : 0);
        __r = __r * 397 ^ (MonoAddress != null ? MonoAddress.GetHashCode() : 0);
        __r = __r * 397 ^ (MonoPort != null ? MonoPort.GetHashCode() : 0);
        // Enums add their underlying integer, so the hash changes whenever either kind's numeric
        // value changes.
        __r = __r * 397 ^ (int) DebuggerKind;
        __r = __r * 397 ^ (int) ProcessHandler;
        __r = __r * 397 ^ (ProcessInfo != null ? ProcessInfo.GetHashCode() : 0);
        return __r;
      }
    }
  }
}
