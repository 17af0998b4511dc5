/*
 * Holds the CanvasControl members and private helper types that connect the canvas to its service
 * lookup, input modes, rendering, printing and animations. Service requests go through the
 * canvas's lookup chain. There, CanvasServiceLookup answers for the chain itself, the depth
 * comparer and a registrar that adds further lookups to that chain, while CanvasItemLookup
 * forwards requests about the canvas itself. ChangeTracker is the input mode list: each insertion,
 * replacement or removal also installs or uninstalls the mode on the owning canvas before
 * listeners are told. CanvasInputContext and CanvasRenderContext give input and paint code the
 * zoom and a hit-test radius in world units, and the render context caches the inverse of the
 * canvas visual's transform until UpdateFromCanvas refreshes it. ScrollSuspension counts running
 * animations so that scroll bars and wheel zoom are hidden on the first and restored after the
 * last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Printing;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
  /// <summary>
  /// A control that implements interactive rendering for zoomable, scrollable 2D graphics.
  /// </summary>
  public partial class CanvasControl : Control, ILookupSource
  {
    #region Invalidation
    /// <summary>
    /// Indicates to the <see cref="CanvasContentHost"/> that an object should be re-rendered.
    /// </summary>
    internal void InvalidateCanvasObject([NotNull] ICanvasObject item)
    {
      // Requests a redraw of the whole control; the item is not used to narrow the region, so
      // every call causes a full repaint.
      Invalidate();
    }

    /// <summary>
    /// Enlarges the <see cref="ContentRect"/> so that it includes the given bounds.
    /// </summary>
    public void IncludeBounds(RectD boundsToInclude)
    {
      // RectD's addition operator yields the enlarged rectangle, which is assigned back; bounds
      // already inside ContentRect leave it as it was.
      ContentRect += boundsToInclude;
    }
    #endregion

    #region ServiceGetter

    /// <summary>
    /// Returns the requested service provider or null is service is not available.
    /// </summary>
    public virtual object Lookup(Type type)
    {
      // Passes this control as the item, so each link in lookupService receives the canvas as the
      // subject of the request.
      return lookupService.Lookup(this, type);
    }
    #endregion

    /// <summary>
    /// Returns the template part in which the content is displayed.
    /// </summary>
    public CanvasContentHost GetContentHost()
    {
      return contentHost;
    }

    /// <summary>
    /// WPF's TryFindResource searches the element tree and application resources and yields null
    /// when the key is not found, so callers must handle a missing resource.
    /// </summary>
    internal object TryGetResource(ResourceKey key)
    {
      return TryFindResource(key);
    }

    /// <summary>
    /// FindResource throws when the key is not found; use TryGetResource where a missing resource
    /// is acceptable.
    /// </summary>
    internal object GetResource(ResourceKey key)
    {
      return FindResource(key);
    }

    #region printing
    /// <summary>
    /// Prints the whole content.
    /// </summary>
    /// <seealso cref="Print(RectD, bool, bool, InsetsD?)"/>
    [SecurityCritical]
    public virtual bool Print()
    {
      // Delegates to the full overload with the entire ContentRect as the printed area and a null
      // insets argument.
      return Print(ContentRect, true, false, null);
    }

    [SecuritySafeCritical]
    private static PageMediaSize NormalizePageSize(PrintTicket ticket)
    {
      PageMediaSize size = ticket.PageMediaSize;
      // For landscape and reverse landscape the width and height are swapped; for example an 816
      // by 1056 size becomes 1056 wide and 816 high, while portrait or other orientations return
      // the ticket's size unchanged.
      if (ticket.PageOrientation == PageOrientation.Landscape || ticket.PageOrientation == PageOrientation.ReverseLandscape)
      {
        // The named-media constructor keeps the paper name when one is given; without a name only
        // the swapped dimensions are kept, and when either dimension is missing the size stays as
        // the ticket reported it.
        if (size.PageMediaSizeName.HasValue && size.Height.HasValue && size.Width.HasValue)
        {
          size = new PageMediaSize(size.PageMediaSizeName.Value, size.Height.Value, size.Width.Value);
        } else if (size.Height.HasValue && size.Width.HasValue)
        {
          size = new PageMediaSize(size.Height.Value, size.Width.Value);
        }
      }
      return size;
    }

    /// <summary>
    /// Retrieves the local default print queue and its default print ticket.
    /// </summary>
    [SecuritySafeCritical]
    private void GetDefaultPrintQueue(out PrintQueue queue, out PrintTicket ticket)
    {
      // The local print server is disposed when this block ends; only the queue and ticket
      // references are handed out.
      using (LocalPrintServer srvr = new LocalPrintServer())
      {
        // The queue marked as the system default is used. With no default queue both outputs are
        // null, and callers must check before printing.
        queue = srvr.DefaultPrintQueue;
        if (queue == null)
        {
          ticket = null;
          return;
        }
        ticket = queue.DefaultPrintTicket;
      }
    }
    #endregion

    /// <summary>
    /// Returns the <see cref="IVisualCreator"/> that the descriptor of the given canvas object
    /// provides for its user object.
    /// </summary>
    [NotNull]
    public IVisualCreator GetVisualCreator([NotNull] ICanvasObject canvasObject)
    {
      // The descriptor receives the wrapped user object, not the canvas object itself.
      return canvasObject.Descriptor.GetVisualCreator(canvasObject.UserObject);
    }

    /// <summary>
    /// Answers only two kinds of request: any type asked about the canvas itself goes to the
    /// canvas's own Lookup, and for any other item a LookupChain request yields the canvas's
    /// lookupProvider.
    /// </summary>
    private class CanvasItemLookup : LookupLinkBase
    {
      private readonly CanvasControl canvas;

      public CanvasItemLookup(CanvasControl canvas)
      {
        this.canvas = canvas;
      }

      public override object Lookup(object item, Type type)
      {
        // Checked first, so for the canvas item even a LookupChain request goes to canvas.Lookup
        // rather than returning lookupProvider.
        if (item == canvas)
        {
          return canvas.Lookup(type);
        }
        if (type == typeof(LookupChain))
        {
          return canvas.lookupProvider;
        }
        return null;
      }
    }

    /// <summary>
    /// Provides access to the canvas' internal <see cref="LookupChain"/>.
    /// </summary>
    private class CanvasServiceLookup : LookupLinkBase
    {
      private readonly CanvasControl canvas;
      public CanvasServiceLookup(CanvasControl canvas)
      {
        this.canvas = canvas;
      }
      
      /// <summary>
      /// The checks run in order and the first match wins: this link, then the depth comparer, then
      /// the service chain, then a registrar.
      /// </summary>
      public override object Lookup(object item, Type type)
      {
        // IsInstanceOfType also matches base types and interfaces, so a request for LookupLinkBase
        // or object returns this link before the depth comparer is tried.
        if (type.IsInstanceOfType(this))
        {
          return this;
        }
        // Any type the depth comparer is an instance of returns it; a null depthComparer makes
        // IsInstanceOfType false and the check falls through.
        if (type.IsInstanceOfType(canvas.depthComparer))
        {
          return canvas.depthComparer;
        }
        if (type == typeof(LookupChain))
        {
          return canvas.lookupService;
        }
        if (type == typeof(ILookupRegistry))
        {
          // A new registrar is created on each request; it holds nothing but the canvas, so
          // separate instances all act on the same lookupService.
          return new CanvasLookupRegistrar(canvas);
        }
        return null;
      }

      private class CanvasLookupRegistrar : ILookupRegistry
      {
        private readonly CanvasControl canvas;
        public CanvasLookupRegistrar(CanvasControl canvas)
        {
          this.canvas = canvas;
        }

        /// <summary>
        /// True for CanvasControl and any subclass of it; for example typeof(CanvasControl) passes
        /// while typeof(object) does not.
        /// </summary>
        public bool HasLookup(Type t)
        {
          return typeof(CanvasControl).IsAssignableFrom(t);
        }

        public void RegisterLookup(Type t, IChainedLookup lookup)
        {
          // Lookups registered for any other type are ignored without error.
          if (HasLookup(t))
          {
            canvas.lookupService.Add(lookup);
          }
        }

        public void UnregisterLookup(Type t, IChainedLookup lookup)
        {
          // Removal is not filtered by type, so a lookup is removed whatever type argument is
          // given.
          canvas.lookupService.Remove(lookup);
        }
      }
    }

    /// <summary>
    /// Specialized <see cref="IList&lt;IInputMode&gt;"/> implementation.
    /// </summary>
    private class ChangeTracker : IList<IInputMode>, INotifyCollectionChanged, INotifyPropertyChanged
    {
      /// <summary>
      /// The args carry only the property name, so one shared instance serves every Count
      /// notification.
      /// </summary>
      private static readonly PropertyChangedEventArgs CountChangedArgs = new PropertyChangedEventArgs("Count");
      private readonly CanvasControl owner;
      private readonly List<IInputMode> items;
      /// <summary>
      /// Backing delegates for the custom event accessors below; each is null while nobody is
      /// subscribed.
      /// </summary>
      private NotifyCollectionChangedEventHandler collectionChanged;
      private PropertyChangedEventHandler propertyChanged;

      public ChangeTracker(CanvasControl owner)
      {
        this.owner = owner;
        items = new List<IInputMode>();
      }


      public IEnumerator<IInputMode> GetEnumerator()
      {
        return items.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return ((IEnumerable) items).GetEnumerator();
      }

      public void Add(IInputMode value)
      {
        items.Add(value);
        // The mode is installed after it is in the list and before listeners run, so handlers see
        // an installed mode; the reported index Count - 1 is where List.Add placed it.
        owner.InstallInputMode(value);
        if (collectionChanged != null)
        {
          collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, items.Count - 1));
        }
        if (propertyChanged != null)
        {
          propertyChanged(this, CountChangedArgs);
        }
      }

      public bool Contains(IInputMode value)
      {
        return items.Contains(value);
      }

      public void CopyTo(IInputMode[] array, int arrayIndex)
      {
        items.CopyTo(array, arrayIndex);
      }

      public void Clear()
      {
        // Removing from the end keeps each reported index valid and avoids shifting the rest; each
        // removal uninstalls its mode and raises its own Remove event rather than one Reset.
        while(Count > 0)
        {
          RemoveAt(Count-1);
        }
      }

      public int IndexOf(IInputMode value)
      {
        return items.IndexOf(value);
      }

      public void Insert(int index, IInputMode value)
      {
        // List.Insert throws for an index outside 0..Count before anything is installed or
        // announced.
        items.Insert(index, value);
        owner.InstallInputMode(value);
        if (collectionChanged != null)
        {
          collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, index));
        }
        if (propertyChanged != null)
        {
          propertyChanged(this, CountChangedArgs);
        }
      }

      public bool Remove(IInputMode value)
      {
        // The position is needed for the Remove event, so IndexOf is used instead of List.Remove;
        // a mode not in the list changes nothing and returns false.
        var i = items.IndexOf(value);
        if (i >= 0)
        {
          items.RemoveAt(i);
          // Here the mode is uninstalled after leaving the list, whereas RemoveAt uninstalls it
          // while it is still listed.
          owner.UninstallInputMode(value);
          if (collectionChanged != null)
          {
            collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, value,
                                                                i));
          }
          if (propertyChanged != null)
          {
            propertyChanged(this, CountChangedArgs);
          }
          return true;
        }
        return false;
      }

      public int Count
      {
        get { return items.Count; }
      }


      public void RemoveAt(int index)
      {
        // Reading the item first throws for an out-of-range index before any uninstall happens.
        var item = items[index];
        owner.UninstallInputMode(item);
        items.RemoveAt(index);
        if (collectionChanged != null)
        {
          collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }
        if (propertyChanged != null)
        {
          propertyChanged(this, CountChangedArgs);
        }
      }


      public IInputMode this[int index]
      {
        get { return items[index]; }
        set
        {
          IInputMode old = items[index];
          // Assigning the same instance does nothing, so a mode is never uninstalled and
          // reinstalled in place.
          if (!ReferenceEquals(old, value))
          {
            items[index] = value;
            // The old mode is uninstalled before the new one is installed; Count is unchanged, so
            // only a Replace event is raised and no PropertyChanged.
            owner.UninstallInputMode(old);
            owner.InstallInputMode(value);

            if (collectionChanged != null)
            {
              collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index));
            }
          }
        }
      }

      public bool IsReadOnly
      {
        // A List reports false here, so this collection is always writable.
        get { return ((IList) items).IsReadOnly; }
      }

      public event NotifyCollectionChangedEventHandler CollectionChanged
      {
        add
        {
          // Lock-free subscription: the combined delegate is stored only if the field still holds
          // the value it was built from; if another thread changed it meanwhile, CompareExchange
          // returns the newer value and the loop retries with it.
          NotifyCollectionChangedEventHandler comparand = collectionChanged;
          NotifyCollectionChangedEventHandler previous;
          do
          {
            previous = comparand;
            NotifyCollectionChangedEventHandler combined = (NotifyCollectionChangedEventHandler) Delegate.Combine(previous, value);
            comparand = Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref collectionChanged, combined, previous);
          } while (comparand != previous);
        }
        remove
        {
          // Same compare-and-swap retry as in add; removing a handler that was never added leaves
          // the field unchanged.
          NotifyCollectionChangedEventHandler comparand = collectionChanged;
          NotifyCollectionChangedEventHandler previous;
          do
          {
            previous = comparand;
            NotifyCollectionChangedEventHandler remaining = (NotifyCollectionChangedEventHandler) Delegate.Remove(previous, value);
            comparand = Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref collectionChanged, remaining, previous);
          } while (comparand != previous);
        }
      }

      public event PropertyChangedEventHandler PropertyChanged
      {
        add
        {
          // Mirrors the CollectionChanged accessors for the PropertyChanged delegate.
          PropertyChangedEventHandler comparand = propertyChanged;
          PropertyChangedEventHandler previous;
          do
          {
            previous = comparand;
            PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Combine(previous, value);
            comparand = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, combined, previous);
          } while (comparand != previous);
        }
        remove
        {
          PropertyChangedEventHandler comparand = propertyChanged;
          PropertyChangedEventHandler previous;
          do
          {
            previous = comparand;
            PropertyChangedEventHandler remaining = (PropertyChangedEventHandler) Delegate.Remove(previous, value);
            comparand = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, remaining, previous);
          } while (comparand != previous);
        }
      }
    }

    /// <summary>
    /// Context that resolves services from its own <see cref="LookupChain"/> and provides the canvas control.
    /// </summary>
    private class CanvasInputContext : ICanvasContext
    {
      private readonly CanvasControl canvas;
      private readonly LookupChain libraryService;


      public CanvasInputContext(CanvasControl canvas)
      {
        this.canvas = canvas;
        // Each context owns a new, empty chain; links added to it are consulted before the
        // built-in answers in Lookup.
        libraryService = new LookupChain();
      }

      public double Zoom
      {
        get
        {
          return this.canvas.Zoom;
        }
      }

      public double HitTestRadius
      {
        get
        {
          // Converts the canvas's hit-test radius from view units into world units using the live
          // zoom; for example a radius of 3 at zoom 2 gives 1.5.
          return this.canvas.HitTestRadius / this.canvas.Zoom;
        }
      }

      public object Lookup(Type type)
      {
        // The own chain goes first, so its links can override the canvas answer and even the
        // LookupChain answer below.
        object lookup = this.libraryService.Lookup(this, type);
        if (lookup != null)
        {
          return lookup;
        }
        else if (type == typeof(CanvasControl))
        {
          return this.canvas;
        }
        else if (type == typeof(LookupChain))
        {
          return this.libraryService;
        }
        return null;
      }
    }

    /// <summary>
    /// Paint context that reflects the current zoom, viewport and transforms of the canvas.
    /// </summary>
    private class CanvasRenderContext : IPaintContext
    {
      private RectD clip;
      private readonly CanvasControl canvas;
      /// <summary>
      /// Zoom stays 1 and clip keeps its default until UpdateFromCanvas copies the canvas's current
      /// values.
      /// </summary>
      private double zoom = 1;
      private readonly Transform worldTransform = Transform.Identity;
      private readonly MatrixTransform viewTransform = new MatrixTransform();

      public CanvasRenderContext(CanvasControl canvas)
      {

        this.canvas = canvas;
        // The view transform is the inverse of the canvas visual's transform; Value returns a
        // Matrix copy, so Invert leaves the visual's transform untouched.
        Matrix inv = canvas.canvasVisual.Transform.Value;
        inv.Invert();
        this.viewTransform.Matrix = inv;
      }


      /// <summary>
      /// Zoom, Clip and ViewTransform keep the values from the last call, so this must run again
      /// after the canvas scrolls or zooms.
      /// </summary>
      internal void UpdateFromCanvas()
      {
        zoom = canvas.Zoom;
        clip = canvas.Viewport;
        Matrix inv = canvas.canvasVisual.Transform.Value;
        inv.Invert();
        this.viewTransform.Matrix = inv;
      }

      public RectD Clip
      {
        get { return clip; }
        set { this.clip = value; }
      }

      public CanvasControl Canvas
      {
        get
        {
          return canvas;
        }
      }

      public Transform WorldTransform
      {
        get
        {
          return worldTransform;
        }
      }
      /// <summary>
      /// Unlike ViewTransform, this returns the canvas visual's live transform, not a snapshot.
      /// </summary>
      public Transform Transform
      {
        get
        {
          return canvas.canvasVisual.Transform;
        }
      }

      public PointD WorldToView(PointD worldPoint)
      {
        return canvas.WorldToView(worldPoint);
      }

      public Transform ViewTransform
      {
        get
        {
          return viewTransform;
        }
      }

      public double Zoom
      {
        get
        {
          return zoom;
        }
      }

      public double HitTestRadius
      {
        get
        {
          // Uses the cached zoom so the radius agrees with Zoom; for example radius 4 at zoom 0.5
          // gives 8 world units.
          return canvas.HitTestRadius / zoom;
        }
      }

      public object Lookup(Type type)
      {
        // Only the canvas itself can be looked up from a paint context; every other type yields
        // null.
        if (type == typeof(CanvasControl))
        {
          return canvas;
        }
        return null;
      }
    }

    /// <summary>
    /// Provides a specialized layer that holds a single <see cref="Visual"/>.
    /// </summary>
    internal sealed class CanvasVisual : CanvasLayer
    {
      private Visual child;
      /// <summary>
      /// Gets or sets the visual contained in this visual.
      /// </summary>
      public Visual Child
      {
        get { return child; }
        set
        {
          // The previous child leaves the layer first, so the layer holds at most this one visual;
          // setting the same instance removes and re-adds it.
          if (child != null)
            Remove(child);
          child = value;
          if (child != null)
            Add(child);
        }
      }
      internal void MeasureChild()
      {
        // Only UIElements take part in layout; other visuals are skipped.
        if (child is UIElement)
        {
          UIElement uie = (UIElement)child;
          Rect arrangeRect = (Rect)uie.GetValue(CanvasControlArrangeRectProperty);
          // The size comes from the rect attached via CanvasControlArrangeRectProperty; it is
          // skipped when neither side is positive, such as a 0 by 0 rect, while a 100 by 0 rect is
          // still measured.
          if (arrangeRect.Width > 0 || arrangeRect.Height > 0)
          {
            uie.Measure(new Size(arrangeRect.Width, arrangeRect.Height));
          }
        }
      }
      /// <summary>
      /// Call after MeasureChild, since WPF arranges an element after measuring it; here the full
      /// rect, including its position, is used.
      /// </summary>
      internal void ArrangeChild()
      {
        if (child is UIElement)
        {
          UIElement uie = (UIElement)child;
          Rect arrangeRect = (Rect)uie.GetValue(CanvasControlArrangeRectProperty);
          if (arrangeRect.Width > 0 || arrangeRect.Height > 0)
          {
            uie.Arrange(arrangeRect);
          }
        }
      }
    }

    /// <summary>
    /// Hides the scroll bars and disables mouse wheel zooming while animations are running
    /// and restores the previous settings when the last one has finished.
    /// </summary>
    private sealed class ScrollSuspension
    {
      private const ScrollBarVisibility HiddenPolicy = ScrollBarVisibility.Hidden;
      private ScrollBarVisibility savedHorizontalPolicy;
      private ScrollBarVisibility savedVerticalPolicy;
      private bool savedAutoMouseWheelZoom;
      /// <summary>
      /// Number of animations running under suspension; settings are saved when it rises from 0 and
      /// restored when it returns to 0.
      /// </summary>
      private int suspendCount;
      private AnimationController animator;
      private AnimationTask currentAnimation;
      
      /// <summary>
      /// Runs the given animation while the scroll bars are suspended.
      /// </summary>
      public void Suspend(CanvasControl canvas, AnimationTask animation)
      {
        // Locking this instance keeps the counter and saved settings consistent when Suspend and
        // Resume run on different threads.
        lock (this)
        {
          // deactivate scroll bars ...
          if (suspendCount == 0)
          {
            // Settings are captured only on the first suspension, so nested calls do not save the
            // already hidden state.
            animator = new AnimationController(canvas);
            this.savedHorizontalPolicy = canvas.HorizontalScrollBarPolicy;
            savedVerticalPolicy = canvas.VerticalScrollBarPolicy;
            this.savedAutoMouseWheelZoom = canvas.AutoMouseWheelZoom;
            canvas.HorizontalScrollBarPolicy = HiddenPolicy;
            canvas.AutoMouseWheelZoom = false;
            canvas.VerticalScrollBarPolicy = HiddenPolicy;
          }
          suspendCount = suspendCount + 1;
          // Each animation's completion callback calls Resume once, balancing the increment; two
          // overlapping animations take the count to 2, the first finishing leaves 1, and nothing
          // is restored until the second finishes.
          animator.Animate(new EasedAnimation(animation), delegate
                                                      {
                                                        Resume(canvas);
                                                      });
          // The previously started animation, if any, is stopped after the new one is handed to
          // the controller, and the new one becomes current.
          if (currentAnimation != null)
          {
            currentAnimation.Stop();
          }
          currentAnimation = animation;
        }
      }

      private void Resume(CanvasControl canvas)
      {
        lock (this)
        {
          suspendCount = suspendCount - 1;

          if (suspendCount == 0)
          {
            //
            // restore
            //
            if (HiddenPolicy != this.savedHorizontalPolicy)
            {
              canvas.HorizontalScrollBarPolicy = this.savedHorizontalPolicy;
            }
            if (HiddenPolicy != savedVerticalPolicy)
            {
              canvas.VerticalScrollBarPolicy = savedVerticalPolicy;
            }
            if (this.savedAutoMouseWheelZoom)
            {
              canvas.AutoMouseWheelZoom = this.savedAutoMouseWheelZoom;
            }
            // Dropping the controller lets the next first suspension create a new one.
            this.animator = null;
          }
        }
      }
    }
  }
}
