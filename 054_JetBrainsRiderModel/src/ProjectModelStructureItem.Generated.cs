/*
 * Describes one entry of the project structure by an int id, a path, and a parent id that is left
 * null when the entry has no parent. On the wire the id comes first, then the path, then a
 * nullness flag followed by the parent id only when one is present, and Read reverses these steps
 * in the same order. Equality and hashing use all three fields, and a missing parent is treated as
 * a separate value in both.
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
  public class ProjectModelStructureItem : IEquatable<ProjectModelStructureItem>, IPrintable
  {
    public int Id { get; private set; }
    [NotNull] public string Path { get; private set; }
    /// <summary>
    /// ParentId is a nullable int, and null means the entry has no parent id at all.
    /// </summary>
    [CanBeNull] public int? ParentId { get; private set; }
    public ProjectModelStructureItem(int id, [NotNull] string path, [CanBeNull] int? parentId)
    {
      if (path == null) throw new System.ArgumentNullException("path");
      
      Id = id;
      Path = path;
      ParentId = parentId;
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectModelStructureItem (");
      using (printer.IndentCookie())
      {
        printer.Print("id = "); Id.PrintEx(printer); printer.Println();
        printer.Print("path = "); Path.PrintEx(printer); printer.Println();
        printer.Print("parentId = "); ParentId.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static ProjectModelStructureItem Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var id = reader.ReadInt();
      var path = reader.ReadString();
      // When the flag reports no value, nothing more is read and the parent stays null; otherwise
      // the following int becomes the parent id.
      var parentId = reader.ReadNullness() ? reader.ReadInt().ToNullable() : default(int?);
      var res = new ProjectModelStructureItem(id, path, parentId);
      return res;
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectModelStructureItem value)
    {
      writer.Write(value.Id);
      writer.Write(value.Path);
      // The flag is always written, but the int only for a non-null parent, which matches the
      // conditional read in Read.
      if (writer.WriteNullness(value.ParentId)) { writer.Write(value.ParentId.Value); }
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((ProjectModelStructureItem) obj);
    }

    public bool Equals(ProjectModelStructureItem other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The static Equals treats two null parents as equal and a null parent as unequal to any
      // number, including 0.
      return Id == other.Id && Path == other.Path && Equals(ParentId, other.ParentId);
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 0;
        hashCode = (hashCode*397) ^ Id.GetHashCode();
        hashCode = (hashCode*397) ^ Path.GetHashCode();
        // A null parent contributes 0, and so does a parent of 0, so items (1, p, null) and (1, p,
        // 0) hash alike while Equals still tells them apart.
        hashCode = (hashCode*397) ^ (ParentId != null ? ParentId.GetHashCode() : 0);
        return hashCode;
      }
    }
  }
}
