// Stand-in for the platform's base of a WPF view of a view model: the IDE's view registry creates the view for a view
// model of its type, and the view renders its content for the view model it is given, for the lifetime it shows it; a
// view may instead be made with a renderer, a function of the view model and of shell components.
using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.UI.SrcView.Automation
{
  public abstract class ViewControl<TViewModel> : ContentControl, IView<TViewModel> where TViewModel : class, IAutomation
  {
    private readonly Renderer myRenderer;
    private LifetimeDefinition myRendering;

    protected ViewControl()
    {
      DataContextChanged += (sender, args) => Render(args.NewValue as TViewModel);
    }

    /// <summary>A view whose content the renderer makes.</summary>
    protected ViewControl(Renderer renderer) : this()
    {
      myRenderer = renderer;
    }

    /// <summary>Renders the content for the view model; the lifetime ends when another view model is shown.</summary>
    protected virtual UIElement OnRenderView(Lifetime lifetime, TViewModel viewModel) => myRenderer?.Render(lifetime, viewModel);

    private void Render(TViewModel viewModel)
    {
      myRendering?.Terminate();
      myRendering = null;
      Content = null;
      if (viewModel == null) return;
      myRendering = new LifetimeDefinition();
      Content = OnRenderView(myRendering.Lifetime, viewModel);
    }

    /// <summary>The maker of a view's content from the view model and shell components.</summary>
    public sealed class Renderer
    {
      private readonly Func<Lifetime, TViewModel, UIElement> myRender;

      private Renderer(Func<Lifetime, TViewModel, UIElement> render)
      {
        myRender = render;
      }

      public UIElement Render(Lifetime lifetime, TViewModel viewModel) => myRender(lifetime, viewModel);

      private static T Component<T>() where T : class => Shell.Instance.GetComponent<T>();

      public static Renderer From(Func<Lifetime, TViewModel, UIElement> render) => new Renderer(render);

      public static Renderer From<T1>(Func<Lifetime, TViewModel, T1, UIElement> render) where T1 : class =>
        new Renderer((lifetime, viewModel) => render(lifetime, viewModel, Component<T1>()));

      public static Renderer From<T1, T2, T3, T4>(Func<Lifetime, TViewModel, T1, T2, T3, T4, UIElement> render)
        where T1 : class where T2 : class where T3 : class where T4 : class =>
        new Renderer((lifetime, viewModel) => render(lifetime, viewModel, Component<T1>(), Component<T2>(), Component<T3>(), Component<T4>()));

      public static Renderer From<T1, T2, T3, T4, T5>(Func<Lifetime, TViewModel, T1, T2, T3, T4, T5, UIElement> render)
        where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class =>
        new Renderer((lifetime, viewModel) => render(lifetime, viewModel, Component<T1>(), Component<T2>(), Component<T3>(),
          Component<T4>(), Component<T5>()));
    }

    /// <summary>The making of a view's content.</summary>
    public static class View
    {
      /// <summary>Makes the content under the reentrancy guard, for a lifetime of its own within the given one.</summary>
      public static UIElement RenderGuarded(Lifetime lifetime, object owner, IThreading threading, Func<Lifetime, UIElement> render)
      {
        UIElement content = null;
        var nested = Lifetime.Define(lifetime);
        if (threading.ReentrancyGuard.IsExecuting)
          content = render(nested.Lifetime);
        else
          threading.ReentrancyGuard.Execute("RenderGuarded", () => content = render(nested.Lifetime));
        return content;
      }

      public static UIElement RenderGuarded(Lifetime lifetime, IThreading threading, Func<Lifetime, UIElement> render) =>
        RenderGuarded(lifetime, null, threading, render);
    }
  }
}
