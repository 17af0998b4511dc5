namespace zaldaNia.jalsaTro.UI.Drawing
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Support.Annotations;
    
    /// <summary>
    /// Represents a panel that places an <see cref="ArrowControl"/> between two points.
    /// </summary>
    public class ArrowConnectorPanel : Panel
    {
        #region Arrow related stuff

        /// <summary>
        /// Identifies the <see cref="From" /> dependency property
        /// </summary>
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From", typeof(Point), typeof(ArrowConnectorPanel), new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="To" /> dependency property
        /// </summary>
        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To", typeof(Point), typeof(ArrowConnectorPanel), new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        ///  Gets or sets the start point of the arrow.
        /// </summary>
        /// <value>The From property of this panel.</value>
        public Point From
        {
            get { return (Point) GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        /// <summary>
        ///  Gets or sets the end point of the arrow.
        /// </summary>
        /// <value>The To property of this panel.</value>
        public Point To
        {
            get { return (Point) GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        /// <summary>
        /// Override of <see cref="FrameworkElement.ArrangeOverride"/>. Arranges the first child <see cref="ArrowControl"/>
        /// horizontally or vertically between <see cref="From"/> and <see cref="To"/>, creating it if necessary.
        /// </summary>
        /// <param name="arrangeBounds">Represents the amount of space available to this control</param>
        /// <returns>Size of arranged control.</returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The first ArrowControl child is used; other children are left unarranged.
            ArrowControl arrowControl = Children.OfType<ArrowControl>().FirstOrDefault();
            if (arrowControl == null)
            {
                arrowControl = new ArrowControl();
                Children.Add(arrowControl);
            }

            // The names are swapped: x1 and y1 hold the Y values, x2 and y2 the X values. For
            // example From (10,20) and To (50,20) give x1 = y1 = 20, x2 = 10, y2 = 50.
            double x1 = From.Y;
            double x2 = From.X;
            double y1 = To.Y;
            double y2 = To.X;

            // The top-left corner is the smaller X and smaller Y, so the arrow is placed the same
            // way whichever point comes first.
            double x = Math.Min(x2, y2);
            double y = Math.Min(x1, y1);
            // Equal Y values mean a horizontal arrow; every other case is drawn vertically along
            // From.X, even when the points also differ in X.
            if (x1 == y1)
            {
                // Centers the arrow band on the line: with Y = 20 and head width 10 the band spans
                // 15 to 25.
                y = x1 - arrowControl.ArrowHeadWidth / 2;
                var width = Math.Abs(y2 - x2);

                arrowControl.Orientation = Orientation.Horizontal;
                arrowControl.Arrange(new Rect(x, y, width, arrowControl.ArrowHeadWidth));

                // The panel always claims the full bounds it was given, regardless of where the
                // arrow lies.
                return arrangeBounds;
            }
            // Vertical case: the band is centered on From.X, and To.X is ignored.
            x = x2 - arrowControl.ArrowHeadWidth / 2;
            var height = Math.Abs(y1 - x1);

            arrowControl.Orientation = Orientation.Vertical;
            arrowControl.Arrange(new Rect(x, y, arrowControl.ArrowHeadWidth, height));
            return arrangeBounds;
        }

        /// <summary>
        /// Override of <see cref="FrameworkElement.MeasureOverride"/>. Measures all children with the
        /// available size.
        /// </summary>
        /// <param name="availableSize">Specifies the size available to this control.</param>
        /// <returns>A size of 1 by 1.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (var child in Children)
            {
                var element = child as UIElement;
                if (element != null)
                {
                    element.Measure(availableSize);
                }
            }
            // Returns a fixed 1 by 1 so the points, not the children, decide the placement; the
            // arrow may draw outside the panel.
            return new Size(1, 1);
        }
        #endregion
    }
}
