/*
 * Carries the arguments of a lookup at one path: a RuntimeType and a non-null path string, held
 * immutably with value equality and a fixed wire format. Write sends the enum as a 32-bit int
 * followed by the path, and Read takes them back in that order.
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



namespace JetBrains.Rider.Model
{
  public class RuntimeDiscoverArgs : IEquatable<RuntimeDiscoverArgs>, IPrintable
  {
    public RuntimeType Type { get; private set;}
    [NotNull] public string Path { get; private set;}
    
    public RuntimeDiscoverArgs(
  RuntimeType type, 
  [NotNull] string path
  )
    {
      if (path == null) throw new System.ArgumentNullException("path");
      
      Type = type;
      Path = path;
    }
    
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("RuntimeDiscoverArgs (");
      using(printer.IndentCookie())
      {
        printer.Print("type = "); Type.PrintEx(printer); printer.Println();
        printer.Print("path = "); Path.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public static RuntimeDiscoverArgs Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The int is cast back without checking that it names a defined RuntimeType member, so any
      // number written arrives as an enum value.
      RuntimeType _type = (RuntimeType)reader.ReadInt32();
      string _path = reader.ReadString();
      return new RuntimeDiscoverArgs(_type, _path);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RuntimeDiscoverArgs value)
    {
      writer.Write((int)value.Type);
      writer.Write(value.Path);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((RuntimeDiscoverArgs) obj);
    }
    
    public bool Equals(RuntimeDiscoverArgs other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Both fields must match. The path compares by exact ordinal string value, so differences in
      // case or separators make two sets of args unequal.
      return Type == other.Type && Path == other.Path;
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        // The enum joins the hash as its underlying int. Example: value 2 and path hash p give
        // (0*397^2)*397^p = 794^p.
        hash = hash * 397 ^ (int)Type;
        hash = hash * 397 ^ Path.GetHashCode();
        return hash;
      }
    }
    
  }
}
