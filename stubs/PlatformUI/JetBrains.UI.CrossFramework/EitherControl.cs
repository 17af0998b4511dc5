// Stand-in for the platform's WinForms control that holds either a WinForms control or a WPF element (the hosting is
// the host's windows: the control only holds the element).
using System.Windows;
using JetBrains.UI.CrossFramework.WPF;

namespace JetBrains.UI.CrossFramework
{
  public class EitherControl : JetElementHost
  {
    public EitherControl(UIElement element) : base(element)
    {
    }
  }
}
