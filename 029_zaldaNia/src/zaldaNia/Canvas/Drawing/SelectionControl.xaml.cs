/*
 * Keeps a border rectangle drawn just around the control's own area and recomputes its placement
 * on each size change.
 */
using System.Windows;
using System.Windows.Controls;

namespace zaldaNia.Canvas.Drawing {
  /// <summary>
  /// Interaction logic for SelectionControl.xaml
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public partial class SelectionControl : UserControl {
    public SelectionControl() {
      InitializeComponent();
      SizeChanged += SelectionControl_SizeChanged;
    }

    void SelectionControl_SizeChanged(object sender, SizeChangedEventArgs e) {
      // Moving it up and left by the border thickness and adding both sides to the size puts the
      // frame outside the content; e.g. width 100 with Left 2 and Right 3 gives width 105 starting
      // at -2.
      System.Windows.Controls.Canvas.SetTop(borderRectangle, -BorderThickness.Top);
      System.Windows.Controls.Canvas.SetLeft(borderRectangle, -BorderThickness.Left);
      borderRectangle.Width = this.ActualWidth + (BorderThickness.Left + BorderThickness.Right);
      borderRectangle.Height = this.ActualHeight + (BorderThickness.Top + BorderThickness.Bottom);
    }
  }
}
