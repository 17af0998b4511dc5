// Stand-in for the platform's binding of a view to the view model it shows (its automation object): the action runs
// for each view model of the type that the view is given, with a lifetime that ends when it is given another.
using System;
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Automation
{
  public static class AutomationObjectViewEx
  {
    public static void WithAutomationObject<TViewModel, TView>(this TView view, Action<Lifetime, TViewModel, TView> action)
      where TView : FrameworkElement where TViewModel : class
    {
      LifetimeDefinition current = null;
      void Update()
      {
        current?.Terminate();
        current = null;
        if (view.DataContext is TViewModel viewModel)
        {
          current = new LifetimeDefinition();
          action(current.Lifetime, viewModel, view);
        }
      }
      view.DataContextChanged += (sender, args) => Update();
      Update();
    }
  }
}
