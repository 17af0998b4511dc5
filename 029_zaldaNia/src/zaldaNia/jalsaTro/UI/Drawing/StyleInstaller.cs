using System;
using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// This installer looks up the style of the given model item and lets that style install the
  /// canvas objects for the item.
  /// </summary>
  /// <remarks>
  /// If a <see cref="Comparer"/> is set, a single freshly installed canvas object is moved within its
  /// canvas object group so that the group stays ordered according to the comparer.</remarks>
  public class StyleInstaller<TItem, TVisualStyle> : ICanvasObjectInstaller<TItem> where TItem : class, IModelItem
    where TVisualStyle : class, IStyle<TItem>
  {
    /// <summary>
    /// By default the style's objects go into the root group, not into the group chosen by the
    /// owning model's context.
    /// </summary>
    private ICanvasObjectGroupProvider<IModelItem> groupProvider = CanvasObjectGroupProviders.ForRoot<IModelItem>();
    private System.Collections.Generic.IComparer<TItem> comparer;

    /// <summary>
    /// This property can be used to specify a comparer instance to determine a canvas visual ordering.
    /// </summary>
    /// <para>
    /// By default, new visuals will be appended to the list of currently installed ones. When a comparer
    /// instance is given, then the freshly created canvas objects will be placed based on the result of the comparer.
    /// </para>
    public System.Collections.Generic.IComparer<TItem> Comparer
    {
      get { return comparer; }
      set { comparer = value; }
    }

    /// <summary>
    /// Gets or sets the provider for the canvas object groups used for grouping canvas objects.
    /// </summary>
    public ICanvasObjectGroupProvider<IModelItem> CanvasGroupProvider
    {
      get { return groupProvider; }
      set { groupProvider = value; }
    }

    ///<summary>
    /// Installs a style for the given item.
    ///</summary>
    /// <remarks>
    /// This method is typically not supposed to be called directly by any clients. It is
    /// invoked by the owning model on different levels within the model
    /// hierarchies.
    /// </remarks>
    /// <param name="context">The current installer context.</param>
    /// <param name="item">The item for which a style is to be installed.</param>
    public virtual void Install(ICanvasInstallContext context, TItem item)
    {
      // Items without a style of the requested type get no visuals from this installer; that is
      // not an error.
      var style = item.Lookup(typeof (TVisualStyle)) as TVisualStyle;
      if (style != null)
      {
        var canvas = context.Canvas;
        // The wrapping context records which objects this style registers, so only those are
        // candidates for reordering below.
        var cobContext = new StyleInstallerContext(context);
        cobContext.Initialize(groupProvider, canvas, item);
        style.Install(cobContext, item);
        // Reordering runs only when a comparer is set and the style actually registered something.
        if (comparer != null && cobContext.NewlyInstalled.Count > 0)
        {
          InsertSorted(cobContext.CanvasObjectGroup, item, cobContext.NewlyInstalled);
        }
      }
    }

    private void InsertSorted(ICanvasObjectGroup group, TItem item, System.Collections.Generic.IList<ICanvasObject> newlyInstalled)
    {
      // Only a single new object is repositioned; styles that register several objects keep the
      // order they were inserted in.
      if (comparer == null || newlyInstalled.Count != 1)
      {
        return;
      }
      var canvasObject = newlyInstalled[0];
      // Skipped when the object landed in another group or belongs to another item, since the
      // comparer would be comparing unrelated neighbours.
      if (canvasObject.Group != group || canvasObject.UserObject != item)
      {
        return;
      }

      var previous = canvasObject.Previous;
      // Case one: the predecessor sorts after the item, so the object has to move towards the
      // front of the group.
      if (previous != null && previous.UserObject is TItem
          && comparer.Compare((TItem) previous.UserObject, item) > 0
          && group.First.UserObject is TItem)
      {
        // If even the first object sorts after the item, the item becomes the very first one.
        if (comparer.Compare((TItem) group.First.UserObject, item) > 0)
        {
          canvasObject.SendToBack();
          return;
        }
        // Otherwise the object is placed before the first member that sorts strictly after it,
        // scanning forward. Equal keys keep the object after existing equals.
        for (var current = group.First.Next; current != null; current = current.Next)
        {
          if (current.UserObject is TItem && current.UserObject != item
              && comparer.Compare((TItem) current.UserObject, item) > 0)
          {
            canvasObject.Before(current);
            return;
          }
        }
        return;
      }

      // Case two: the object moves back only when its successor sorts strictly before it; equal or
      // larger successors leave it in place.
      var next = canvasObject.Next;
      if (next == null || !(next.UserObject is TItem)
          || comparer.Compare((TItem) next.UserObject, item) >= 0
          || !(group.Last.UserObject is TItem))
      {
        return;
      }
      // If even the last object sorts before the item, the object goes to the front of the paint
      // order, which is the end of the group.
      if (comparer.Compare((TItem) group.Last.UserObject, item) < 0)
      {
        canvasObject.BringToFront();
        return;
      }
      // Otherwise it goes right after the last member, scanning backward, that sorts strictly
      // before it. Members whose user object is not a TItem are skipped.
      for (var current = group.Last.Previous; current != null; current = current.Previous)
      {
        if (current.UserObject is TItem && current.UserObject != item
            && comparer.Compare((TItem) current.UserObject, item) < 0)
        {
          canvasObject.After(current);
          return;
        }
      }
    }

    /// <summary>
    /// Forwards everything to the parent context, but may swap in a group from the installer's own
    /// provider and records each registered object.
    /// </summary>
    private sealed class StyleInstallerContext : ICanvasInstallContext
    {
      private readonly ICanvasInstallContext parent;
      private readonly List<ICanvasObject> newlyInstalled = new List<ICanvasObject>();
      private ICanvasObjectGroup group;
      private ICanvasObjectGroupProvider<IModelItem> groupProvider;
      private IModelItem item;
      private CanvasControl canvas;

      public StyleInstallerContext(ICanvasInstallContext parent)
      {
        this.parent = parent;
      }

      public object Lookup(Type type)
      {
        return parent.Lookup(type);
      }

      public CanvasControl Canvas
      {
        get { return parent.Canvas; }
      }

      public ICanvasObjectGroup CanvasObjectGroup
      {
        get
        {
          // The resolved group is cached until the next Initialize call.
          if (group != null)
          {
            return group;
          }

          if (groupProvider != null)
          {
            // A null answer from the provider falls back to the parent's group and is asked again
            // on the next access, because null is not cached.
            group = groupProvider.GetCanvasObjectGroup(canvas, item);
            if (group != null)
            {
              return group;
            }
          }
          return parent.CanvasObjectGroup;
        }
      }

      public void RegisterCanvasObject(ICanvasObject canvasObject)
      {
        // Registration goes to the parent first, so the owning model sees the object even if
        // tracking it here fails.
        parent.RegisterCanvasObject(canvasObject);
        newlyInstalled.Add(canvasObject);
      }

      public List<ICanvasObject> NewlyInstalled
      {
        get { return newlyInstalled; }
      }

      public void Initialize(ICanvasObjectGroupProvider<IModelItem> provider, CanvasControl canvasControl, IModelItem modelItem)
      {
        canvas = canvasControl;
        item = modelItem;
        groupProvider = provider;
        // Clearing the cache is needed when one context is initialized for a different item.
        group = null;
      }
    }
  }
}
