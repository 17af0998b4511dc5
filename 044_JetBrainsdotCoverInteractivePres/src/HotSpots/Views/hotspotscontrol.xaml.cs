/*
 * Hosts the hot-spot tag cloud and carries its styling as WPF dependency properties: the risk-tag
 * colors, the font-size bounds, the highlight color and a flag telling whether its context menu is
 * open. ApplyColorTheme copies a theme's three colors onto those properties and leaves the font
 * sizes to the caller. GetWindowContextSource hands out a factory of popup contexts that pin a
 * popup to the mouse position inside the control, mapped to screen coordinates only when the popup
 * is laid out.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.UI;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views
{
  public partial class HotSpotsControl
  {
    #region Dependency properties

    /// <summary>
    /// Registered without metadata, so each property starts at its type's default: transparent
    /// black for the colors, 0 for the sizes and false for the flag.
    /// </summary>
    public static readonly DependencyProperty MinimumRiskTagsColorProperty = DependencyProperty.Register("MinimumRiskTagsColor", typeof (Color), typeof (HotSpotsControl));

    public static readonly DependencyProperty MaximumRiskTagsColorProperty = DependencyProperty.Register("MaximumRiskTagsColor", typeof (Color), typeof (HotSpotsControl));

    public static readonly DependencyProperty HighlightColorProperty = DependencyProperty.Register("HighlightColor", typeof (Color), typeof (HotSpotsControl));

    public static readonly DependencyProperty MinimumRiskTagsFontSizeProperty = DependencyProperty.Register("MinimumRiskTagsFontSize", typeof (double), typeof (HotSpotsControl));

    public static readonly DependencyProperty MaximumRiskTagsFontSizeProperty = DependencyProperty.Register("MaximumRiskTagsFontSize", typeof (double), typeof (HotSpotsControl));

    public static readonly DependencyProperty ContextMenuIsOpenedProperty = DependencyProperty.Register("ContextMenuIsOpened", typeof (bool), typeof (HotSpotsControl));

    #endregion

    public Color MinimumRiskTagsColor
    {
      get { return (Color) GetValue(MinimumRiskTagsColorProperty); }

      set { SetValue(MinimumRiskTagsColorProperty, value); }
    }

    public Color MaximumRiskTagsColor
    {
      get { return (Color) GetValue(MaximumRiskTagsColorProperty); }

      set { SetValue(MaximumRiskTagsColorProperty, value); }
    }

    public Color HighlightColor
    {
      get { return (Color) GetValue(HighlightColorProperty); }

      set { SetValue(HighlightColorProperty, value); }
    }

    public double MinimumRiskTagsFontSize
    {
      get { return (double) GetValue(MinimumRiskTagsFontSizeProperty); }

      set { SetValue(MinimumRiskTagsFontSizeProperty, value); }
    }

    public double MaximumRiskTagsFontSize
    {
      get { return (double) GetValue(MaximumRiskTagsFontSizeProperty); }

      set { SetValue(MaximumRiskTagsFontSizeProperty, value); }
    }

    /// <summary>
    /// Set to true when the feature view shows its context menu and back to false when that menu's
    /// lifetime ends.
    /// </summary>
    public bool ContextMenuIsOpened
    {
      get { return (bool) GetValue(ContextMenuIsOpenedProperty); }
      set { SetValue(ContextMenuIsOpenedProperty, value); }
    }

    public HotSpotsControl()
    {
      InitializeComponent();
    }

    public void ApplyColorTheme([NotNull] HotSpotsControlColorTheme colorTheme)
    {
      MaximumRiskTagsColor = colorTheme.MaximumRiskTagsColor;
      MinimumRiskTagsColor = colorTheme.MinimumRiskTagsColor;
      HighlightColor = colorTheme.HighlightColor;
    }

    /// <summary>
    /// The mouse position is read inside the lambda, so each context takes the point where the
    /// mouse is when the source builds it, not when this method runs.
    /// </summary>
    public PopupWindowContextSource GetWindowContextSource(IActionManager actionManager)
    {
      return new PopupWindowContextSource(
        lifetime => new FixedPointPopupWindowContext(lifetime, actionManager, this, Mouse.GetPosition(this)));
    }

    /// <summary>
    /// Keeps the point relative to the control and maps it to the screen only in CreateLayouter, so
    /// the anchor follows where the control is at layout time.
    /// </summary>
    private class FixedPointPopupWindowContext : PopupWindowContext
    {
      [NotNull]
      private readonly HotSpotsControl myHotSpotsControl;

      private readonly Point myPoint;

      public FixedPointPopupWindowContext([NotNull] Lifetime lifetime, [NotNull] IActionManager actionManager, 
        [NotNull] HotSpotsControl hotSpotsControl, Point point) :
          base(lifetime, actionManager)
      {
        myHotSpotsControl = hotSpotsControl;
        myPoint = point;
      }

      public override IPopupLayouter CreateLayouter(Lifetime lifetime)
      {
        Point pointToScreen = myHotSpotsControl.PointToScreen(myPoint);
        var anchorProvider = new StaticAnchoringRect(pointToScreen);
        // Docks the popup at that single screen point, below or above it as the anchoring mode
        // allows.
        return new DockingLayouter(
          lifetime, anchorProvider, Anchoring2D.AnchorBottomOrTop, 0, true);
      }
    }
  }
}
