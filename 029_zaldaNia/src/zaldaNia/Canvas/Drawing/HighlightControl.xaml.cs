/*
 * Draws a highlight frame around its content by keeping three nested borders slightly larger than
 * the control and, for small controls, clipping it to the corners. On each size change the outer,
 * middle and inner borders become 6, 4 and 2 units larger than the control. When both sides are at
 * most 125, the clip is four 20 by 20 squares centred on the corners, so only corner marks show.
 * Larger controls get no clip.
 */
namespace zaldaNia.Canvas.Drawing
{
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using zaldaNia.Canvas;
    using zaldaNia.Support.Annotations;

    /// <exclude/>
    /// <summary>
    /// Interaction logic for HighlightControl.xaml
    /// </summary>
    /// <remarks>
    /// Used to display a highlight visual around visuals.
    /// </remarks>
    [Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
    public partial class HighlightControl : UserControl {
        public HighlightControl() {
            this.InitializeComponent();
            // The handler both sizes the borders and sets the clip, so both follow every later
            // resize.
            this.SizeChanged += new SizeChangedEventHandler(this.HighlightControl_SizeChanged);
        }

        private void HighlightControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            // For example, a 100 by 50 control gives borders of 106x56, 104x54 and 102x52.
            this.OuterBorder.Width = this.ActualWidth + 6;
            this.OuterBorder.Height = this.ActualHeight + 6;
            this.MiddleBorder.Width = this.ActualWidth + 4;
            this.MiddleBorder.Height = this.ActualHeight + 4;
            this.InnerBorder.Width = this.ActualWidth + 2;
            this.InnerBorder.Height = this.ActualHeight + 2;
            // Both sides must be at most 125. A 100 by 200 control fails this test and loses its
            // clip.
            if ((this.ActualWidth <= 125) && (this.ActualHeight <= 125)) {
                // Each square reaches 10 units past its corner on every side. For 100x50 the lower
                // right square spans (90,40) to (110,60).
                GeometryGroup geometry = new GeometryGroup{
                    FillRule = FillRule.Nonzero,
                    Children = { 
                        new RectangleGeometry(new Rect(-10.0, -10.0, 20.0, 20.0)), 
                        new RectangleGeometry(new Rect(this.ActualWidth - 10.0, -10.0, 20.0, 20.0)), 
                        new RectangleGeometry(new Rect(-10.0, this.ActualHeight - 10.0, 20.0, 20.0)), 
                        new RectangleGeometry(new Rect(this.ActualWidth - 10.0, this.ActualHeight - 10.0, 20.0, 20.0))
                    }
                };
                // After freezing, the geometry can no longer be changed.
                geometry.Freeze();
                this.Clip = geometry;
            }
            else
            {
                // Larger controls are left unclipped, so the whole highlight shows.
                this.Clip = null;
            }
        }
    }
}
