/*
 * Describes a project item by a name, an icon, an entity type and an optional custom location, as
 * an immutable value. On the wire the name string comes first, then the icon in Icon's nested
 * format, then the entity type as an int, and last a nullness flag followed by the location string
 * only when one is present. Read reverses those steps in the same order. Equality and hashing use
 * all four fields, and a missing custom location is handled explicitly in both.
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
  public class ProjectItemPropertiesBase : IEquatable<ProjectItemPropertiesBase>, IPrintable
  {
    [NotNull] public string Name { get; private set; }
    [NotNull] public Icon Icon { get; private set; }
    public EntityType EntityType { get; private set; }
    /// <summary>
    /// The only field allowed to be null; the other reference fields are checked in the
    /// constructor.
    /// </summary>
    [CanBeNull] public string CustomLocation { get; private set; }
    public ProjectItemPropertiesBase([NotNull] string name, [NotNull] Icon icon, EntityType entityType, [CanBeNull] string customLocation)
    {
      if (name == null) throw new System.ArgumentNullException("name");
      if (icon == null) throw new System.ArgumentNullException("icon");
      
      Name = name;
      Icon = icon;
      EntityType = entityType;
      CustomLocation = customLocation;
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ProjectItemPropertiesBase (");
      using (printer.IndentCookie())
      {
        printer.Print("name = "); Name.PrintEx(printer); printer.Println();
        printer.Print("icon = "); Icon.PrintEx(printer); printer.Println();
        printer.Print("entityType = "); EntityType.PrintEx(printer); printer.Println();
        printer.Print("customLocation = "); CustomLocation.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static ProjectItemPropertiesBase Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var name = reader.ReadString();
      var icon = Icon.Read(ctx, reader);
      // The enum is sent as its int value and cast back here, so the numeric values of EntityType
      // members decide what each side reads.
      var entityType = (EntityType)reader.ReadInt32();
      // A flag comes first: when it reports a value the string follows, and when it reports null
      // no string bytes are present and the location stays null.
      var customLocation = reader.ReadNullness() ? reader.ReadString() : null;
      var res = new ProjectItemPropertiesBase(name, icon, entityType, customLocation);
      return res;
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProjectItemPropertiesBase value)
    {
      writer.Write(value.Name);
      Icon.Write(ctx, writer, value.Icon);
      writer.Write((int)value.EntityType);
      // WriteNullness writes the flag and returns whether a value follows, so the string is
      // written only for a non-null location.
      if (writer.WriteNullness(value.CustomLocation)) { writer.Write(value.CustomLocation); }
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((ProjectItemPropertiesBase) obj);
    }

    public bool Equals(ProjectItemPropertiesBase other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The static Equals compares Icon and CustomLocation with null allowed, so two items that
      // both lack a custom location are equal on that field.
      return Name == other.Name && Equals(Icon, other.Icon) && EntityType == other.EntityType && Equals(CustomLocation, other.CustomLocation);
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 0;
        hashCode = (hashCode*397) ^ Name.GetHashCode();
        hashCode = (hashCode*397) ^ Icon.GetHashCode();
        // The enum's int value is mixed in directly, so each enum member changes the hash in a
        // fixed way.
        hashCode = (hashCode*397) ^ (int) EntityType;
        // A null custom location contributes 0, the same as any location whose string hash happens
        // to be 0.
        hashCode = (hashCode*397) ^ (CustomLocation != null ? CustomLocation.GetHashCode() : 0);
        return hashCode;
      }
    }
  }
}
