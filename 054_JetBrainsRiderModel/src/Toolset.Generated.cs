/*
 * Describes one build toolset as two required strings, an executable path and a version, held
 * immutably with value equality and a wire format. Write sends the executable first and then the
 * version, and Read reads them in that same order. Swapping the order in only one of the two
 * methods would exchange the fields. RuntimeInfo holds a list of these and serializes each entry
 * through the Read and Write defined here.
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
  public class Toolset : IEquatable<Toolset>, IPrintable
  {
    [NotNull] public string BuildExecutable { get; private set;}
    [NotNull] public string Version { get; private set;}
    
    public Toolset(
  [NotNull] string buildExecutable, 
  [NotNull] string version
  )
    {
      // Both strings are required. Read passes the strings it read straight in, so a null from the
      // reader throws here.
      if (buildExecutable == null) throw new System.ArgumentNullException("buildExecutable");
      if (version == null) throw new System.ArgumentNullException("version");
      
      BuildExecutable = buildExecutable;
      Version = version;
    }
    
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("Toolset (");
      using(printer.IndentCookie())
      {
        printer.Print("buildExecutable = "); BuildExecutable.PrintEx(printer); printer.Println();
        printer.Print("version = "); Version.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public static Toolset Read(SerializationCtx ctx, UnsafeReader reader)
    {
      string _buildExecutable = reader.ReadString();
      string _version = reader.ReadString();
      return new Toolset(_buildExecutable, _version);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Toolset value)
    {
      writer.Write(value.BuildExecutable);
      writer.Write(value.Version);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((Toolset) obj);
    }
    
    public bool Equals(Toolset other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Both strings compare with ordinal ==, so differences in casing make two toolsets unequal.
      return BuildExecutable == other.BuildExecutable && Version == other.Version;
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        // Example: executable hash a and version hash b give (0*397^a)*397^b = a*397^b, so
        // swapping the two strings normally changes the hash.
        hash = hash * 397 ^ BuildExecutable.GetHashCode();
        hash = hash * 397 ^ Version.GetHashCode();
        return hash;
      }
    }
    
  }
}
