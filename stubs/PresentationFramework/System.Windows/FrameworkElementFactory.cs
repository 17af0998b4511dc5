// Stand-in for WPF's factory of a template's elements (PresentationFramework; test-only WPF under Mono): the type and
// name of the element it makes, its children, and the values, bindings and resource references set on it; 029's canvas
// describes its template with it (no template is applied here, so none is made).
using System.Collections.Generic;

namespace System.Windows
{
  public class FrameworkElementFactory
  {
    private readonly List<FrameworkElementFactory> myChildren = new List<FrameworkElementFactory>();
    private readonly Dictionary<DependencyProperty, object> myValues = new Dictionary<DependencyProperty, object>();

    public FrameworkElementFactory(Type type) : this(type, null)
    {
    }

    public FrameworkElementFactory(Type type, string name)
    {
      Type = type;
      Name = name;
    }

    public Type Type { get; set; }

    public string Name { get; set; }

    public void AppendChild(FrameworkElementFactory child) => myChildren.Add(child);

    public void SetValue(DependencyProperty dp, object value) => myValues[dp] = value;

    public void SetBinding(DependencyProperty dp, Data.BindingBase binding) => myValues[dp] = binding;

    public void SetResourceReference(DependencyProperty dp, object name) => myValues[dp] = name;
  }
}
