/*
 * Lazily yields the DV0m items of a source sequence that pass an optional predicate and whose
 * descriptor's hit-testable reports a hit at a fixed point under the given context. Each
 * GetEnumerator call wraps a fresh source enumerator, and no test runs until MoveNext.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Geometry;

namespace zxGs
{
  internal class hVbq : IEnumerable<DV0m>
  {
    private readonly ex9E context;
    private readonly IEnumerable<DV0m> source;
    private readonly System.Predicate<DV0m> predicate;
    private readonly PointD location;

    public hVbq(double c, double d, ex9E e, IEnumerable<DV0m> f, System.Predicate<DV0m> g)
    {
      location = new PointD(c, d);
      context = e;
      source = f;
      predicate = g;
    }

    public IEnumerator<DV0m> GetEnumerator()
    {
      return new HitEnumerator(location, context, source.GetEnumerator(), predicate);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private sealed class HitEnumerator : IEnumerator<DV0m>, IEnumerator, System.IDisposable
    {
      private readonly PointD location;
      private readonly ex9E context;
      private readonly IEnumerator<DV0m> source;
      private readonly System.Predicate<DV0m> predicate;
      private DV0m current;

      public HitEnumerator(PointD location, ex9E context, IEnumerator<DV0m> source, System.Predicate<DV0m> predicate)
      {
        this.location = location;
        this.context = context;
        this.source = source;
        this.predicate = predicate;
      }

      DV0m IEnumerator<DV0m>.Current => current;

      public void Dispose()
      {
        // Disposing this enumerator disposes the source enumerator it wraps.
        source.Dispose();
      }

      /// <summary>
      /// Skips items until one matches; when the source runs out it returns false, and Current
      /// keeps the last match.
      /// </summary>
      public bool MoveNext()
      {
        DV0m candidate;
        do
        {
          if (source.MoveNext())
          {
            candidate = source.Current;
          }
          else
          {
            return false;
          }
        }
        while (!Matches(candidate));

        current = candidate;
        return true;
      }

      private bool Matches(DV0m candidate)
      {
        // A null predicate accepts every item. The predicate runs first, so the hit test is done
        // only for items it accepts.
        if (predicate != null)
        {
          if (!predicate(candidate))
          {
            return false;
          }
        }

        var hitTestable = candidate.Descriptor.GetHitTestable(candidate.UserObject);
        return hitTestable.IsHit(context, location);
      }

      public void Reset()
      {
        // Reset depends on the source enumerator supporting Reset.
        source.Reset();
        current = null;
      }

      public object Current => ((IEnumerator<DV0m>)this).Current;
    }
  }
}
