/*
 * Holds an immutable pair of an item location string and a parent id, with value equality, a
 * one-line or indented text form through Print, and a binary Read/Write pair. Write emits the
 * location string and then the int. Read consumes them in that same order and rebuilds the object
 * through the constructor, so the two methods must change together.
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
  public class AddExistingItemCommand : IEquatable<AddExistingItemCommand>, IPrintable
  {
    [NotNull]
    public string ItemLocation { get; private set; }
    public int ParentId { get; private set; }
    /// <summary>
    /// Rejects a null location; the parent id accepts any int, including zero and negatives.
    /// </summary>
    public AddExistingItemCommand ([NotNull] string itemLocation, int parentId)
    {
      if (itemLocation == null) throw new System.ArgumentNullException("itemLocation");
      ItemLocation = itemLocation;
      ParentId = parentId;
    }
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("AddExistingItemCommand (");
      using (printer.IndentCookie())
      {
        printer.Print("itemLocation = "); ItemLocation.PrintEx(printer); printer.Println();
        printer.Print("parentId = "); ParentId.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // An exact type match is required, so an instance of a subclass never equals a base
      // instance.
      if (obj.GetType() != GetType()) return false;
      return Equals((AddExistingItemCommand)obj);
    }
    
    public bool Equals(AddExistingItemCommand other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return ItemLocation == other.ItemLocation && ParentId == other.ParentId;
    }
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        // Since hash starts at 0, this step leaves just the location's hash. For example, a
        // location hash of 2 and a parent id of 5 give (2*397)^5 = 794^5 = 799, and any overflow
        // wraps silently inside the unchecked block.
        hash = (hash * 397) ^ ItemLocation.GetHashCode();
        hash = (hash * 397) ^ ParentId.GetHashCode();
        return hash;
      }
    }

    #region Serializer

    public static AddExistingItemCommand Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var itemLocation = reader.ReadString();
      var parentId = reader.ReadInt();
      return new AddExistingItemCommand(itemLocation, parentId);
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, AddExistingItemCommand value)
    {
      writer.Write(value.ItemLocation);
      writer.Write(value.ParentId);
    }

    #endregion
  }
}
