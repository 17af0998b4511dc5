/*
 * Pairs a boolean status with a list of entity ids, and exposes both through properties that only
 * this class can set. The list is kept by reference, so changing its contents after construction
 * changes both equality and hash. On the wire, the status comes first, then the element count,
 * then each element in list order. Equality compares the status and the list element by element,
 * in order.
 */
#pragma warning disable 108
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;
namespace JetBrains.Rider.Model
{
  public class Result : IEquatable<Result>, IPrintable
  {
    public bool Status { get; private set; }
    [NotNull] public List<EditableEntityId> Files { get; private set; }
    /// <summary>
    /// A null list throws ArgumentNullException, while an empty list is accepted and produces a
    /// zero count on the wire.
    /// </summary>
    public Result(bool status, [NotNull] List<EditableEntityId> files)
    {
      if (files == null) throw new ArgumentNullException("files");
      Status = status;
      Files = files;
    }
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("Result (");
      using(printer.IndentCookie()) {
        printer.Print("status = "); Status.PrintEx(printer); printer.Println();
        printer.Print("files = "); Files.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static Result Read(SerializationCtx ctx, UnsafeReader reader)
    {
      bool status = reader.ReadBoolean();
      // Reads the count first and then exactly that many elements, with the capacity preset to the
      // count. For example, a status of true with two files reads a bool, the int 2, and then two
      // EditableEntityId encodings. A negative count makes the Capacity setter throw
      // ArgumentOutOfRangeException.
      var files = new List<EditableEntityId>();int filesSize = reader.ReadInt();files.Capacity = filesSize; for (int i = 0; i < filesSize; i++) files.Add(EditableEntityId.Read(ctx, reader));
      return new Result(status, files);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Result value)
    {
      writer.Write(value.Status);
      // Writes the count before the elements so that Read knows how many to consume.
      writer.Write(value.Files.Count); foreach(var _value_0 in value.Files) EditableEntityId.Write(ctx, writer, _value_0);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((Result) obj);
    }
    
    public bool Equals(Result other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // SequenceEqual is order-sensitive, so files [a, b] and [b, a] make two results unequal.
      return Status == other.Status && Files.SequenceEqual(other.Files);
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        hash = hash * 397 ^ Status.GetHashCode();
        // The list's hash is mixed in after the status in the same multiply-by-397-and-XOR style,
        // with overflow wrapping.
        hash = hash * 397 ^ CollectionUtil.GetHashCode<EditableEntityId>(Files);
        return hash;
      }
    }
  }
}
