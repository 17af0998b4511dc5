/*
 * Shows an error stripe in WPF: a clickable indicator icon, optional extra indicators, and a
 * marker bar that draws each marker as a short coloured bar. The constructor connects the
 * base-class properties and signals to these elements. Icon changes repaint the indicator, and
 * each new marker set rebuilds the bar's geometry. A click maps to a marker when the pointer is
 * near one, and otherwise to a document fraction from 0 to 1. Between rebuilds, a resize stretches
 * the existing geometry vertically instead of rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Application.Shortcuts;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.TextControl.ErrorStripe;
using JetBrains.UI.Icons;
using JetBrains.UI.Shortcuts;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Colors;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.UIInteractive.Text.TextControl.ErrorStripe
{
  public abstract class WpfErrorStripeControl : ErrorStripeControlBase
  {
    public readonly IndicatorElement Indicator;
    public readonly IReadOnlyList<IndicatorElement> AdditionalIndicators;
    public readonly MarkerBarElement MarkerBar;
    /// <summary>
    /// Defaults to true and flows into MarkerBar.EntireBarClickable, so it decides both whether
    /// empty parts of the bar take hits and whether a click away from every marker fires
    /// MarkerBarClicked.
    /// </summary>
    public readonly IProperty<bool> EntireMarkerBarClickable;

    protected WpfErrorStripeControl(Lifetime parentLifetime, IReadOnlyList<IErrorStripeAdditionalIndicator> additionalIndicators = null) : base(parentLifetime)
    {
      EntireMarkerBarClickable = new Property<bool>("WpfErrorStripeControl.EntireMarkerBarClickable", true);

      Indicator = new IndicatorElement(Lifetime);
      MarkerBar = new MarkerBarElement(Lifetime);

      Indicator.IndicatorClicked.FlowInto(Lifetime, IndicatorClicked);
      MarkerBar.MarkerBarHeight.FlowInto(Lifetime, MarkerBarHeight, height => (int) height);
      EntireMarkerBarClickable.FlowInto(Lifetime, MarkerBar.EntireBarClickable);

      IndicatorIconId.Change.Advise_NoAcknowledgement(Lifetime, args =>
      {
        Indicator.IconId = args.GetNewOrNull();
        Indicator.InvalidateVisual();
      });
      MarkersToShow.Change.Advise_NoAcknowledgement(Lifetime, args => MarkerBar.RenderNow(args.GetNewOrNull()));
      // The cursor is Hand only when the Y coordinate falls inside a marker's hit band, as tested
      // by GetMarkerForY.
      MarkerBar.QueryMarkerBarCursor.Advise(Lifetime,
        args => args.Out = GetMarkerForY(args.In).HasValue
          ? Cursors.Hand
          : Cursors.Arrow);
      MarkerBar.MarkerBarClicked.Advise(Lifetime, position =>
      {
        if (!position.HasValue) return;

        var marker = GetMarkerForY(position.Value);
        // A marker hit takes priority; only a click on empty space falls back to a bar click,
        // which carries a 0..1 document fraction.
        if (marker.HasValue)
          MarkerClicked.Fire(marker.Value);
        else if (EntireMarkerBarClickable.Value)
          MarkerBarClicked.Fire(MarkerBar.GetDocumentPosition(position.Value));
      });

      if (additionalIndicators != null)
      {
        // Select is lazy, so ToList makes the elements and their subscriptions exactly once, here;
        // enumerating the bare query again would build new elements and subscribe again.
        AdditionalIndicators = additionalIndicators.Select(indicator =>
        {
          var uiElement = new IndicatorElement(Lifetime);
          uiElement.IndicatorClicked.FlowInto(Lifetime, indicator.IndicatorClicked);
          // Icon and opacity are seeded from the current values, and the Change handlers below
          // keep them in sync afterwards.
          uiElement.IconId = indicator.IndicatorIconId.Value;
          indicator.IndicatorIconId.Change.Advise_NoAcknowledgement(Lifetime, args =>
          {
            uiElement.IconId = args.New;
            uiElement.InvalidateVisual();
          });
          uiElement.Opacity = indicator.IndicatorIconOpacity.Value;
          indicator.IndicatorIconOpacity.Change.Advise_NoAcknowledgement(Lifetime, args =>
          {
            uiElement.Opacity = args.New;
            uiElement.InvalidateVisual();
          });
          // Each of these two flows reads the other flag's current value, so the element is
          // Visible only while both the indicator and the whole control want to be shown,
          // whichever of them changed last.
          indicator.ShouldBeVisible.FlowInto(Lifetime, uiElement, UIElement.VisibilityProperty,
            b => b && ShouldBeVisible.Value ? Visibility.Visible : Visibility.Collapsed);
          ShouldBeVisible.FlowInto(Lifetime, uiElement, UIElement.VisibilityProperty,
            b => b && indicator.ShouldBeVisible.Value ? Visibility.Visible : Visibility.Collapsed);

          return uiElement;
        }).ToList();
      }
      else
        AdditionalIndicators = EmptyList<IndicatorElement>.ReadOnly;

      ShouldBeVisible.Change.Advise_RaisingFront(Lifetime, InvalidateErrorStripe);
      ViewportRange.Change.Advise_NoAcknowledgement(Lifetime, InvalidateErrorStripe);
    }

    /// <summary>
    /// Only repaints; the marker geometry itself is rebuilt in MarkerBarElement.RenderNow.
    /// </summary>
    public override void InvalidateErrorStripe()
    {
      Indicator.InvalidateVisual();
      MarkerBar.InvalidateVisual();
      foreach (var indicator in AdditionalIndicators)
        indicator.InvalidateVisual();
    }

    public class IndicatorElement : ThemedIconViewImage
    {
      public readonly ISignal<KeyboardModifiers?> IndicatorClicked;

      public IndicatorElement(Lifetime lifetime) : base(null)
      {
        IndicatorClicked = new Signal<KeyboardModifiers?>(lifetime, "ErrorStripeIndicatorClicked");
        HorizontalAlignment = HorizontalAlignment.Stretch;
      }

      protected override void OnQueryCursor(QueryCursorEventArgs args)
      {
        args.Cursor = IconId == null ? Cursors.Arrow : Cursors.Hand;
      }

      protected override void OnMouseLeftButtonDown(MouseButtonEventArgs args)
      {
        IndicatorClicked.Fire(KeyboardModifiersUtils.GetKeyboardModifiersState());
      }

      /// <summary>
      /// The whole layout rectangle counts as a hit, so clicks on transparent parts of the icon
      /// still register.
      /// </summary>
      protected override HitTestResult HitTestCore(PointHitTestParameters args)
      {
        if (new Rect(RenderSize).Contains(args.HitPoint))
          return new PointHitTestResult(this, args.HitPoint);
        return null;
      }
    }

    public class MarkerBarElement : Canvas
    {
      /// <summary>
      /// Vertical scale used in OnRender; RenderNow resets it to 1, and ArrangeOverride sets it to
      /// the new height divided by the height at the last rebuild.
      /// </summary>
      private double myScaleRatio = 1.0d;
      /// <summary>
      /// Each colour has one group, so OnRender draws a colour with a single DrawGeometry call;
      /// groups are cleared, never removed.
      /// </summary>
      private readonly Dictionary<EitherColor, GeometryGroup> myGeometryGroups = new Dictionary<EitherColor, GeometryGroup>();
      /// <summary>
      /// Size at the last RenderNow, used as the reference height for myScaleRatio.
      /// </summary>
      private Size? myPreviosRenderSize;
      public readonly ISignal<InOutEventArgs<double, Cursor>> QueryMarkerBarCursor;
      public readonly ISignal<double?> MarkerBarClicked;

      public readonly IProperty<double> MarkerBarHeight = new Property<double>("ErrorStripeMarkerBar.MarkerBarHeight");
      public readonly IProperty<EitherColor> BackgroundColor = new Property<EitherColor>("ErrorStripeMarkerBar.BackgroundColor");
      public readonly IProperty<bool> EntireBarClickable = new Property<bool>("ErrorStripeMarkerBar.EntireBarClickable", true);
      public int ErrorMarkGap = 3;
      public int ErrorMarkHeight = 2;

      public MarkerBarElement(Lifetime lifetime)
      {
        QueryMarkerBarCursor = new Signal<InOutEventArgs<double, Cursor>>(lifetime, "ErrorStripeMarkerBar.QueryCursor");
        MarkerBarClicked = new Signal<double?>(lifetime, "ErrorStripeMarkerBar.MarkerBarClicked");
        HorizontalAlignment = HorizontalAlignment.Stretch;
        SnapsToDevicePixels = true;
      }

      public void RenderNow(IEnumerable<ErrorStripeMarker> markers)
      {
        Logger.Catch(() =>
          {
            myScaleRatio = 1.0d;
            // The floor size keeps the mark width positive: with the default gap of 3 the width is
            // at least 8, leaving a mark at least 2 wide.
            myPreviosRenderSize = Rects.Max(RenderSize, new Size(2 * ErrorMarkGap + 2, ErrorMarkHeight));
            foreach (var groups in myGeometryGroups)
              groups.Value.Children.Clear();

            // With null markers the groups stay empty, so the bar renders blank.
            if (markers == null) return;

            var totalWidth = myPreviosRenderSize.Value.Width;
            foreach (var marker in markers)
            {
              var geometryGroup = myGeometryGroups.GetOrCreateValue(marker.Color, () => new GeometryGroup());
              var y = GetCanvasY(marker.Position);
              double beginWidth = ErrorMarkGap;
              // Example: totalWidth 20 and gap 3 give markWidth 14; with two colours it becomes
              // floor(7) = 7, the second colour spans x 3..10 and the first spans 10..17; at width
              // 21 the halves are 3..10 and 11..18.
              var markWidth = totalWidth - 2 * ErrorMarkGap;
              if (!marker.SecondColor.Equals(marker.Color))
              {
                markWidth = Math.Floor(markWidth / 2.0d);
                var geometryGroup2 = myGeometryGroups.GetOrCreateValue(marker.SecondColor, () => new GeometryGroup());
                var geometry2 = new RectangleGeometry(new Rect(beginWidth, y, markWidth, ErrorMarkHeight));
                geometryGroup2.Children.Add(geometry2);
                beginWidth = totalWidth - ErrorMarkGap - markWidth;
              }

              var geometry = new RectangleGeometry(new Rect(beginWidth, y, markWidth, ErrorMarkHeight));
              geometryGroup.Children.Add(geometry);
            }
          }
        );

        InvalidateVisual();
      }

      public double GetCanvasY(double docPosition)
      {
        // Example: 0.25 at height 400 gives 100; the result is clamped to 0..ActualHeight, and the
        // negated comparisons send NaN to 0.
        var y = Math.Round(docPosition * ActualHeight);
        if (!(y >= 0)) return 0;
        if (!(y <= ActualHeight)) return ActualHeight;
        return y;
      }

      public double GetDocumentPosition(double y)
      {
        // Inverse of GetCanvasY; the result is clamped
        // to 0..1, and the negated comparisons send NaN to 0.
        var position = y / ActualHeight;
        if (!(position >= 0)) return 0;
        if (!(position <= 1.0d)) return 1.0d;
        return position;
      }

      protected override void OnRender(DrawingContext dc)
      {
        Logger.Catch(() => DataFlow.Lifetimes.Using(lifetime =>
        {
          // Only Y is scaled, so geometry built at the old height stretches to the current height
          // until the next RenderNow.
          var trans = new ScaleTransform(1.0d, myScaleRatio);
          lifetime.AddBracket(() => dc.PushTransform(trans), dc.Pop);
          foreach (var geometry in myGeometryGroups)
          {
            // Each marker colour is adjusted for contrast against BackgroundColor before it is
            // drawn.
            var color = new EitherColor(ColorManagement.GetContrastedForeground(BackgroundColor.Value.GDIColor, geometry.Key.GDIColor, 0.15, 0.02, 0.66));
            dc.DrawGeometry(new SolidColorBrush(color.WpfColor), null, geometry.Value);
          }
        }));
      }

      protected override Size ArrangeOverride(Size arrangeSize)
      {
        MarkerBarHeight.Value = (int) arrangeSize.Height;
        // Falls back to 1 when nothing has been rendered yet or the height was 0, which avoids
        // dividing by zero; built at 400 and arranged at 500, the ratio is 1.25.
        var previousHeight = (myPreviosRenderSize.HasValue && myPreviosRenderSize.Value.Height > 0)
          ? myPreviosRenderSize.Value.Height
          : 1.0d;
        myScaleRatio = arrangeSize.Height / previousHeight; 
        return base.ArrangeOverride(arrangeSize);
      }

      protected override void OnQueryCursor(QueryCursorEventArgs args)
      {
        // The Y is in bar coordinates, and whoever handles the signal picks the cursor; the outer
        // control uses GetMarkerForY.
        args.Cursor = QueryMarkerBarCursor.FireInOut(args.GetPosition(this).Y);
      }

      protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
      {
        var position = e.GetPosition(this);
        MarkerBarClicked.Fire(position.Y);
      }

      protected override HitTestResult HitTestCore(PointHitTestParameters args)
      {
        // When enabled, every point inside the bounds is a hit, so empty areas receive clicks;
        // otherwise the Canvas default hit testing applies.
        if (EntireBarClickable.Value)
        {
          if (new Rect(RenderSize).Contains(args.HitPoint))
            return new PointHitTestResult(this, args.HitPoint);
          return null;
        }
        return base.HitTestCore(args);
      }
    }

    /// <summary>
    /// Returns the first marker whose band from posY-1 to posY+2 contains the mouse Y; for posY 100
    /// that is 99..102. The early break expects markers sorted by ascending Position, since later
    /// markers are skipped once one lies below the pointer.
    /// </summary>
    protected Nullable<ErrorStripeMarker> GetMarkerForY(double mouseY)
    {
      if (MarkersToShow.Value == null)
        return null;
      foreach (var marker in MarkersToShow.Value)
      {
        var posY = MarkerBar.GetCanvasY(marker.Position);
        if (posY - 1 <= mouseY && mouseY <= posY + 2)
          return marker;
        if (posY > mouseY)
          break;
      }
      return null;
    }
  }
}
