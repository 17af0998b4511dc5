using System;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// The style of a model item: it installs the item's visuals into the canvas, and the defaults of
  /// the graph hand out clones of their styles.
  /// </summary>
  public interface IStyle<TModelItem> : ICloneable, ICanvasObjectInstaller<TModelItem>
  {
  }
}
