/*
 * Carries a project file location and a parent id as an immutable value that can be serialized,
 * pretty-printed and compared by value. Write emits the location string and then the int, and Read
 * consumes them in that same order, so the two methods must change together. Equality and hashing
 * both use the two fields, so two instances built from the same inputs act as the same key in
 * hashed collections.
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
  public class AddExistingProjectCommand : IEquatable<AddExistingProjectCommand>, IPrintable
  {
    /// <summary>
    /// Both properties have private setters and are assigned only in the constructor, so an
    /// instance never changes after it is built.
    /// </summary>
    [NotNull] public string ProjectFileLocation { get; private set; }
    public int ParentId { get; private set; }
    public AddExistingProjectCommand([NotNull] string projectFileLocation, int parentId)
    {
      // Rejecting null here lets Equals and GetHashCode use ProjectFileLocation without null
      // checks.
      if (projectFileLocation == null) throw new System.ArgumentNullException("projectFileLocation");
      
      ProjectFileLocation = projectFileLocation;
      ParentId = parentId;
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("AddExistingProjectCommand (");
      using (printer.IndentCookie())
      {
        printer.Print("projectFileLocation = "); ProjectFileLocation.PrintEx(printer); printer.Println();
        printer.Print("parentId = "); ParentId.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static AddExistingProjectCommand Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // Fields are read in the order Write emits them, string first and then int; swapping them
      // would misread the stream.
      var projectFileLocation = reader.ReadString();
      var parentId = reader.ReadInt();
      var res = new AddExistingProjectCommand(projectFileLocation, parentId);
      return res;
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, AddExistingProjectCommand value)
    {
      writer.Write(value.ProjectFileLocation);
      writer.Write(value.ParentId);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // An exact runtime type check, so an instance of a derived type never equals an instance of
      // this type.
      if (obj.GetType() != GetType()) return false;
      return Equals((AddExistingProjectCommand) obj);
    }

    public bool Equals(AddExistingProjectCommand other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return ProjectFileLocation == other.ProjectFileLocation && ParentId == other.ParentId;
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 0;
        // The hash starts at 0, so this step yields just the location's hash h; the next step
        // gives (h*397) ^ ParentId, since an int hashes to itself, and unchecked lets the
        // multiplication wrap on overflow.
        hashCode = (hashCode*397) ^ ProjectFileLocation.GetHashCode();
        hashCode = (hashCode*397) ^ ParentId.GetHashCode();
        return hashCode;
      }
    }
  }
}
