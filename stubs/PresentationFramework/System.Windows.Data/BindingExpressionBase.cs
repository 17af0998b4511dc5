// Stand-in for WPF's binding of a property of an element (Mono has no WPF), for the tests' output only: the element, its
// property and the binding it follows (no binding engine runs here).
namespace System.Windows.Data
{
  public class BindingExpressionBase
  {
    internal BindingExpressionBase(FrameworkElement target, DependencyProperty targetProperty, BindingBase binding)
    {
      Target = target;
      TargetProperty = targetProperty;
      ParentBindingBase = binding;
    }

    public FrameworkElement Target { get; }

    public DependencyProperty TargetProperty { get; }

    public BindingBase ParentBindingBase { get; }
  }
}
