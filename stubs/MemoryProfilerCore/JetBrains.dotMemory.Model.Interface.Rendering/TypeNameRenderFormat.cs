// Stand-in for the memory profiler's format of a rendered type name: how each part is written.
using System.Linq;

namespace JetBrains.dotMemory.Model.Interface.Rendering
{
  public sealed class TypeNameRenderFormat
  {
    /// <summary>A format that writes nothing.</summary>
    public static readonly TypeNameRenderFormat NotRender = new TypeNameRenderFormat();

    public TypeNameRenderFormat(params Item[] items)
    {
      Items = items;
    }

    public Item[] Items { get; }

    /// <summary>The generic arguments of the type itself are written by their number.</summary>
    internal bool GenericsByNumber => Items.Any(item => item.Target == FormatTarget.Namespace && item.GenericsStyle == TextStyleType.Number);

    public sealed class Item
    {
      public Item(FormatTarget target, TextStyleType style, TextStyleType genericsStyle)
      {
        Target = target;
        Style = style;
        GenericsStyle = genericsStyle;
      }

      public FormatTarget Target { get; }

      public TextStyleType Style { get; }

      public TextStyleType GenericsStyle { get; }
    }
  }
}
