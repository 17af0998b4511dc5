// Stand-in for the platform's WinForms user control of the IDE's UI application.
using System.Windows.Forms;
using JetBrains.Application.UI.Components;

namespace JetBrains.Application.UI.Controls
{
  public class SafeUserControl : UserControl
  {
    public SafeUserControl(IUIApplication environment)
    {
      Environment = environment;
    }

    /// <summary>The IDE's UI application the control was made for.</summary>
    public IUIApplication Environment { get; }
  }
}
