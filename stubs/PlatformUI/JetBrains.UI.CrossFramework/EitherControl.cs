// Stand-in for the platform's WinForms control that holds either a WinForms control or a WPF element (the hosting is
// the host's windows: the control only holds the element, or has the WinForms control as its child).
using System.Windows;
using JetBrains.UI.CrossFramework.WPF;

namespace JetBrains.UI.CrossFramework
{
  public class EitherControl : JetElementHost
  {
    public EitherControl(UIElement element) : base(element)
    {
    }

    /// <summary>A control that holds a WinForms control.</summary>
    /// <summary>The WPF element that the control hosts.</summary>
    public static explicit operator UIElement(EitherControl control) => control.Element;

    public EitherControl(System.Windows.Forms.Control control) : base(null)
    {
      Controls.Add(control);
    }
  }
}
