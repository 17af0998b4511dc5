/*
 * Wraps one integer id as an immutable value that can be compared, hashed, pretty-printed and
 * written to or read from a binary stream. Read and Write use the same single-int layout, so a
 * value written on one side is rebuilt with an equal Id on the other.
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
  /// class ActionTask {<br/>
  ///   id: Int32 no_ext<br/>
  /// }<br/>
  /// </code></p>
  /// </summary>
  public class ActionTask : IEquatable<ActionTask>, IPrintable
  {
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    public int Id { get; private set; }
    
    public ActionTask (int id)
    {
      Id = id;
    }
    
    
    //IPrintable
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ActionTask (");
      using (printer.IndentCookie())
      {
        printer.Print("id = "); Id.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    //~IPrintable
    
    #region Serializer

    public static ActionTask Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The whole payload is one int, so Read consumes exactly what Write produced and nothing
      // more.
      var id = reader.ReadInt();
      return new ActionTask(id);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ActionTask value)
    {
      writer.Write(value.Id);
    }
    #endregion

    #region Equals
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The types must match exactly, so an instance of a subclass never equals an ActionTask,
      // even with the same Id.
      if (obj.GetType() != GetType()) return false;
      return Equals((ActionTask) obj);
    }
    
    public bool Equals(ActionTask other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return Id == other.Id;
    }


    #endregion
    
    #region HashCode    
    
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 0;
        // With a seed of 0 the result is just the Id's hash, which for an int is the int itself:
        // Id 42 hashes to 42, so equal Ids always give equal hashes.
        hash = hash * 397 ^ Id.GetHashCode();  
        return hash;
      }
    }
    #endregion
  }
}
