/*
 * Keeps an error-stripe marker bar vertically aligned with the track of a neighbouring vertical
 * scroll bar, between its arrow buttons. A DockPanel stacks a top spacer, a bottom spacer and the
 * marker bar. UpdateLayout measures the scroll bar's track in the marker bar's coordinates and
 * resizes these spacers. When the track starts higher than the marker bar, it instead grows a
 * spacer placed above the scroll bar. Scroll-bar size changes trigger this work through a grouping
 * event, and visibility changes trigger it directly. Every subscription and child assignment is
 * undone when the lifetime ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.Threading;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.UIInteractive.Text.TextControl.ErrorStripe
{
  public class WpfErrorStripeLayouter
  {
    /// <summary>
    /// Minimum spacing between grouped layout passes.
    /// </summary>
    private static readonly TimeSpan ourLayoutUpdateInterval = TimeSpan.FromSeconds(0.1);

    private readonly FrameworkElement myVerticalScrollBarElement;
    private readonly WpfErrorStripeControl.MarkerBarElement myMarkerBarElement;

    public readonly GroupingEvent LayoutNeedToBeUpdated;
    public readonly Property<EitherColor> BackgroundColor;

    /// <summary>
    /// Placed in the optional container above the scroll bar, so it can push the scroll bar down
    /// when the marker bar sits lower.
    /// </summary>
    private readonly VerticalSpacer myVerticalScrollBarTopSpacer = new VerticalSpacer(Dock.Top);
    private readonly VerticalSpacer myTopSpacer = new VerticalSpacer(Dock.Top);
    private readonly VerticalSpacer myBottomSpacer = new VerticalSpacer(Dock.Bottom);

    /// <summary>
    /// LastChildFill makes the last child added fill the space left between the two docked spacers,
    /// so the marker bar must be added after them.
    /// </summary>
    protected readonly DockPanel MarkerPanel = new DockPanel
                                         {
                                           LastChildFill = true,
                                           HorizontalAlignment = HorizontalAlignment.Stretch,
                                           VerticalAlignment =  VerticalAlignment.Stretch
                                         };

    protected WpfErrorStripeLayouter([NotNull] Lifetime lifetime, [NotNull] IThreading threading,
      [NotNull] WpfErrorStripeControl.MarkerBarElement markerBarElement,
      [NotNull] FrameworkElement verticalScrollBarElement, Decorator verticalScrollBarTopSpaceContainer = null)
    {
      if (lifetime == null) throw new ArgumentNullException("lifetime");
      if (threading == null) throw new ArgumentNullException("threading");
      if (markerBarElement == null) throw new ArgumentNullException("markerBarElement");
      if (verticalScrollBarElement == null) throw new ArgumentNullException("verticalScrollBarElement");

      myMarkerBarElement = markerBarElement;
      myVerticalScrollBarElement = verticalScrollBarElement;

      // The container is optional; without it, only the marker bar side can be shifted.
      if (verticalScrollBarTopSpaceContainer != null)
      {
        verticalScrollBarTopSpaceContainer.Child = myVerticalScrollBarTopSpacer;
        lifetime.AddAction(() => verticalScrollBarTopSpaceContainer.Child = null);
      }

      MarkerPanel.Children.Add(myTopSpacer);
      MarkerPanel.Children.Add(myBottomSpacer);
      MarkerPanel.Children.Add(markerBarElement);

      lifetime.AddAction(() => MarkerPanel.Children.Clear());

      BackgroundColor = new Property<EitherColor>(lifetime, "WpfErrorStripeLayouter.BackgroundColor");
      BackgroundColor.FlowInto(lifetime, markerBarElement.BackgroundColor);
      // Also paints the gap above the scroll bar in the stripe's background colour.
      BackgroundColor.FlowInto(lifetime, myVerticalScrollBarTopSpacer, Border.BackgroundProperty, color => new SolidColorBrush((color.WpfColor)));


      LayoutNeedToBeUpdated = threading.CreateGroupingEvent(lifetime, "WpfErrorStripeLayouter.LayoutNeedToBeUpdated",
        ourLayoutUpdateInterval, UpdateLayout);

      DependencyPropertyChangedEventHandler onIsVisibleChanged = (b, g) => UpdateLayout();
      lifetime.AddBracket(() => MarkerPanel.IsVisibleChanged += onIsVisibleChanged, () => MarkerPanel.IsVisibleChanged -= onIsVisibleChanged);

      // Size changes come in bursts, so they go through the grouping event rather than calling
      // UpdateLayout for each one.
      SizeChangedEventHandler onSizeChanged = (b, g) => LayoutNeedToBeUpdated.FireIncomingDontProlongate();
      lifetime.AddBracket(() => myVerticalScrollBarElement.SizeChanged += onSizeChanged, () => myVerticalScrollBarElement.SizeChanged -= onSizeChanged);
    }

    protected virtual void UpdateLayout()
    {
      Logger.Catch(() =>
                     {
                       if (!MarkerPanel.IsVisible) return;

                       if (myVerticalScrollBarElement.IsVisible)
                       {
                         double topHeight;
                         double bottomHeight;
                         GetScrollBarButtonsHeight(out topHeight, out bottomHeight);

                         // Gives the track area in the scroll bar's own coordinates, with the
                         // button heights trimmed from both ends.
                         var scrollBarRect = new Rect(myVerticalScrollBarElement.RenderSize).Inflate(0, -topHeight, 0, -bottomHeight);

                         var barOnScreenRect =
                           myVerticalScrollBarElement
                             .TransformToVisual(myMarkerBarElement)
                             .TransformBounds(scrollBarRect)
                             .Inflate(0, myVerticalScrollBarTopSpacer.Height - myTopSpacer.Height, 0, 0);

                         // Only one of the two top spacers is non-zero. For example, a Top of -6
                         // gives the scroll bar spacer 6 and the marker spacer 0, while a Top of
                         // 10 gives the marker spacer 10.
                         if (barOnScreenRect.Top < 0)
                         {
                           myTopSpacer.Height = 0;
                           myVerticalScrollBarTopSpacer.Height = -barOnScreenRect.Top;
                         }
                         else
                         {
                           myTopSpacer.Height = barOnScreenRect.Top;
                           myVerticalScrollBarTopSpacer.Height = 0;
                         }

                         // Height the marker bar would fill if the bottom spacer were empty.
                         var barContentHeight = myMarkerBarElement.ActualHeight + myBottomSpacer.Height;

                         // For example, with a content height of 300 and a track bottom at 280,
                         // the bottom spacer becomes 20 so the bar ends where the track ends.
                         if (barOnScreenRect.Bottom < barContentHeight)
                           myBottomSpacer.Height = barContentHeight - barOnScreenRect.Bottom;
                         else
                           myBottomSpacer.Height = 0;
                       }
                       else
                       {
                         // With no visible scroll bar, there is nothing to align to, so a fixed
                         // small top gap is used.
                         myTopSpacer.Height = 4;
                         myVerticalScrollBarTopSpacer.Height = 0;
                         myBottomSpacer.Height = 0;
                       }
                     });
    }

    private void GetScrollBarButtonsHeight(out double topHeight, out double bottomHeight)
    {
      double repeatButtonHeight = 0;

      // Uses the first ScrollBar found below the element. If none is found, or it is hidden or has
      // no Track, both heights stay 0.
      myVerticalScrollBarElement.FindDescendant(o =>
                                                  {
                                                    var scrollBar = o as System.Windows.Controls.Primitives.ScrollBar;
                                                    if (scrollBar == null)
                                                      return false;
                                                    // Assumes the two arrow buttons are equal in height.
                                                    // For example, an element height of 200 and a track
                                                    // height of 166 give 17 for each.
                                                    repeatButtonHeight = scrollBar.IsVisible && scrollBar.Track != null ?
                                                        (myVerticalScrollBarElement.ActualHeight - scrollBar.Track.ActualHeight) / 2 : 0;
                                                    return true;
                                                  });

      topHeight = bottomHeight = repeatButtonHeight;
    }

    /// <summary>
    /// Transparent, stretched Border whose Height is set by UpdateLayout and which docks to the
    /// side given to its constructor.
    /// </summary>
    private class VerticalSpacer : Border
    {
      public VerticalSpacer(Dock dock, double height = 0)
      {
        Height = height;
        HorizontalAlignment = HorizontalAlignment.Stretch;
        Background = Brushes.Transparent;
        BorderBrush = Brushes.Transparent;
        this.Dock(dock);
      }
    }
  }
}
