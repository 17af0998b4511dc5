/*
 * Wraps an ordered list of per-runtime results as one immutable value with list equality and a
 * length-prefixed wire format. Write emits the count and then each entry through
 * DiscoverRuntimeResult.Write. Read takes the count, presizes a list and reads exactly that many
 * entries back. Equality and the hash both depend on element order.
 */
using System;
using JetBrains.Util.PersistentMap;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.DataFlow;
using JetBrains.Util;
using JetBrains.Annotations;
using JetBrains.Application;
using System.Collections.Generic;
using System.Linq;



namespace JetBrains.Rider.Model
{
  public class DiscoverRuntimesResult : IEquatable<DiscoverRuntimesResult>, IPrintable
  {
    [NotNull] public List<DiscoverRuntimeResult> Results { get; private set;}
    
    public DiscoverRuntimesResult(
  [NotNull] List<DiscoverRuntimeResult> results
  )
    {
      // Only the list reference is checked. The caller's list is stored as is, so later changes to
      // it show through Results.
      if (results == null) throw new System.ArgumentNullException("results");
      
      Results = results;
    }
    
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("DiscoverRuntimesResult (");
      using(printer.IndentCookie())
      {
        printer.Print("results = "); Results.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public static DiscoverRuntimesResult Read(SerializationCtx ctx, UnsafeReader reader)
    {
      List<DiscoverRuntimeResult> _results = new List<DiscoverRuntimeResult>();
      int _resultsLength = reader.ReadInt();
      // Capacity is set from the count so that adding entries never regrows the list; a negative
      // count makes this assignment throw.
      _results.Capacity = _resultsLength;
      for (int _i0 = 0; _i0 < _resultsLength; ++_i0)
        _results.Add(DiscoverRuntimeResult.Read(ctx, reader));
      return new DiscoverRuntimesResult(_results);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DiscoverRuntimesResult value)
    {
      writer.Write(value.Results.Count);
      foreach (var _entry0 in value.Results)
        DiscoverRuntimeResult.Write(ctx, writer, _entry0);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((DiscoverRuntimesResult) obj);
    }
    
    public bool Equals(DiscoverRuntimesResult other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // SequenceEqual compares the lists element by element using DiscoverRuntimeResult equality,
      // so the same results in another order are unequal.
      return Results.SequenceEqual(other.Results);
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        // With a single field, the formula reduces to the collection hash itself: 0*397 ^ h = h.
        hash = hash * 397 ^ CollectionUtil.GetHashCode<DiscoverRuntimeResult>(Results);
        return hash;
      }
    }
    
  }
}
