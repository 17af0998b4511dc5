/*
 * Describes one discovered runtime: its type, three optional strings and a non-null list of
 * Toolset entries, held immutably with value equality and a wire format. Write sends the enum as a
 * 32-bit int, then each optional string as a nullness flag followed by the string only when
 * present, then a count and each Toolset. Read consumes exactly this sequence, so the field order
 * in both methods must stay in step. Equality and the hash cover every field, and the toolset list
 * is compared in order.
 */
using System;
using JetBrains.Util.PersistentMap;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.DataFlow;
using JetBrains.Util;
using JetBrains.Annotations;
using JetBrains.Application;
using System.Collections.Generic;
using System.Linq;



namespace JetBrains.Rider.Model
{
  public class RuntimeInfo : IEquatable<RuntimeInfo>, IPrintable
  {
    public RuntimeType Type { get; private set;}
    [CanBeNull] public string RunnerExecutable { get; private set;}
    [CanBeNull] public string RootPath { get; private set;}
    [CanBeNull] public string Version { get; private set;}
    /// <summary>
    /// The list is stored as handed in, so changes to the caller's list appear here; Read always
    /// supplies a new list.
    /// </summary>
    [NotNull] public List<Toolset> Toolsets { get; private set;}
    
    public RuntimeInfo(
  RuntimeType type, 
  [CanBeNull] string runnerExecutable, 
  [CanBeNull] string rootPath, 
  [CanBeNull] string version, 
  [NotNull] List<Toolset> toolsets
  )
    {
      // Only the list is required; each of the three strings may be null.
      if (toolsets == null) throw new System.ArgumentNullException("toolsets");
      
      Type = type;
      RunnerExecutable = runnerExecutable;
      RootPath = rootPath;
      Version = version;
      Toolsets = toolsets;
    }
    
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("RuntimeInfo (");
      using(printer.IndentCookie())
      {
        printer.Print("type = "); Type.PrintEx(printer); printer.Println();
        printer.Print("runnerExecutable = "); RunnerExecutable.PrintEx(printer); printer.Println();
        printer.Print("rootPath = "); RootPath.PrintEx(printer); printer.Println();
        printer.Print("version = "); Version.PrintEx(printer); printer.Println();
        printer.Print("toolsets = "); Toolsets.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public static RuntimeInfo Read(SerializationCtx ctx, UnsafeReader reader)
    {
      RuntimeType _type = (RuntimeType)reader.ReadInt32();
      // Each optional string is preceded by its own flag, and when the flag is false no string
      // follows. Example: runner present, root null, version present reads flag, string, flag,
      // flag, string.
      string _runnerExecutable = reader.ReadNullness() ? reader.ReadString() : null;
      string _rootPath = reader.ReadNullness() ? reader.ReadString() : null;
      string _version = reader.ReadNullness() ? reader.ReadString() : null;
      
      List<Toolset> _toolsets = new List<Toolset>();
      int _toolsetsLength = reader.ReadInt();
      // Presizing from the count avoids regrowing the list; a negative count makes this assignment
      // throw.
      _toolsets.Capacity = _toolsetsLength;
      for (int _i0 = 0; _i0 < _toolsetsLength; ++_i0)
        _toolsets.Add(Toolset.Read(ctx, reader));
      return new RuntimeInfo(_type, _runnerExecutable, _rootPath, _version, _toolsets);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RuntimeInfo value)
    {
      writer.Write((int)value.Type);
      // WriteNullness writes the flag, and its result decides whether the string itself follows,
      // matching the checks in Read.
      if (writer.WriteNullness(value.RunnerExecutable)) writer.Write(value.RunnerExecutable);
      if (writer.WriteNullness(value.RootPath)) writer.Write(value.RootPath);
      if (writer.WriteNullness(value.Version)) writer.Write(value.Version);
      
      writer.Write(value.Toolsets.Count);
      foreach (var _entry0 in value.Toolsets)
        Toolset.Write(ctx, writer, _entry0);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((RuntimeInfo) obj);
    }
    
    public bool Equals(RuntimeInfo other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // object.Equals treats two null strings as equal and a null against a non-null as unequal.
      // SequenceEqual makes the order of the toolsets significant.
      return Type == other.Type && object.Equals(RunnerExecutable, other.RunnerExecutable) && object.Equals(RootPath, other.RootPath) && object.Equals(Version, other.Version) && Toolsets.SequenceEqual(other.Toolsets);
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        hash = hash * 397 ^ (int)Type;
        // A null string contributes 0, so a null field and a string whose hash is 0 mix in the
        // same way. Unchecked arithmetic lets the running product wrap on overflow.
        hash = hash * 397 ^ (RunnerExecutable != null ? RunnerExecutable.GetHashCode() : 0);
        hash = hash * 397 ^ (RootPath != null ? RootPath.GetHashCode() : 0);
        hash = hash * 397 ^ (Version != null ? Version.GetHashCode() : 0);
        hash = hash * 397 ^ CollectionUtil.GetHashCode<Toolset>(Toolsets);
        return hash;
      }
    }
    
  }
}
