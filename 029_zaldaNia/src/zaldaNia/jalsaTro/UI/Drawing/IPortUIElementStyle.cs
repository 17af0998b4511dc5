/*
 * Port style that combines the UI element style for ports and adds a read-only WPF render size.
 */
using System.Windows;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  public interface IPortUIElementStyle : IUIElementStyle<zaldaNia.jalsaTro.UI.Model.IPort>, IPortStyle
  {
    Size RenderSize
    {
      get;
    }
  }
}
