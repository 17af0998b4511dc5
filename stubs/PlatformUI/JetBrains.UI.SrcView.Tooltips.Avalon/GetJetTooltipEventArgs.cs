// Stand-in for the platform's question of the tooltip to show over a WPF element (the IDE's tooltip manager asks it where
// the mouse rests): where the mouse is, and the tooltip an element gives (none when it marks the question handled).
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace JetBrains.UI.SrcView.Tooltips.Avalon
{
  public class GetJetTooltipEventArgs : RoutedEventArgs
  {
    public GetJetTooltipEventArgs() : base(AvalonTooltipManagerComponent.GetJetTooltipEvent)
    {
    }

    /// <summary>The mouse's position in the visual.</summary>
    public Point GetPointInVisual(Visual visual) => Mouse.GetPosition(visual as IInputElement);

    /// <summary>The element whose tooltip is shown, and the tooltip.</summary>
    public UIElement Owner { get; private set; }

    public TooltipInfo Tooltip { get; private set; }

    /// <summary>Lives while the tooltip asked for may show.</summary>
    public JetBrains.Lifetimes.Lifetime Lifetime { get; set; } = JetBrains.Lifetimes.Lifetime.Eternal;

    /// <summary>The application whose tooltip manager asks.</summary>
    public JetBrains.Application.UI.Components.IUIApplication UIApplication { get; set; }

    /// <summary>The tooltip that the element will have once the task ends with it.</summary>
    public System.Threading.Tasks.Task<TooltipInfo> TooltipFuture { get; private set; }

    public void SetTooltipFuture(UIElement owner, System.Threading.Tasks.Task<TooltipInfo> tooltip)
    {
      Owner = owner;
      TooltipFuture = tooltip;
      Handled = true;
    }

    public void SetTooltip(UIElement owner, TooltipInfo tooltip)
    {
      Owner = owner;
      Tooltip = tooltip;
      Handled = true;
    }
  }
}
