// Stand-in for the platform's WinForms control that holds a WPF element (the hosting is the host's windows: the control
// only holds the element); its WinForms control is itself.
using System.Windows;
using JetBrains.UI.CrossFramework.WPF;

namespace JetBrains.Application.UI.CrossFramework
{
  public class EitherControl : JetElementHost
  {
    public EitherControl(UIElement element) : base(element)
    {
    }

    public System.Windows.Forms.Control Control => this;
  }
}
