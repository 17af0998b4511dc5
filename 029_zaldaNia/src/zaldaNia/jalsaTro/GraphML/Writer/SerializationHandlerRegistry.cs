using System;
using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Serialization handlers for items of given types that a write context holds in its lookup:
  /// an <see cref="ItemSerializer"/> hands such items to them instead of writing them itself.
  /// </summary>
  public class SerializationHandlerRegistry
  {
    private readonly List<KeyValuePair<Type, EventHandler<SerializingEventArgs>>> handlers =
      new List<KeyValuePair<Type, EventHandler<SerializingEventArgs>>>();

    /// <summary>Registers <paramref name="handler"/> for the items that are instances of <paramref name="itemType"/>.</summary>
    public void Add([NotNull] Type itemType, [NotNull] EventHandler<SerializingEventArgs> handler)
    {
      handlers.Add(new KeyValuePair<Type, EventHandler<SerializingEventArgs>>(itemType, handler));
    }

    /// <summary>Whether a handler is registered for the type of <paramref name="item"/>.</summary>
    public bool HandlesItem([CanBeNull] object item)
    {
      return item != null && handlers.Exists(entry => entry.Key.IsInstanceOfType(item));
    }

    /// <summary>Runs the handlers for the item of <paramref name="args"/> until one of them handles it.</summary>
    public void OnSerializing(object sender, [NotNull] SerializingEventArgs args)
    {
      foreach (var entry in handlers)
      {
        if (entry.Key.IsInstanceOfType(args.Item))
        {
          entry.Value(sender, args);
          if (args.Handled)
          {
            return;
          }
        }
      }
    }
  }
}
