/*
 * Records where a popup is placed: a position kind plus two optional ints, held as an immutable
 * value with equality, hashing, printing and a binary form. Write emits the kind as an int and
 * then each optional int behind its own presence flag. Read takes them back in that same order, so
 * each null survives a round trip.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p><code>
  /// class PopupPositionInfo {<br/>
  ///   kind: PopupPosition = PopupPosition.BULB<br/>
  ///   no_ext gutterId: Int32?<br/>
  ///   no_ext docOffset: Int32?<br/>
  /// }<br/>
  /// </code></p>
  /// </summary>
  public class PopupPositionInfo : IEquatable<PopupPositionInfo>, IPrintable
  {
    /// <summary>
    /// <p>Default value: PopupPosition.BULB</p>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    public PopupPosition Kind { get; private set; }
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    [CanBeNull]
    public int? GutterId { get; private set; }
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    [CanBeNull]
    public int? DocOffset { get; private set; }
    
    /// <summary>
    /// Every argument is stored as given; the BULB default named in the documentation is not
    /// applied here, so callers pass the kind explicitly.
    /// </summary>
    public PopupPositionInfo (PopupPosition kind, [CanBeNull] int? gutterId, [CanBeNull] int? docOffset)
    {
      Kind = kind;
      GutterId = gutterId;
      DocOffset = docOffset;
    }
    
    
    //IPrintable
    public void Print(PrettyPrinter printer)
    {
      printer.Println("PopupPositionInfo (");
      using (printer.IndentCookie())
      {
        printer.Print("kind = "); Kind.PrintEx(printer);
        printer.Println();
        printer.Print("gutterId = "); GutterId.PrintEx(printer);
        printer.Println();
        printer.Print("docOffset = "); DocOffset.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    //~IPrintable
    
    #region Serializer

    public static PopupPositionInfo Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var kind = (PopupPosition)reader.ReadInt();
      // ToNullable turns the int that was read into an int?; when the flag is false nothing more
      // is read and the field stays null.
      int? gutterId = reader.ReadNullness() ? reader.ReadInt().ToNullable() : null;
      int? docOffset = reader.ReadNullness() ? reader.ReadInt().ToNullable() : null;
      return new PopupPositionInfo(kind, gutterId, docOffset);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PopupPositionInfo value)
    {
      writer.Write((int)value.Kind);
      // .Value is reached only when WriteNullness reports that GutterId is present, so a null
      // never reaches it.
      if (writer.WriteNullness(value.GutterId)) writer.Write(value.GutterId.Value);
      if (writer.WriteNullness(value.DocOffset)) writer.Write(value.DocOffset.Value);
    }
    #endregion

    #region Equals
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((PopupPositionInfo) obj);
    }
    
    public bool Equals(PopupPositionInfo other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // object.Equals on the boxed int? values treats two nulls as equal and a null against a
      // number as unequal.
      return Kind == other.Kind && Equals(GutterId, other.GutterId) && Equals(DocOffset, other.DocOffset);
    }


    #endregion
    
    #region HashCode    
    
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        hash = hash * 397 ^ (int) Kind;
        // Example: Kind 1, GutterId null and DocOffset 10 give 1, then 1*397^0 = 397, then
        // 397*397^10 = 157609^10 = 157603.
        hash = hash * 397 ^ (GutterId != null ? GutterId.GetHashCode() : 0);  
        hash = hash * 397 ^ (DocOffset != null ? DocOffset.GetHashCode() : 0);
        return hash;
      }
    }
    #endregion
  }
}
