/*
 * Decides how an item reaching a GraphML writer context is written: in full through the subclass's
 * WriteItem, through a registered serialization handler, as a reference only, or not at all. The
 * choice depends on the context's Pass value, on the IReferenceHandler and
 * SerializationHandlerRegistry found through the context's lookup, and on context values naming
 * the current serialized item, a wrapped object and the reference being written. Subclasses supply
 * only WriteItem, and IsShared decides which objects may take part in reference sharing.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML.References;
using zaldaNia.jalsaTro.GraphML.Xaml;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Base class for providing custom serialization support for
  /// an instance of <see cref="IGraphMLWriter"/>
  /// </summary>
  public abstract class ItemSerializer : IItemSerializer
  {
    /// <summary>
    /// Default serialization
    /// </summary>
    protected abstract void WriteItem([NotNull] IWriteContext context, [CanBeNull] object item);

    /// <summary>
    /// Main serialization function for xaml and xml content
    /// </summary>
    /// <param name="context"></param>
    /// <param name="item"></param>
    public void Serialize(IWriteContext context, object item)
    {
      var referenceHandler = LookupExtensions.Get<IReferenceHandler>(context);

      // Pass 1 never emits a reference. It writes the item fully, forwards it to a handler, or, on
      // the last branch, writes nothing when the item is shared but not referenceable.
      if (context.GetContextValue<int>(SerializationProperties.Pass) == 1)
      {
        var handlers = LookupExtensions.Get<SerializationHandlerRegistry>(context);
        if (handlers != null && handlers.HandlesItem(item))
        {
          handlers.OnSerializing(context.Writer, new SerializingEventArgs(context, item));
          return;
        }

        object parent = context.GetContextValue<object>(SerializationProperties.CurrentSerializedItem);
        if (parent == null)
        {
          WriteItem(context, item);
          return;
        }

        // An item equal to the current serialized item is written directly. For value types,
        // equality is checked with Equals, because boxed copies are never the same reference.
        if (parent == item)
        {
          WriteItem(context, item);
          return;
        }

        if (parent.GetType().IsValueType && parent.Equals(item))
        {
          WriteItem(context, item);
          return;
        }

        object p = item;
        if (referenceHandler == null)
        {
          WriteItem(context, item);
          return;
        }

        if (p == null || !IsShared(p))
        {
          WriteItem(context, item);
          return;
        }

        var kv = context.GetContextValue<KeyValuePair<object, object>>(SerializationProperties.WrappedObject);
        if (kv.Value != null && kv.Value == p)
        {
          // the item is a wrapper, check the wrapped key for sharing
          p = kv.Key;
        }

        if (referenceHandler.IsReferenceable(context, p))
        {
          WriteItem(context, item);
        }
        return;
      }

      var registry = LookupExtensions.Get<SerializationHandlerRegistry>(context);
      if (registry != null && registry.HandlesItem(item))
      {
        GraphMLWriterExtensions.Serialize<object>(context, item);
        return;
      }

      if (referenceHandler == null || item == null)
      {
        WriteItem(context, item);
        return;
      }

      IReference resource = referenceHandler.GetReference(context, item);
      if (resource == null)
      {
        // not referenced, write fully
        WriteItem(context, item);
        return;
      }

      if (context.GetContextValue<object>(SerializationProperties.WritingReference) != item)
      {
        // item is referenced, write a reference only
        GraphMLWriterExtensions.Serialize<IReference>(context, resource);
        return;
      }

      // This is reached only when the item is the one whose reference is currently being written,
      // so its full content is emitted here instead of a reference to itself.
      WriteItem(context, item);
    }

    /// <summary>
    /// Examples: an int or a string returns false, a type marked Never returns false, a struct
    /// marked Always returns true, and an unmarked class returns true.
    /// </summary>
    private static bool IsShared([NotNull] object item)
    {
      var type = item.GetType();

      if (type.IsPrimitive)
      {
        return false;
      }

      if(item is String)
      {
        return false;
      }

      var xa = GraphMLAttribute.GetAttribute(type);
      if (xa != null)
      {
        if (xa.Shareable == GraphMLSharingMode.Never)
        {
          return false;
        }
        if (xa.Shareable == GraphMLSharingMode.Always)
        {
          return true;
        }
      }
      return !type.IsValueType; // necessarily copyable objects (e.g. structs) cannot be shared
    }
  }
}
