// Stand-in for the platform's WinForms panel of the application's windows, whose painting and layout errors are logged
// rather than thrown: a panel.
using System.Windows.Forms;
using JetBrains.Application.UI.Components;

namespace JetBrains.Application.UI.Controls
{
  public class SafePanel : Panel
  {
    public SafePanel(IUIApplication uiapp)
    {
    }
  }
}
