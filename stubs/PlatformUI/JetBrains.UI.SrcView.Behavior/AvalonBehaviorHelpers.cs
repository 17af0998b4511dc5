// Stand-in for the platform's behaviours of WPF elements switched on and off by an attached property: while the
// property is true on an element of the type, the behaviour runs on it for a lifetime that ends when it turns false.
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.UI.SrcView.Behavior
{
  public static class AvalonBehaviorHelpers
  {
    private static readonly ConditionalWeakTable<DependencyObject, LifetimeDefinition> ourOn = new ConditionalWeakTable<DependencyObject, LifetimeDefinition>();

    public static DependencyProperty RegisterOnOffBehavior<TBehavior, TElement>(string name, Action<Lifetime, TElement> behave)
      where TElement : DependencyObject =>
      DependencyProperty.RegisterAttached(name, typeof(bool), typeof(TBehavior), new PropertyMetadata(false, (element, args) =>
      {
        if (ourOn.TryGetValue(element, out var definition))
        {
          ourOn.Remove(element);
          definition.Terminate();
        }
        if (true.Equals(args.NewValue) && element is TElement typed)
        {
          definition = new LifetimeDefinition();
          ourOn.Add(element, definition);
          behave(definition.Lifetime, typed);
        }
      }));
  }
}
