/*
 * Wraps a single int project id as an immutable value that can be serialized, printed and compared
 * by value. The id is serialized as one int. Equality and hashing use only that id. An int cannot
 * be null, so the constructor does no argument checks.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Rider.Model;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.RdFramework;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;


namespace JetBrains.Rider.Model
{
  public class ProjectCommand : IEquatable<ProjectCommand>, IPrintable
  {
    public int ProjectId { get; private set; }
    public ProjectCommand(int projectId)
    {
      ProjectId = projectId;
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectCommand (");
      using (printer.IndentCookie())
      {
        printer.Print("projectId = "); ProjectId.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static ProjectCommand Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // Reads the single int that Write emits, so the two methods define the entire wire format of
      // this type.
      var projectId = reader.ReadInt();
      var res = new ProjectCommand(projectId);
      return res;
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectCommand value)
    {
      writer.Write(value.ProjectId);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The runtime types must match exactly, so a subclass instance with the same id is still
      // unequal.
      if (obj.GetType() != GetType()) return false;
      return Equals((ProjectCommand) obj);
    }

    public bool Equals(ProjectCommand other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return ProjectId == other.ProjectId;
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 0;
        // An int hashes to itself, so ProjectId 5 gives 0*397 ^ 5 = 5, and equal ids always give
        // equal hashes.
        hashCode = (hashCode*397) ^ ProjectId.GetHashCode();
        return hashCode;
      }
    }
  }
}
