/*
 * Port style that adds a read-only brush to what any port style offers.
 */
using System.Windows.Media;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  public interface IBrushPortStyle : IPortStyle
  {
    Brush Brush
    {
      get;
    }
  }
}
