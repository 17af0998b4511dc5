// Stand-in for WPF's collection of a panel's elements (Mono has no WPF), for the tests' output only: the elements in
// order; a framework element knows the collection it was added to.
using System.Collections.ObjectModel;

namespace System.Windows.Controls
{
  public class UIElementCollection : Collection<UIElement>
  {
    public new int Add(UIElement element)
    {
      base.Add(element);
      if (element is FrameworkElement frameworkElement)
        frameworkElement.OwnerCollection = this;
      return Count - 1;
    }
  }
}
