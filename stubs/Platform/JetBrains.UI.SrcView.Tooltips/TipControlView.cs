// Stand-in for the platform's tooltip control (a host's window, not rebuilt): a control that shows a windowless
// control's content, owned by a window.
using System.Windows.Forms;
using JetBrains.Application.UI.Controls;

namespace JetBrains.UI.SrcView.Tooltips
{
  public class TipControlView : Control
  {
    public TipControlView(IWindowlessControl content, object theming, IWin32Window owner)
    {
      Content = content;
      Owner = owner;
    }

    public IWindowlessControl Content { get; }
    public IWin32Window Owner { get; }
  }
}
