// Stand-in for WPF's operations on bindings (PresentationFramework; test-only WPF under Mono): the binding set on an
// element's property, kept with the element (no binding engine runs here, so no value flows).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace System.Windows.Data
{
  public static class BindingOperations
  {
    private static readonly ConditionalWeakTable<DependencyObject, Dictionary<DependencyProperty, BindingExpressionBase>> ourBindings =
      new ConditionalWeakTable<DependencyObject, Dictionary<DependencyProperty, BindingExpressionBase>>();

    public static BindingExpressionBase SetBinding(DependencyObject target, DependencyProperty dp, BindingBase binding)
    {
      if (target == null)
        throw new ArgumentNullException(nameof(target));
      if (dp == null)
        throw new ArgumentNullException(nameof(dp));
      if (binding == null)
        throw new ArgumentNullException(nameof(binding));
      var expression = new BindingExpressionBase(target as FrameworkElement, dp, binding);
      ourBindings.GetOrCreateValue(target)[dp] = expression;
      return expression;
    }

    public static BindingBase GetBindingBase(DependencyObject target, DependencyProperty dp) =>
      ourBindings.TryGetValue(target ?? throw new ArgumentNullException(nameof(target)), out var bindings) &&
      bindings.TryGetValue(dp, out var expression) ? expression.ParentBindingBase : null;
  }
}
