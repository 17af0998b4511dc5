/*
 * A snap result that shifts a location by a fixed delta and, when displayed, labels each of a set
 * of rectangles with a size value. Snap applies the X and Y parts of the delta separately.
 * IsSnapped checks that the state already holds the shifted values. The nested VisualCreator draws
 * one styled ContentControl per rectangle on a Canvas. One creator is kept per result and pointed
 * back at it each time it is requested.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    internal sealed class SizeSnapResult : Ix2O
    {
        public override mx2Q GetVisualCreator()
        {
            if (this.visualCreator == null)
            {
                this.visualCreator = new SizeSnapResult.VisualCreator();
            }
            this.visualCreator.SetSnapResult(this);
            return this.visualCreator;
        }

        /// <summary>
        /// The rectangles sequence is stored as given, so it is enumerated again each time the
        /// visual is created or updated.
        /// </summary>
        public SizeSnapResult(double weight, PointD delta, object tag, IEnumerable<GxoV> rectangles, double size, eVO7 orientation, global::System.Windows.ResourceKey resourceKey)
        {
            this.nx2U(weight);
            this.SetDelta(delta);
            base.Tag = tag;
            this.rectangles = rectangles;
            this.size = size;
            this.orientation = orientation;
            this.resourceKey = resourceKey;
        }

        /// <summary>
        /// A zero delta component leaves that axis and its flag untouched. Example: delta (4, 0) at
        /// location (10, 20) sets X to 14 and adds the X flag, while Y keeps whatever the state
        /// already had.
        /// </summary>
        public override void Snap(PointD location, VVOM state)
        {
            if (this.GetDelta().X != 0.0)
            {
                state.xVOb(location.X + this.GetDelta().X);
            }
            if (this.GetDelta().Y != 0.0)
            {
                state.dVOB(location.Y + this.GetDelta().Y);
            }
        }

        /// <summary>
        /// Each non-zero delta component must already be flagged in the state and must equal
        /// location plus delta under ==, with no tolerance; zero components are not checked.
        /// Example: delta (4, 0) at (10, 20) counts as snapped only if the X flag is set and X is
        /// exactly 14.
        /// </summary>
        public override bool IsSnapped(PointD location, VVOM state)
        {
            if (this.GetDelta().X != 0.0 && ((state.KVOK() & nx2X.X) == nx2X.None || state.Location.X != location.X + this.GetDelta().X))
            {
                return false;
            }
            return this.GetDelta().Y == 0.0 || ((state.KVOK() & nx2X.Y) != nx2X.None && state.Location.Y == location.Y + this.GetDelta().Y);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public IEnumerable<GxoV> GetRectangles()
        {
            return this.rectangles;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public eVO7 GetOrientation()
        {
            return this.orientation;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public double GetSize()
        {
            return this.size;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public global::System.Windows.ResourceKey GetResourceKey()
        {
            return this.resourceKey;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public PointD GetDelta()
        {
            return this.delta;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetDelta(PointD value)
        {
            this.delta = value;
        }

        private readonly IEnumerable<GxoV> rectangles;

        private readonly double size;

        private readonly eVO7 orientation;

        private readonly global::System.Windows.ResourceKey resourceKey;

        private SizeSnapResult.VisualCreator visualCreator;

        private PointD delta;

        /// <summary>
        /// Draws size labels for the SizeSnapResult last passed to SetSnapResult, which must be set
        /// before CreateVisual or UpdateVisual is called.
        /// </summary>
        internal class VisualCreator : mx2Q
        {
            [global::System.Runtime.CompilerServices.SpecialName]
            public SizeSnapResult GetSnapResult()
            {
                return this.snapResult;
            }

            [global::System.Runtime.CompilerServices.SpecialName]
            public void SetSnapResult(SizeSnapResult value)
            {
                this.snapResult = value;
            }

            public global::System.Windows.Media.Visual CreateVisual(BxAn context)
            {
                Canvas canvas = new Canvas();
                // The style is fetched through context.Q0Zo.qxIg with the result's resource key.
                // Anything that is not a Style becomes null, and the labels get no style.
                Style style = context.Q0Zo.qxIg(this.snapResult.GetResourceKey()) as Style;
                foreach (GxoV rectangle in this.snapResult.GetRectangles())
                {
                    ContentControl contentControl = this.CreateLabel(context, rectangle, style);
                    canvas.Children.Add(contentControl);
                }
                // All labels share the canvas's RenderTransform, which is taken from context.p05I.
                canvas.RenderTransform = context.p05I;
                return canvas;
            }

            private ContentControl CreateLabel(BxAn context, GxoV rectangle, Style style)
            {
                ContentControl contentControl = new ContentControl();
                // Every label shows the same size value; only the placement differs from one
                // rectangle to the next.
                contentControl.Content = this.GetSnapResult().GetSize();
                this.Arrange(contentControl, context, rectangle);
                contentControl.Style = style;
                return contentControl;
            }

            /// <summary>
            /// Reuses an existing Canvas by re-arranging its children, in order, against the
            /// current rectangles. An old visual that is not a Canvas, or any child that is not a
            /// Control, leads to a fresh visual instead.
            /// </summary>
            public global::System.Windows.Media.Visual UpdateVisual(BxAn context, global::System.Windows.Media.Visual oldVisual)
            {
                Canvas canvas = oldVisual as Canvas;
                if (canvas == null)
                {
                    return this.CreateVisual(context);
                }
                IEnumerator<GxoV> enumerator = this.GetSnapResult().GetRectangles().GetEnumerator();
                int index = 0;
                // Children and rectangles are paired by position until either one runs out. Only
                // size and position are refreshed here; content and style stay as they were.
                while (index < canvas.Children.Count && enumerator.MoveNext())
                {
                    UIElement element = canvas.Children[index];
                    GxoV rectangle = enumerator.Current;
                    Control control = element as Control;
                    if (control == null)
                    {
                        return this.CreateVisual(context);
                    }
                    this.Arrange(control, context, rectangle);
                    index++;
                }
                // Children beyond the number of rectangles are removed from the end. When there
                // are more rectangles than children, the extra rectangles get no label, because
                // this method adds none.
                while (index < canvas.Children.Count)
                {
                    canvas.Children.RemoveAt(canvas.Children.Count - 1);
                }
                return canvas;
            }

            /// <summary>
            /// Both corners are mapped through context.L051. The first mapped corner, from
            /// mxor.Rxoi, gives Left and Top, and width and height are the second corner minus the
            /// first. Example: corners mapped to (10, 20) and (40, 35) give a 30 by 15 label at
            /// left 10, top 20.
            /// </summary>
            private void Arrange(Control control, BxAn context, GxoV rectangle)
            {
                PointD topLeft = context.L051(mxor.Rxoi(rectangle));
                PointD bottomRight = context.L051(mxor.bxoA(rectangle));
                control.Width = bottomRight.X - topLeft.X;
                control.Height = bottomRight.Y - topLeft.Y;
                Canvas.SetTop(control, topLeft.Y);
                Canvas.SetLeft(control, topLeft.X);
            }

            private SizeSnapResult snapResult;
        }
    }
}
