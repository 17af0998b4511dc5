// Stand-in for the platform's indicator on the IDE's status bar (the host draws it): its content, margin, cursor and
// hot state, and the user's clicks, double-clicks, context menus and requests of its tooltip, which the host fires.
using System;
using System.Windows.Forms;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;

namespace JetBrains.Application.StdApplicationUI.StatusBars
{
  public class JetStatusBarIndicator
  {
    /// <summary>Preferred where a caller passes no icon as a plain null.</summary>
    [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    public JetStatusBarIndicator(Lifetime lifetime, IconId icon = null, int priority = 0)
    {
      Icon = icon;
      Priority = priority;
    }

    /// <summary>An indicator of no icon of its own; the logger is the owner's.</summary>
    public JetStatusBarIndicator(Lifetime lifetime, JetBrains.Util.ILogger logger, int priority) : this(lifetime, (IconId) null, priority)
    {
    }

    public IconId Icon { get; }

    /// <summary>Its order on the status bar.</summary>
    public int Priority { get; }

    public IProperty<IAutomation> Content { get; } = new Property<IAutomation>("JetStatusBarIndicator.Content");

    public IProperty<Padding> Margin { get; } = new Property<Padding>("JetStatusBarIndicator.Margin");

    public IProperty<Cursor> Cursor { get; } = new Property<Cursor>("JetStatusBarIndicator.Cursor");

    public IProperty<bool> IsHot { get; } = new Property<bool>("JetStatusBarIndicator.IsHot");

    public ISimpleSignal Click { get; } = new SimpleSignal("JetStatusBarIndicator.Click");

    public ISimpleSignal DoubleClick { get; } = new SimpleSignal("JetStatusBarIndicator.DoubleClick");

    public Signal<ContextMenuEventArgs> ContextMenu { get; } = new Signal<ContextMenuEventArgs>("JetStatusBarIndicator.ContextMenu");

    public OutSignal<RichTextBlock> TooltipRequested { get; } = new OutSignal<RichTextBlock>();

    /// <summary>The context menu the user asked for: the handler fills it, and it stays shown until it closes.</summary>
    public class ContextMenuEventArgs
    {
      private LifetimeDefinition myShowing;

      /// <summary>The menu shown, when it is.</summary>
      public JetPopupMenu Menu { get; private set; }

      public void ShowMenu(Action<Lifetime, JetPopupMenu> fill)
      {
        Close();
        myShowing = new LifetimeDefinition();
        var menu = new JetPopupMenu();
        fill(myShowing.Lifetime, menu);
        Menu = menu;
      }

      public void Close()
      {
        myShowing?.Terminate();
        myShowing = null;
        Menu = null;
      }
    }
  }
}
