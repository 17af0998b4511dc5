using System.Collections;
using System.Collections.Generic;
using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;

namespace zaldaNia.Canvas
{
  /// <summary>
  /// Enumerates the direct children of an <see cref="ICanvasObjectGroup"/> from the first to the last.
  /// </summary>
  internal sealed class ForwardEnumerator : IEnumerator<ICanvasObject>
  {
    private readonly ICanvasObjectGroup group;
    private ICanvasObject current;
    private bool started;

    public ForwardEnumerator(ICanvasObjectGroup group)
    {
      this.group = group;
    }

    public bool MoveNext()
    {
      // After the end, current stays null, so further MoveNext calls keep returning false instead
      // of starting over.
      if (this.started)
      {
        if (this.current != null)
        {
          this.current = this.current.Next;
        }
      }
      else
      {
        this.current = this.group.First;
        this.started = true;
      }

      return this.current != null;
    }

    public void Reset()
    {
      this.current = null;
      this.started = false;
    }

    public ICanvasObject Current
    {
      get
      {
        if (this.current == null)
        {
          // Throws before the first MoveNext and after the end, as the enumerator contract
          // expects.
          throw new System.InvalidOperationException();
        }
        return this.current;
      }
    }

    object IEnumerator.Current
    {
      get
      {
        return this.Current;
      }
    }

    public void Dispose()
    {
      // Marking it as started with no current item makes MoveNext return false after disposal.
      this.started = true;
      this.current = null;
    }
  }

  /// <summary>
  /// Base-class for tree enumerators. This class enumerates the visible non-group objects of the tree
  /// depth-first; groups are descended into but not returned, and invisible objects are skipped
  /// together with their children.
  /// </summary>
  /// <remarks>
  /// This class uses an explicit stack implementation instead of recursively calling itself
  /// to prevent StackOverflowExceptions when dealing with deep trees.
  /// </remarks>
  internal class DescendantEnumerator : IEnumerator<ICanvasObject>
  {
    private readonly ICanvasObjectGroup root;
    private ICanvasObject[] stack;
    private int stackSize;
    private ICanvasObject current;

    public DescendantEnumerator(ICanvasObjectGroup root)
    {
      this.root = root;
      Reset();
    }

    ICanvasObject IEnumerator<ICanvasObject>.Current
    {
      get
      {
        return this.current;
      }
    }

    public void Dispose()
    {
      this.stack = null;
      this.stackSize = 0;
      this.current = null;
    }

    public bool MoveNext()
    {
      ICanvasObject next;
      // Current equals the root only right after Reset, so the walk starts at the root's first
      // child; afterwards it continues from the last returned leaf.
      if (this.current == this.root)
      {
        next = this.GetFirstChild(this.root);
      }
      else
      {
        if (this.current == null)
        {
          return false;
        }
        next = this.GetNextSibling(this.current);
      }

      while (true)
      {
        if (next == null)
        {
          if (this.stackSize == 0)
          {
            this.current = null;
            return false;
          }

          // When a group's children run out, the walk resumes at the sibling of that group, which
          // is the depth-first backtrack.
          ICanvasObject parent = this.stack[--this.stackSize];
          next = this.GetNextSibling(parent);
        }
        else if (!next.Visible)
        {
          // An invisible object is skipped without being pushed, so none of its descendants are
          // visited.
          next = this.GetNextSibling(next);
        }
        else if (next is ICanvasObjectGroup)
        {
          // The stack grows by doubling from 64 entries, so deep trees need no recursion and only
          // a few copies.
          if (this.stackSize == this.stack.Length)
          {
            // double array size
            ICanvasObject[] grown = new ICanvasObject[this.stack.Length*2];
            System.Array.Copy(this.stack, grown, this.stack.Length);
            this.stack = grown;
          }

          // Groups are pushed but never returned; only visible non-group objects become current.
          this.stack[this.stackSize++] = next;
          next = this.GetFirstChild((ICanvasObjectGroup) next);
        }
        else
        {
          this.current = next;
          return true;
        }
      }
    }

    protected virtual ICanvasObject GetNextSibling(ICanvasObject canvasObject)
    {
      return canvasObject.Next;
    }

    protected virtual ICanvasObject GetFirstChild(ICanvasObjectGroup group)
    {
      return group.First;
    }

    public void Reset()
    {
      // Reset also recreates the stack, so an enumerator can be reused after Dispose cleared it.
      this.stack = new ICanvasObject[64];
      this.stackSize = 0;
      this.current = this.root;
    }

    public object Current
    {
      get
      {
        return this.current;
      }
    }
  }

  /// <summary>
  /// Subclass of <see cref="DescendantEnumerator"/> that returns its elements in reverse order,
  /// by visiting the children from the last to the first.
  /// </summary>
  internal class ReverseDescendantEnumerator : DescendantEnumerator
  {
    public ReverseDescendantEnumerator(ICanvasObjectGroup root)
      : base(root)
    {
    }

    protected override ICanvasObject GetNextSibling(ICanvasObject canvasObject)
    {
      // Swapping only these two steps reverses the whole walk, giving back-to-front order, e.g.
      // for hit testing the topmost item first.
      return canvasObject.Previous;
    }

    protected override ICanvasObject GetFirstChild(ICanvasObjectGroup group)
    {
      return group.Last;
    }
  }

  /// <summary>
  /// Default implementation of <see cref="ICanvasObjectDescriptor"/>.
  /// </summary>
  internal class DefaultDescriptor : ICanvasObjectDescriptor
  {
    private readonly bool alwaysUpdate;

    public DefaultDescriptor(bool alwaysUpdate)
    {
      this.alwaysUpdate = alwaysUpdate;
    }

    public zaldaNia.Canvas.Drawing.IPaintable GetPaintable(object userObject)
    {
      var lookup = userObject as ILookupSource;
      if (lookup != null)
      {
        return lookup.Lookup(typeof(zaldaNia.Canvas.Drawing.IPaintable)) as zaldaNia.Canvas.Drawing.IPaintable;
    }
      return null;
    }

    /// <summary>
    /// gets the IVisualCreator for forUserObject
    /// </summary>
    public zaldaNia.Canvas.Drawing.IVisualCreator GetVisualCreator(object forUserObject)
    {
      var lookup = forUserObject as ILookupSource;
      if (lookup != null)
      {
        // Missing lookup results fall back to shared no-op instances, so callers of these getters
        // never get null; only GetPaintable can return null.
        return (lookup.Lookup(typeof (zaldaNia.Canvas.Drawing.IVisualCreator)) 
          as zaldaNia.Canvas.Drawing.IVisualCreator) ?? zaldaNia.Canvas.Drawing.NullVisualProvider.Instance;
      }
      return zaldaNia.Canvas.Drawing.NullVisualProvider.Instance;
        }

    /// <summary>
    /// See <see cref="ICanvasObjectDescriptor.Accepts"/>.
    /// </summary>
    public bool Accepts(ICanvasObject canvasObject, ICanvasContext context)
    {
      // trigger updating the visual if either the canvasObject is dirty
      // or if we always want to update.
      return this.alwaysUpdate || canvasObject.Dirty;
        }

    /// <summary>
    /// gets the IBoundsProvider for forUserObject
    /// </summary>
    /// <param name="forUserObject">the user object to get the provider for.</param>
    /// <returns>the appropriate bounds provider</returns>
    public zaldaNia.Canvas.Drawing.IBoundsProvider GetBoundsProvider(object forUserObject)
        {
      var lookup = forUserObject as ILookupSource;
      if (lookup != null)
      {
        return
          (lookup.Lookup(typeof (zaldaNia.Canvas.Drawing.IBoundsProvider))
            as zaldaNia.Canvas.Drawing.IBoundsProvider) ?? zaldaNia.Canvas.Drawing.RectBounds.Unbound;
      }
      return zaldaNia.Canvas.Drawing.RectBounds.Unbound;
        }

    /// <summary>
    /// gets the IVisibilityTest for forUserObject
    /// </summary>
    /// <param name="forUserObject">the user object to get the test for.</param>
    /// <returns>the appropriate visibility test</returns>
    public zaldaNia.Canvas.Drawing.IVisibilityTest GetVisibilityTest(object forUserObject)
        {
      var lookup = forUserObject as ILookupSource;
      if (lookup != null)
      {
        return
          (lookup.Lookup(typeof (zaldaNia.Canvas.Drawing.IVisibilityTest))
            as zaldaNia.Canvas.Drawing.IVisibilityTest) ?? zaldaNia.Canvas.Drawing.VisibilityTests.Always;
      }
      return zaldaNia.Canvas.Drawing.VisibilityTests.Always;
        }

    /// <summary>
    /// gets the IHitTestable for forUserObject
    /// </summary>
    /// <param name="forUserObject">the user object to get the hittestable for.</param>
    /// <returns>the appropriate hittestable</returns>
    public zaldaNia.Canvas.Drawing.IHitTestable GetHitTestable(object forUserObject)
    {
        var lookup = forUserObject as ILookupSource;
        if (lookup != null)
        {
            return
                (lookup.Lookup(typeof(zaldaNia.Canvas.Drawing.IHitTestable))
                  as zaldaNia.Canvas.Drawing.IHitTestable) ?? zaldaNia.Canvas.Drawing.HitTests.Never;
        }
        return zaldaNia.Canvas.Drawing.HitTests.Never;
        }
        }

  /// <summary>
  /// A visual creator that creates one visual for a canvas object.
  /// </summary>
  public sealed class PaintableVisualCreator :zaldaNia.Canvas.Drawing.IVisualCreator
  {
    private readonly zaldaNia.Canvas.Drawing.IPaintable paintable;

    public PaintableVisualCreator(zaldaNia.Canvas.Drawing.IPaintable paintable)
    {
      this.paintable = paintable;
    }

    public System.Windows.Media.Visual CreateVisual(zaldaNia.Canvas.Drawing.IPaintContext ctx)
    {
      if (paintable != null)
      {
        var v = new System.Windows.Media.DrawingVisual();
        using (var dc = v.RenderOpen())
        {
          paintable.Paint(dc, ctx);
        }
        return v;
      }
      // Without a paintable no visual is created at all.
      return null;
    }

    public System.Windows.Media.Visual UpdateVisual(zaldaNia.Canvas.Drawing.IPaintContext ctx, System.Windows.Media.Visual oldVisual)
    {
      if (paintable != null)
      {
      // The old visual is reused only if it is a DrawingVisual; RenderOpen replaces its earlier
      // content.
      var v = oldVisual as System.Windows.Media.DrawingVisual;
      if (v == null)
      {
          v = new System.Windows.Media.DrawingVisual();
      }

      using (var dc = v.RenderOpen())
      {
          paintable.Paint(dc, ctx);
  }

      return v;
  }
      return null;
  }
  }

  /// <summary>
  /// An enumerator for the <see cref="ICanvasObjectGroup"/> enumerations that only returns hit items.
  /// </summary>
  internal class HitTestEnumerator : IEnumerator<ICanvasObject>
  {
    private readonly ICanvasContext context;
    private readonly IEnumerator<ICanvasObject> inner;
    private readonly Predicate<ICanvasObject> filter;
    private ICanvasObject current;
        private readonly PointD location;

    public HitTestEnumerator(double x, double y, ICanvasContext context, IEnumerator<ICanvasObject> inner, Predicate<ICanvasObject> filter)
    {
      this.location = new PointD(x, y);
      this.context = context;
      this.inner = inner;
      this.filter = filter;
    }
    ICanvasObject IEnumerator<ICanvasObject>.Current
    {
        get
      {
          return this.current;
      }
    }

    public void Dispose()
    {
      this.inner.Dispose();
    }

    public bool MoveNext()
    {
      // move forward to the next item in the inner enumerator
      // until we find one that is accepted
            ICanvasObject candidate;
      do
      {
        // When the inner enumerator runs out, current keeps the last match and is not reset.
        if (!this.inner.MoveNext())
        {
          return false;
        }

        candidate = this.inner.Current;
      } while (!this.Matches(candidate));

      this.current = candidate;
      return true;
    }

    /// <summary>
    /// Checks whether the given <see cref="ICanvasObject"/> passes the filter and is hit at the location.
    /// </summary>
    /// <param name="canvasObject">The canvas object to check.</param>
    /// <returns><c>true</c> if the object is accepted and can be used as current item,
    /// <c>false</c> otherwise.</returns>
    protected virtual bool Matches(ICanvasObject canvasObject)
    {
      if (this.filter != null)
      {
        // The filter runs before the hit test, so rejected objects never reach the possibly costly
        // IsHit call.
        if (!this.filter.Invoke(canvasObject))
        {
          return false;
        }
      }

      zaldaNia.Canvas.Drawing.IHitTestable hitTestable = canvasObject.Descriptor.GetHitTestable(canvasObject.UserObject);
      // The descriptor's hit testable never being null relies on the descriptor using a fallback,
      // as DefaultDescriptor does with HitTests.Never.
      return hitTestable.IsHit(this.location, this.context);
    }

    /// <summary>
    /// Resets the enumerator.
    /// </summary>
    public void Reset()
    {
      this.inner.Reset();
      this.current = null;
    }

    public object Current
    {
        get
        {
            return ((IEnumerator<ICanvasObject>) this).Current;
      }
    }
  }
}
