/*
 * Pairs a state enum with an optional icon as an immutable value with value equality, hashing,
 * printing and a binary form. Write stores the state as an int and then the icon behind a presence
 * flag, and Read takes them back in that order, so a null icon round-trips as null.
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
  /// class BulbModel {<br/>
  ///   no_ext state: BulbState<br/>
  ///   icon: Icon? no_ext<br/>
  /// }<br/>
  /// </code></p>
  /// </summary>
  public class BulbModel : IEquatable<BulbModel>, IPrintable
  {
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    public BulbState State { get; private set; }
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    [CanBeNull]
    public Icon Icon { get; private set; }
    
    public BulbModel (BulbState state, [CanBeNull] Icon icon)
    {
      State = state;
      Icon = icon;
    }
    
    
    //IPrintable
    public void Print(PrettyPrinter printer)
    {
      printer.Println("BulbModel (");
      using (printer.IndentCookie())
      {
        printer.Print("state = "); State.PrintEx(printer);
        printer.Println();
        printer.Print("icon = "); Icon.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    //~IPrintable
    
    #region Serializer

    public static BulbModel Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var state = (BulbState)reader.ReadInt();
      // The icon is read only when the presence flag is set; otherwise no bytes are consumed for
      // it.
      var icon = reader.ReadNullness() ? Icon.Read(ctx, reader) : null;
      return new BulbModel(state, icon);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, BulbModel value)
    {
      writer.Write((int)value.State);
      // Icon.Write runs only when WriteNullness reports a non-null icon, matching the flag check
      // in Read.
      if (writer.WriteNullness(value.Icon)) Icon.Write(ctx, writer, value.Icon);
    }
    #endregion

    #region Equals
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((BulbModel) obj);
    }
    
    public bool Equals(BulbModel other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // The static object.Equals treats two null icons as equal and otherwise defers to the icon's
      // own Equals.
      return State == other.State && Equals(Icon, other.Icon);
    }


    #endregion
    
    #region HashCode    
    
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        // Example: a State whose value is 2 with no icon gives 0*397^2 = 2, then 2*397^0 = 794.
        hash = hash * 397 ^ (int) State;
        hash = hash * 397 ^ (Icon != null ? Icon.GetHashCode() : 0);  
        return hash;
      }
    }
    #endregion
  }
}
