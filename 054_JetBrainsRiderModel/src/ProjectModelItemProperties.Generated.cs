/*
 * Describes one project-model item by name, an entity type, an optional custom location and an
 * internal flag. It is an immutable value with equality, hashing, text printing and binary
 * serialization. Write lays out the name, the entity type as an int, a nullness marker followed by
 * the location only when one is present, and the flag. Read consumes exactly that sequence, so the
 * two must change together.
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
  public class ProjectModelItemProperties : IEquatable<ProjectModelItemProperties>, IPrintable
  {
    [NotNull]
    public string Name { get; private set; }
    public EntityType EntityType { get; private set; }
    [CanBeNull]
    public string CustomLocation { get; private set; }
    public bool IsInternal { get; private set; }
    /// <summary>
    /// Only the name is checked for null; a null custom location is allowed and stays null through
    /// equality, hashing and serialization.
    /// </summary>
    public ProjectModelItemProperties ([NotNull] string name, EntityType entityType, [CanBeNull] string customLocation, bool isInternal)
    {
      if (name == null) throw new System.ArgumentNullException("name");
      Name = name;
      EntityType = entityType;
      CustomLocation = customLocation;
      IsInternal = isInternal;
    }
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectModelItemProperties (");
      using (printer.IndentCookie())
      {
        printer.Print("name = "); Name.PrintEx(printer); printer.Println();
        printer.Print("entityType = "); EntityType.PrintEx(printer); printer.Println();
        printer.Print("customLocation = "); CustomLocation.PrintEx(printer); printer.Println();
        printer.Print("isInternal = "); IsInternal.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((ProjectModelItemProperties)obj);
    }
    
    public bool Equals(ProjectModelItemProperties other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The static Equals handles a null custom location: two items that both lack one compare
      // equal, while null against any string is unequal.
      return Name == other.Name && EntityType == other.EntityType && Equals(CustomLocation, other.CustomLocation) && IsInternal == other.IsInternal;
    }
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        hash = (hash * 397) ^ Name.GetHashCode();
        // The entity type enters the hash as its raw int value; in the next step, a null custom
        // location contributes 0.
        hash = (hash * 397) ^ (int) EntityType;
        hash = (hash * 397) ^ (CustomLocation != null ? CustomLocation.GetHashCode() : 0);
        hash = (hash * 397) ^ IsInternal.GetHashCode();
        return hash;
      }
    }

    #region Serializer

    public static ProjectModelItemProperties Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var name = reader.ReadString();
      // The int is cast back to the entity type without a range check, so any stored number is
      // accepted.
      var entityType = (EntityType) reader.ReadInt32();
      // A false nullness marker means no location bytes follow, and the property is left null.
      var customLocation = reader.ReadNullness() ? reader.ReadString() : null;
      var isInternal = reader.ReadBoolean();
      return new ProjectModelItemProperties(name, entityType, customLocation, isInternal);
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectModelItemProperties value)
    {
      writer.Write(value.Name);
      writer.Write((int) value.EntityType);
      // The string is written only when WriteNullness reports a non-null value, matching the
      // conditional read in Read.
      if (writer.WriteNullness(value.CustomLocation))
        writer.Write(value.CustomLocation);
      writer.Write(value.IsInternal);
    }

    #endregion
  }
}
