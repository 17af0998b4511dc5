// Stand-in for the platform's host of a WPF element in a WinForms window.
using System.Windows;
using System.Windows.Forms;

namespace JetBrains.UI.CrossFramework.WPF
{
  /// <summary>A WinForms control that would host the WPF element (the hosting is the host's windows: the control only
  /// holds the element).</summary>
  public class JetElementHost : Control
  {
    public JetElementHost(UIElement element)
    {
      Element = element;
    }

    public UIElement Element { get; }
  }
}
