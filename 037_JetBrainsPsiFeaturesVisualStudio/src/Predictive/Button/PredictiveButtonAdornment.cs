/*
 * Builds the WPF element for the predictive-debugger toggle button: an icon next to a text block
 * bound to the `Value` of `PredictionEnabled` through a converter, all inside a border whose
 * background changes on mouse over. `DrawImpl` builds a new element on each call and stores it in
 * `Adornment`. A single left click calls the base class `Toggle`. The click handler stays attached
 * only while `CurrentLifetime` is alive. `DebugControl` hands the debugger annotation host the
 * current range and whichever element was built last.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.DocumentModel;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment;
using JetBrains.UI.Extensions;
using JetBrains.UI.Icons;
using JetBrains.UI.ThemedIcons;
using JetBrains.Util;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Media.Colors;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button
{
  internal class PredictiveButtonAdornment : PredictiveButtonBase
  {
    private readonly ClrTypeElementPainter myColorCache;

    /// <summary>
    /// A transparent brush, unlike a null background, keeps the whole border hit-testable, padding
    /// included, so hover and click register over its empty area; a new brush is made on each read.
    /// </summary>
    private Brush DefaultBackground => new SolidColorBrush(Colors.Transparent);
    /// <summary>
    /// Colours are read from the painter on every access, so each `Create` call picks up the
    /// colours current at that moment.
    /// </summary>
    private Brush HoverBackground => WithAlpha(myColorCache.GetPredictiveDebuggerDataTipBackground()).ToAvalonBrush();
    private Brush Foreground => WithAlpha(myColorCache.GetDebuggerDataTipTextColor()).ToAvalonBrush();


    public PredictiveButtonAdornment(Lifetime lifetime, ClrTypeElementPainter colorCache) : base(lifetime)
    {
      myColorCache = colorCache;
    }

    public DebugControl CreateDebugControl()
    {
      return new DebugControl(this);
    }

    protected override void DrawImpl(Lifetime lifetime, DocumentRange range)
    {
      Adornment = Create();
    }

    private UIElement Create()
    {
      var tb = new TextBlock {Foreground = Foreground};
      // The text follows the `Value` of `PredictionEnabled`, and the converter turns that state
      // into display text, so the label updates without a redraw.
      var valueBinding = new Binding("Value")
      {
        Converter = PredictiveStateValueConverter.Instance,
        Source = PredictionEnabled
      };
      tb.SetBinding(TextBlock.TextProperty, valueBinding);
      var stackPanel = new StackPanel
      {
        Orientation = Orientation.Horizontal,
        Children =
        {
          new Border
          {
            Child = new ThemedIconViewImage(VsDebuggerThemedIcons.PredictiveDebugger.Id),
            Padding = new Thickness(3, 0, 3, 0)
          },
          tb
        }
      };
      // The style's default setter and mouse-over trigger both target `Border.BackgroundProperty`,
      // and the style is applied to the outer border below, so hovering anywhere over the button
      // swaps the background.
      var style = new Style
      {
        Setters = {new Setter(Border.BackgroundProperty, DefaultBackground)},
        Triggers =
        {
          new Trigger
          {
            Property = UIElement.IsMouseOverProperty,
            Value = true,
            Setters =
            {
              new Setter(Border.BackgroundProperty, HoverBackground)
            }
          }
        }
      };
      var border = new Border
      {
        Child = stackPanel,
        Style = style,
        Padding = new Thickness(0, 0, 5, 0)
      };

      // Subscribes now and unsubscribes when `CurrentLifetime` terminates.
      CurrentLifetime.Bracket(() => border.MouseLeftButtonUp += OnBorderOnMouseLeftButtonUp,
        () => border.MouseLeftButtonUp -= OnBorderOnMouseLeftButtonUp);
      return border;
    }


    private void OnBorderOnMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
    {
      // Only a release reported with `ClickCount` 1 toggles; releases that count as part of a
      // multi-click are ignored.
      if (args.ClickCount == 1)
      {
        Toggle();
      }
    }

    public UIElement Adornment { get; private set; }

    /// <summary>
    /// Keeps red, green and blue and forces alpha to 200 (about 78% opaque); for example (255, 10,
    /// 20, 30) becomes (200, 10, 20, 30).
    /// </summary>
    public JetRgbaColor WithAlpha(JetRgbaColor color)
    {
      var (red, green, blue, _) = color;
      return JetRgbaColor.FromArgb(200, red, green, blue);
    }

    public class DebugControl : ICustomDebugControl
    {
      private readonly PredictiveButtonAdornment vg;

      public DebugControl(PredictiveButtonAdornment button)
      {
        vg = button;
      }

      public DocumentRange Range => vg.CurrentRange;
      public bool IsAnnotation => true;
      /// <summary>
      /// Returns the element from the most recent `DrawImpl`, or null if nothing has been drawn
      /// yet.
      /// </summary>
      public UIElement CreateControl() => vg.Adornment;
    }
  }
}
