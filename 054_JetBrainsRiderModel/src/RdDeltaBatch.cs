/*
 * Carries several file system changes as one value. Read and Write pass the list through the
 * framework's list serializers and hand each element to RdDelta's own Read and Write, so the
 * deltas arrive in the order they were sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The changes of the file system that the file system model's signal "change" carries at once.
  /// </summary>
  public class RdDeltaBatch : IEquatable<RdDeltaBatch>, IPrintable
  {
    public RdDeltaBatch(List<RdDelta> deltas)
    {
      // Refusing null here lets Equals, GetHashCode and Print use Deltas without a check; an empty
      // list is accepted.
      if (deltas == null) throw new ArgumentNullException("deltas");
      Deltas = deltas;
    }

    public List<RdDelta> Deltas { get; private set; }

    public static RdDeltaBatch Read(SerializationCtx ctx, UnsafeReader reader) => new RdDeltaBatch(Serializers.ReadList(ctx, reader, RdDelta.Read));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdDeltaBatch value) => Serializers.WriteList(ctx, writer, value.Deltas, RdDelta.Write);

    public void Print(PrettyPrinter printer)
    {
      printer.Println("RdDeltaBatch (");
      using (printer.IndentCookie())
      {
        printer.Print("deltas = "); Deltas.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }

    /// <summary>
    /// SequenceEqual compares the deltas pairwise and in order through RdDelta.Equals, so the same
    /// deltas in another order do not count as equal.
    /// </summary>
    public bool Equals(RdDeltaBatch other) => !ReferenceEquals(other, null) && Deltas.SequenceEqual(other.Deltas);

    public override bool Equals(object obj) => Equals(obj as RdDeltaBatch);

    /// <summary>
    /// Equal batches always share this hash, since SequenceEqual needs equal lengths; all batches
    /// of one size collide.
    /// </summary>
    public override int GetHashCode() => Deltas.Count;
  }
}
