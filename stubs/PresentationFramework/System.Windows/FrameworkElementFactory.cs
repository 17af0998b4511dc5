// Stand-in for WPF's factory of a template's elements (PresentationFramework; test-only WPF under Mono): the type and
// name of the element it makes, its children, and the values, bindings and resource references set on it; 029's canvas
// describes its template with it. Applied, it makes its element and children: a value is set through the element's
// property of that name where it has one, else as the element's dependency property; a template binding takes the
// templated control's value, and a resource reference the control's resource of that key, where there are a control and
// such a resource.
using System.Collections.Generic;
using System.Linq;

namespace System.Windows
{
  public class FrameworkElementFactory
  {
    private readonly List<FrameworkElementFactory> myChildren = new List<FrameworkElementFactory>();
    private readonly Dictionary<DependencyProperty, object> myValues = new Dictionary<DependencyProperty, object>();
    private readonly Dictionary<DependencyProperty, object> myResourceReferences = new Dictionary<DependencyProperty, object>();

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

    public void SetResourceReference(DependencyProperty dp, object name) => myResourceReferences[dp] = name;

    /// <summary>Makes the element, with its values and children, each named one kept under its name.</summary>
    internal object Create(FrameworkElement templatedParent, Dictionary<string, object> namedElements)
    {
      object element = CompiledMarkupReader.Create(Type);
      if (Name != null)
        namedElements[Name] = element;
      foreach (var value in myValues)
      {
        if (value.Value is Data.BindingBase binding)
        {
          if (element is DependencyObject target)
            Data.BindingOperations.SetBinding(target, value.Key, binding);
        }
        else if (value.Value is TemplateBindingExtension templateBinding)
        {
          if (templatedParent != null)
            Set(element, value.Key, templatedParent.GetValue(templateBinding.Property));
        }
        else
          Set(element, value.Key, value.Value);
      }
      foreach (var reference in myResourceReferences)
      {
        object resource = templatedParent?.Resources[reference.Value];
        if (resource != null)
          Set(element, reference.Key, resource);
      }
      foreach (FrameworkElementFactory childFactory in myChildren)
      {
        object child = childFactory.Create(templatedParent, namedElements);
        if (element is Controls.Grid grid && child is Controls.ColumnDefinition column)
          grid.ColumnDefinitions.Add(column);
        else if (element is Controls.Grid rowGrid && child is Controls.RowDefinition row)
          rowGrid.RowDefinitions.Add(row);
        else if (element is Controls.Panel panel && child is UIElement childElement)
          panel.Children.Add(childElement);
      }
      return element;
    }

    private static void Set(object element, DependencyProperty dp, object value)
    {
      var property = element.GetType().GetProperties().FirstOrDefault(candidate => candidate.Name == dp.Name);
      if (property != null && property.CanWrite && (value == null ? !property.PropertyType.IsValueType : property.PropertyType.IsInstanceOfType(value)))
        property.SetValue(element, value);
      else if (element is DependencyObject dependencyObject)
        dependencyObject.SetValue(dp, value);
    }
  }
}
