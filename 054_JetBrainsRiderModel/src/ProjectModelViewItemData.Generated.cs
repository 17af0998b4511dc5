/*
 * Pairs an optional int parent id with a non-null ProjectModelItemProperties value to form one
 * entry of the view's item map, with value equality, hashing, printing and serialization. Write
 * emits a nullness marker, then the parent id only when present, then the properties in their own
 * layout. Read consumes the same sequence.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

// MelbeTra disable RedundantNameQualifier
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective
// MelbeTra disable RedundantOverridenMember

namespace JetBrains.Rider.Model
{
  public class ProjectModelViewItemData : IEquatable<ProjectModelViewItemData>, IPrintable
  {
    [CanBeNull]
    public int? ParentId { get; private set; }
    [NotNull]
    public ProjectModelItemProperties Properties { get; private set; }
    /// <summary>
    /// A null parent id is allowed; only the properties are checked.
    /// </summary>
    public ProjectModelViewItemData ([CanBeNull] int? parentId, [NotNull] ProjectModelItemProperties properties)
    {
      if (properties == null) throw new System.ArgumentNullException("properties");
      ParentId = parentId;
      Properties = properties;
    }
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectModelViewItemData (");
      using (printer.IndentCookie())
      {
        printer.Print("parentId = "); ParentId.PrintEx(printer); printer.Println();
        printer.Print("properties = "); Properties.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((ProjectModelViewItemData)obj);
    }
    
    public bool Equals(ProjectModelViewItemData other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Both comparisons go through the static Equals, so two null parent ids match and the
      // properties compare by their own value equality.
      return Equals(ParentId, other.ParentId) && Equals(Properties, other.Properties);
    }
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        // A null parent id contributes 0. For example, parent id 3 (int hash 3) and a properties
        // hash of 10 give (3*397)^10 = 1191^10 = 1197.
        hash = (hash * 397) ^ (ParentId != null ? ParentId.GetHashCode() : 0);
        hash = (hash * 397) ^ Properties.GetHashCode();
        return hash;
      }
    }

    #region Serializer

    public static ProjectModelViewItemData Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // ToNullable turns the int that was read into an int?, so both branches of the conditional
      // share that type.
      var parentId = reader.ReadNullness() ? reader.ReadInt().ToNullable() : null;
      var properties = ProjectModelItemProperties.Read(ctx, reader);
      return new ProjectModelViewItemData(parentId, properties);
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectModelViewItemData value)
    {
      // Value is read only after the marker reports a non-null id.
      if (writer.WriteNullness(value.ParentId))
        writer.Write(value.ParentId.Value);
      ProjectModelItemProperties.Write(ctx, writer, value.Properties);
    }

    #endregion
  }
}
