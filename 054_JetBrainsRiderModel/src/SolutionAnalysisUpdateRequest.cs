/*
 * Carries a boolean flag and a non-null file name as an immutable request that is serialized as a
 * bool followed by a string, compared by value, hashed and pretty-printed. Read and Write must
 * keep this two-field order, and the constructor's null check means FileName is always safe to
 * dereference in GetHashCode and Print.
 */
using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;
using JetBrains.Annotations;

// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  public class SolutionAnalysisUpdateRequest : IEquatable<SolutionAnalysisUpdateRequest>, IPrintable
  {
    public bool Enable { get; private set; }
    [NotNull]
    public string FileName { get; private set; }
    
    public SolutionAnalysisUpdateRequest(bool enable, [NotNull] string fileName)
    {
      if (fileName == null) throw new System.ArgumentNullException("fileName");
      Enable = enable;
      FileName = fileName;
    }
    /// <summary>
    /// Reads the bool before the string, matching Write; a null from ReadString would make the
    /// constructor throw ArgumentNullException.
    /// </summary>
    public static SolutionAnalysisUpdateRequest Read(SerializationCtx ctx, UnsafeReader reader)
    {
      bool enable = reader.ReadBoolean();
      string fileName = reader.ReadString();
      return new SolutionAnalysisUpdateRequest(enable, fileName);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SolutionAnalysisUpdateRequest value)
    {
      writer.Write(value.Enable);
      writer.Write(value.FileName);
    }
    
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((SolutionAnalysisUpdateRequest) obj);
    }
    
    public bool Equals(SolutionAnalysisUpdateRequest other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      // The literal true terms do not change the result; the string == operator compares by
      // ordinal value and is case-sensitive, so "A.cs" and "a.cs" differ.
      return true && Enable == other.Enable
        && true && FileName == other.FileName;
    }
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        // For Enable = true the bool hash is 1, so hash becomes 1, then 1*397 XOR the file name's
        // hash.
        hash = (hash * 397) ^ Enable.GetHashCode();
        hash = (hash * 397) ^ FileName.GetHashCode();
        return hash;
      }
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("SolutionAnalysisUpdateRequest (");
      using (printer.IndentCookie())
      {
        printer.Print("enable = "); Enable.PrintEx(printer); printer.Println();
        printer.Print("fileName = "); FileName.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
  }
}
