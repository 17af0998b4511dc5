// Stand-in for the platform's template whose content a function makes, one element for each use.
using System;
using System.Windows;

namespace JetBrains.UI.Extensions
{
  public class DataTemplateDelegate : DataTemplate
  {
    private readonly Func<FrameworkElement> myCreate;

    public DataTemplateDelegate(Func<FrameworkElement> create)
    {
      myCreate = create;
    }

    /// <summary>A new element of the template.</summary>
    public FrameworkElement CreateElement() => myCreate();
  }
}
