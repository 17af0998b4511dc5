/*
 * Keeps the focus rectangle covering the control's whole outer box, border included, by
 * recomputing its position and size whenever the control's size changes.
 */
using System.Windows;
using System.Windows.Controls;
using zaldaNia.Support;

namespace zaldaNia.Canvas.Drawing
{
  /// <exclude/>
  // MelbeTra disable once RequiredBaseTypesAreNotImplemented
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public partial class FocusControl : UserControl 
  {
    /// <exclude/>
    public FocusControl()
    {
      InitializeComponent();
      // Layout is only re-run on size changes, so a border thickness changed later is not
      // reflected until the next resize.
      SizeChanged += FocusControl_SizeChanged;
    }

    private void FocusControl_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      // A top border of 2 places the rectangle at -2, on the border's outer edge.
      System.Windows.Controls.Canvas.SetTop(focusRectangle, -BorderThickness.Top); // need negation
      System.Windows.Controls.Canvas.SetLeft(focusRectangle, -BorderThickness.Left); // need negation
      // ActualWidth 100 with left and right borders of 2 and 3 gives a width of 105.
      focusRectangle.Width = ActualWidth + BorderThickness.Left + BorderThickness.Right;
      focusRectangle.Height = ActualHeight + BorderThickness.Top + BorderThickness.Bottom;
    }
  }
}
