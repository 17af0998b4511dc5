/*
 * Draws a coverage percentage bar whose colours are dependency properties. PercentBarColorTheme
 * holds a dark and a light palette, and ApplyColorTheme copies one onto the control. When a theme
 * manager is given, the control follows dark/light changes and the tool-window background while
 * loaded. Without one, colours stay at their defaults until ApplyColorTheme is called or bindings
 * set them. The converters in this folder turn Percent, ShowBorder and Empty into grid lengths,
 * border thicknesses and margins.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.UI.Extensions;

namespace JetBrains.dotCover.Interactive.Presentation.Controls.PercentBarControl
{
  /// <summary>
  /// Immutable palette: private setters mean only the two static presets below fill it.
  /// </summary>
  public class PercentBarColorTheme
  {
    public Color CoveredBackgroundColor { get; private set; }
    public Color CoveredBorderColor { get; private set; }
    public Color UncoveredBackgroundColor { get; private set; }
    public Color UncoveredBorderColor { get; private set; }
    public Color ForegroundColor { get; private set; }

    public static readonly PercentBarColorTheme Dark = new PercentBarColorTheme
    {
      CoveredBackgroundColor   = Color.FromRgb(23, 129, 54),
      CoveredBorderColor       = Color.FromRgb(23, 129, 54),
      UncoveredBackgroundColor = Color.FromRgb(77, 0, 7),
      UncoveredBorderColor     = Color.FromRgb(122, 42, 54),
      ForegroundColor          = Colors.White
    };

    public static readonly PercentBarColorTheme Light = new PercentBarColorTheme
    {
      CoveredBackgroundColor   = Color.FromRgb(22, 169, 77),
      CoveredBorderColor       = Color.FromRgb(22, 169, 77),
      UncoveredBackgroundColor = Color.FromRgb(248, 216, 216),
      UncoveredBorderColor     = Color.FromRgb(251, 174, 179),
      ForegroundColor          = Colors.Black
    };
  }

  public partial class PercentBarControl : UserControl
  {
    /// <summary>
    /// The parameterless path passes null, so no theme tracking is set up and colours must be
    /// supplied from outside.
    /// </summary>
    public PercentBarControl() : this(null)
    {
    }

    /// <summary>
    /// Subscriptions are made only once loaded and are scoped to loadedLifetime. Each time the
    /// dark-theme flag reports a new value, the matching palette is applied. EmptyBackgroundColor
    /// follows the live tool-window background colour.
    /// </summary>
    public PercentBarControl([CanBeNull] IColorThemeManager colorThemeManager)
    {
      InitializeComponent();

      if (colorThemeManager != null)
      {
        this.WhenLoaded(loadedLifetime =>
        {
          var isDarkProperty = colorThemeManager.IsDarkTheme(loadedLifetime);
          isDarkProperty.Change.Advise_HasNew(loadedLifetime, args => ApplyColorTheme(args.New
            ? PercentBarColorTheme.Dark
            : PercentBarColorTheme.Light));

          var property = colorThemeManager.CreateLiveColor(loadedLifetime, ThemeColor.ToolWindowBackground);
          property.ForEachValue(loadedLifetime,
            (lt, color) => { EmptyBackgroundColor = color.WpfColor; });
        });
      }
    }

    public Color CoveredBackgroundColor
    {
      get => (Color)GetValue(CoveredBackgroundColorProperty);
      set => SetValue(CoveredBackgroundColorProperty, value);
    }

    public Color CoveredBorderColor
    {
      get => (Color)GetValue(CoveredBorderColorProperty);
      set => SetValue(CoveredBorderColorProperty, value);
    }

    public Color UncoveredBackgroundColor
    {
      get => (Color)GetValue(UncoveredBackgroundColorProperty);
      set => SetValue(UncoveredBackgroundColorProperty, value);
    }

    public Color UncoveredBorderColor
    {
      get => (Color)GetValue(UncoveredBorderColorProperty);
      set => SetValue(UncoveredBorderColorProperty, value);
    }

    public Color EmptyBackgroundColor
    {
      get => (Color)GetValue(EmptyBackgroundColorProperty);
      set => SetValue(EmptyBackgroundColorProperty, value);
    }

    /// <summary>
    /// Not clamped here. The grid-length converter expects 0 to 100, because an inverted value
    /// above 100 becomes negative and GridLength rejects it.
    /// </summary>
    public int Percent
    {
      get => (int)GetValue(PercentProperty);
      set => SetValue(PercentProperty, value);
    }

    public bool Empty
    {
      get => (bool)GetValue(EmptyProperty);
      set => SetValue(EmptyProperty, value);
    }

    public bool ShowBorder
    {
      get => (bool)GetValue(ShowBorderProperty);
      set => SetValue(ShowBorderProperty, value);
    }

    /// <summary>
    /// Copies the four bar colours, then wraps the text colour in a new brush for Foreground.
    /// </summary>
    public void ApplyColorTheme(PercentBarColorTheme colorTheme)
    {
      CoveredBackgroundColor   = colorTheme.CoveredBackgroundColor;
      CoveredBorderColor       = colorTheme.CoveredBorderColor;
      UncoveredBackgroundColor = colorTheme.UncoveredBackgroundColor;
      UncoveredBorderColor     = colorTheme.UncoveredBorderColor;
      Foreground               = new SolidColorBrush(colorTheme.ForegroundColor);
    }

    #region Dependency

    public static readonly DependencyProperty CoveredBackgroundColorProperty =
      DependencyProperty.Register("CoveredBackgroundColor", typeof(Color), typeof(PercentBarControl));

    public static readonly DependencyProperty CoveredBorderColorProperty =
      DependencyProperty.Register("CoveredBorderColor", typeof(Color), typeof(PercentBarControl));

    public static readonly DependencyProperty UncoveredBackgroundColorProperty =
      DependencyProperty.Register("UncoveredBackgroundColor", typeof(Color), typeof(PercentBarControl));

    public static readonly DependencyProperty UncoveredBorderColorProperty =
      DependencyProperty.Register("UncoveredBorderColor", typeof(Color), typeof(PercentBarControl));

    public static readonly DependencyProperty EmptyBackgroundColorProperty =
      DependencyProperty.Register("EmptyBackgroundColor", typeof(Color), typeof(PercentBarControl));

    public static readonly DependencyProperty PercentProperty =
      DependencyProperty.Register("Percent", typeof(int), typeof(PercentBarControl));

    public static readonly DependencyProperty EmptyProperty =
      DependencyProperty.Register("Empty", typeof(bool), typeof(PercentBarControl));

    /// <summary>
    /// Borders are shown unless turned off.
    /// </summary>
    public static readonly DependencyProperty ShowBorderProperty =
      DependencyProperty.Register("ShowBorder", typeof(bool), typeof(PercentBarControl), new PropertyMetadata(true));

    #endregion
  }
}
