/*
 * Layers a per-object scope over a parent YxaD. Type lookups check values registered locally
 * first, then answer with this context itself for ObjectResolveContext or YxaD, then defer to the
 * parent; keyed properties work the same way, local entries shadowing the parent's. Removals
 * affect only local storage, so a value removed here can still come from the parent. l0yK, bS27
 * and G0ya are forwarded straight to the parent, and both local tables are created lazily on first
 * write.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using zaldaNia.Utils;

namespace zxGs
{
  /// <summary>
  /// A resolve context for a specific object.
  /// </summary>
  /// <remarks>
  /// This resolve context creates an intermediate context level to also resolve the given object context relative to the parent resolve context.
  /// </remarks>
  public class ObjectResolveContext : YxaD, VxaX
  {
    private readonly object currentObject;
    private readonly IListEnumerable<object> contextObjects;
    private Dictionary<object, object> properties;
    private pVEc lookupValues;

    [Fxfb]
    public YxaD ParentContext { get; private set; }

    public ObjectResolveContext([Fxfb] YxaD parentContext, [CanBeNull] object currentObject)
    {
      this.ParentContext = parentContext;
      this.currentObject = currentObject;
      // The list is copied, so inserting the current object does not change the parent's list; for
      // example, parent objects [A, B] with current object C give [C, A, B], and a null current
      // object is still inserted at the front.
      List<object> objectList = new List<object>((IEnumerable<object>) parentContext.I0LT);
      objectList.Insert(0, currentObject);
      this.contextObjects = (IListEnumerable<object>) new zxAp<object>((IEnumerable<object>) objectList);
    }

    /// <summary>
    /// This overload adds no new level of objects: it reuses the parent's current object and shares
    /// the parent's list instance rather than copying it.
    /// </summary>
    public ObjectResolveContext([Fxfb] YxaD parentContext)
    {
      this.ParentContext = parentContext;
      this.currentObject = parentContext.GetCurrent<object>();
      this.contextObjects = parentContext.I0LT;
    }

    /// <inheritdoc />
    public virtual object Lookup(Type t)
    {
      if (this.lookupValues != null)
      {
        object value = this.lookupValues.Lookup(t);
        // A null result from the local table falls through, so registering null through h0CR does
        // not hide a type the parent can supply.
        if (value != null)
          return value;
      }
      // Requests for ObjectResolveContext or YxaD return this context rather than the parent,
      // unless a local value was registered for that type.
      if (t == typeof (ObjectResolveContext))
        return (object) this;
      if (t == typeof (YxaD))
        return (object) this;
      return this.ParentContext.Lookup(t);
    }

    /// <inheritdoc />
    public virtual void h0CR<T>([CanBeNull] T value)
    {
      // Registering a value for a type replaces nothing in the parent; it only shadows the parent
      // for lookups made through this context.
      if (this.lookupValues == null)
        this.lookupValues = new pVEc();
      this.lookupValues.kVEw(typeof (T), (object) value);
    }

    /// <inheritdoc />
    public virtual void C0yO<T>()
    {
      if (this.lookupValues == null)
        return;
      // Removal touches only the local table, so a value the parent supplies becomes visible
      // again.
      this.lookupValues.Remove(typeof (T));
    }

    /// <inheritdoc />
    public IListEnumerable<object> I0LT => this.contextObjects;

    /// <inheritdoc />
    public T GetCurrent<T>() => this.currentObject is T obj ? obj : default (T);

    /// <inheritdoc />
    public J3Fe l0yK => this.ParentContext.l0yK;

    /// <inheritdoc />
    public ox6I bS27 => this.ParentContext.bS27;

    /// <inheritdoc />
    [CanBeNull]
    public virtual T C0y8<T>([Fxfb] SxfK<T> key) => this.properties != null && this.properties.TryGetValue((object) key, out object obj) && obj is T t ? t : this.ParentContext.C0y8<T>(key);

    /// <inheritdoc />
    public virtual void B0iQ<T>([Fxfb] SxfK<T> key, [CanBeNull] T value)
    {
      // Reads through C0y8 see this entry first, but a stored value that is null or not of type T
      // falls through to the parent.
      if (this.properties == null)
        this.properties = new Dictionary<object, object>();
      this.properties[(object) key] = (object) value;
    }

    /// <inheritdoc />
    public virtual void Y0iC<T>([Fxfb] SxfK<T> key)
    {
      if (this.properties == null)
        return;
      // Only the local entry is removed; the parent's value for the same key stays reachable
      // through C0y8.
      this.properties.Remove((object) key);
    }

    /// <inheritdoc />
    public virtual T G0ya<T>(YxaD current, XObject node) => this.ParentContext.G0ya<T>(current, node);
  }
}
