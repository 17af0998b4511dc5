using zaldaNia.Canvas.Model;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// The tags of the model items as a map: an item's value is its <see cref="ITaggable.Tag"/>.
  /// </summary>
  public class TagMapper<TItem, TValue> : IRemovableMap<TItem, TValue> where TItem : class, ITaggable
  {
    public TValue this[TItem key]
    {
      get { return key.Tag is TValue ? (TValue) key.Tag : default(TValue); }
      set { key.Tag = value; }
    }

    public void RemoveValue(TItem key)
    {
      key.Tag = null;
    }
  }
}
