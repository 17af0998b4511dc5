// Stand-in for the platform's guarded rendering of a WPF view: a failure to render shows its message in place of the
// view, and is logged.
using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Wpf
{
  public static class View
  {
    public static UIElement RenderGuarded(Lifetime lifetime, object viewModel, IThreading threading, Func<Lifetime, UIElement> render)
    {
      try
      {
        return render(lifetime);
      }
      catch (Exception exception) when (!(exception is OperationCanceledException))
      {
        JetBrains.Util.Logging.Logger.LogException(exception);
        return new TextBlock {Text = exception.Message};
      }
    }

    /// <summary>As above, for a view that is made in the background: a failure to make it is logged and handed on.</summary>
    public static async System.Threading.Tasks.Task<UIElement> RenderGuardedAsync(Lifetime lifetime, object viewModel, IThreading threading,
      Func<Lifetime, System.Threading.Tasks.Task<UIElement>> render)
    {
      try
      {
        return await render(lifetime);
      }
      catch (Exception exception) when (!(exception is OperationCanceledException))
      {
        JetBrains.Util.Logging.Logger.LogException(exception);
        throw;
      }
    }
  }
}
