using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zaldaNia.Markup.Common;
using zxGs;

namespace zaldaNia.Graph.LabelModels
{
    /// <summary>
    /// An edge label model that places a label relative to the straight line between the source and target port
    /// of the edge, using a ratio along that line, a distance from it and a rotation angle.
    /// </summary>
    [GraphMLAttribute(Name = "FreeEdgeLabelModel")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public class FreeEdgeLabelModel : Sxs8, Rxs3, VxaX
    {

        /// <summary>
        /// Shared instance whose EdgeRelativeAngle stays false and cannot be set.
        /// </summary>
        [SingletonSerialization(ContainerTypes = new[] {typeof(FreeEdgeLabelModel)})]
        [System.ComponentModel.DisplayName(nameof(FreeEdgeLabelModel))]
        private class SharedFreeEdgeLabelModel : FreeEdgeLabelModel
        {

            /// <summary>
            /// Gets or sets a property that controls whether to take the edge orientation into account or not.
            /// </summary>
            public override bool EdgeRelativeAngle
            {
                get => base.EdgeRelativeAngle;
                set => throw new NotSupportedException("Cannot change the value for the unmodifiable shared instance.");
            }
        }

        private class FreeEdgeLabelModelParameter : Q3Ae<FreeEdgeLabelModel>, YxLp
        {
            private readonly double distance;
            private readonly double angle;
            private readonly double ratio;

            public FreeEdgeLabelModelParameter(FreeEdgeLabelModel owner, double ratio, double distance, double angle) : base(owner)
            {
                this.distance = distance;
                this.angle = angle;
                this.ratio = ratio;
            }

            bool YxLp.B0yf(exai context, object value)
            {
                return true;
            }

            MarkupExtension YxLp.d0yd(exai context, object value)
            {
                var model = G0Lv();
                // The shared instance is written as null so loading restores it through the
                // fallback.
                return new FreeEdgeLabelModelParameterExtension(ratio, distance, angle, model == FreeEdgeLabelModel.Instance ? null : (Rxs3) model);
            }

            public override void B0Nw(FreeEdgeLabelModel model, sxyv label, Q3OG layout)
            {
                if (!(label.Owner is txO9 edge))
                {
                    // A width and height of -1 mark the layout as invalid when the owner is not an
                    // edge.
                    layout.Width = layout.Height = -1;
                    return;
                }

                PointD srcLoc = Xx6i.yxvw(edge.SourcePort);
                PointD tgtLoc = Xx6i.yxvw(edge.TargetPort);

                double dx = tgtLoc.X - srcLoc.X;
                double dy = tgtLoc.Y - srcLoc.Y;
                var d = Math.Sqrt(dx * dx + dy * dy);
                // Position along the line: with source (0,0), target (100,0) and ratio 0.25, x is
                // 25.
                var x = srcLoc.X + dx * ratio;
                var y = srcLoc.Y + dy * ratio;
                // Coincident ports give no direction; the unit x axis is used and ratio becomes an
                // x offset in world units.
                if (d <= 0)
                {
                    dx = 1.0;
                    x = srcLoc.X + ratio;
                    dy = 0.0;

                }
                else
                {
                    dx /= d;
                    dy /= d;
                }
                // Moves along the left-hand normal (-dy, dx); e.g. direction (1,0) and distance 10
                // adds 10 to y.
                x += -dy * distance;
                y += dx * distance;

                double rotation = angle;
                if (model.EdgeRelativeAngle)
                {
                    // Adds the edge direction, so the angle is measured from the edge rather than
                    // the x axis.
                    rotation += Math.Atan2(dy, dx);
                }

                // Up vector for a rotation r is (sin r, -cos r); r = 0 gives (0,-1), pointing up
                // on screen.
                layout.P0LQ(Math.Sin(rotation), -Math.Cos(rotation));
                layout.Width = label.PreferredSize.Width;
                layout.Height = label.PreferredSize.Height;

                var n = new PointD(x, y);
                G3OP.s3O3(layout, n);
            }

            public override bool S0L2(sxyv label)
            {
                return label.Owner is txO9;
            }

            public override object Clone()
            {
                return this; //immutable
            }
        }

        private bool edgeRelativeAngle = false;

        /// <summary>
        /// Gets or sets a property that controls whether to take the edge orientation into account or not.
        /// </summary>
        [GraphMLAttribute(Name = "EdgeRelativeAngle")]
        [DefaultValue(false)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public virtual bool EdgeRelativeAngle
        {
            get => edgeRelativeAngle;
            set => edgeRelativeAngle = value;
        }

        /// <summary>
        /// Calculates the layout for the specified edge label.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="param">The position to be used.</param>
        /// <returns></returns>
        public qxot R0LH(sxyv label, Tx8L param)
        {
            // Initial size and up vector are placeholders; the parameter overwrites them or marks
            // the layout invalid.
            var layout = new m3lT(0, 0, 10, 10, 0, -1);
            ((Q3Ae<FreeEdgeLabelModel>) param).B0Nw(this, label, layout);
            return layout;
        }

        /// <summary>
        /// Returns the default parameter.
        /// </summary>
        /// <returns></returns>
        public Tx8L V0LJ()
        {
            return qVHZ();
        }

        /// <summary>
        /// Returns <see cref="hx8r.ix82">hx8r.ix82</see> to indicate that no context exists for the given parameter.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns><see cref="hx8r.ix82">NO_CONTEXT</see>.</returns>
        public virtual VxaX GetContext(sxyv label, Tx8L parameter)
        {
            return hx8r.ix82;
        }

        /// <summary>
        /// Instance of this model.
        /// </summary>
        [GraphMLAttribute(Name = "Instance")]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [Fxfb]
        public static readonly FreeEdgeLabelModel Instance = new SharedFreeEdgeLabelModel();

        /// <summary>
        /// Creates a new label model parameter instance for this model.
        /// </summary>
        /// <param name="ratio">The x position of the desired position in the edge path as a value between 0 and 1.</param>
        /// <param name="distance">The distance of the label from the edge path.</param>
        /// <param name="angle">The additional angle to be applied when rotating the label.</param>
		/// <returns>A new label model parameter instance for this model</returns>
        [Fxfb]
        public Tx8L qVHZ(double ratio = 0.5, double distance = 0, double angle = 0)
        {
            return new FreeEdgeLabelModelParameter(this, ratio, distance, angle);
        }

        /// <summary>
        /// Returns a context for the model's specific context type.
        /// </summary>
        /// <param name="type">The concrete context type.</param>
        /// <returns>a reference to the context or null if no specific context exists for this model.</returns>
        public virtual object Lookup(Type type)
        {
            if (type == typeof(Sxs8))
            {
                return this;
            }
            if (type == typeof(ExsG))
            {
                return UgCS.fgCa;
            }
            return null;
        }
        public Tx8L p04q(sxyv label, Rxs3 model, qxot layout)
        {
            // Only edge labels can be turned back into parameters; other owners throw
            // ArgumentException.
            txO9 edge = label.Owner as txO9;
            if (edge == null)
            {
                throw new ArgumentException("The owner of the label needs to be an edge.", nameof(label));
            }
            PointD sloc = Xx6i.yxvw(edge.SourcePort);
            PointD tloc = Xx6i.yxvw(edge.TargetPort);
            double sx = sloc.X;
            double dx = tloc.X - sx;
            double sy = sloc.Y;
            double dy = tloc.Y - sy;
            var elm = (FreeEdgeLabelModel)model;
            // Same fallback as layout: coincident ports use the x direction.
            if (dx == 0 && dy == 0)
            {
                dx = 1;
            }
            PointD origin = G3OP.W3Oe(layout);

            // Projects the label origin onto the source–target line to find its foot point.
            PointD targetPoint = origin.Vxy8(sloc, new PointD(dx, dy));
            double tx = targetPoint.X;
            double ty = targetPoint.Y;

            double ratio;
            // Divides by the larger component for stability; dx is never zero when dy is zero.
            if (Math.Abs(dx) > Math.Abs(dy))
            {
                ratio = (tx - sx) / dx;
            }
            else
            {
                ratio = (ty - sy) / dy;
            }

            // Inverse of the up-vector mapping: up (sin r, -cos r) gives back r.
            double angle = Math.Atan2(layout.UpX, -layout.UpY);
            if (EdgeRelativeAngle)
            {
                angle -= Math.Atan2(dy, dx);
            }

            double distance = (targetPoint - origin).VectorLength;
            double odx = origin.X - tx;
            double ody = origin.Y - ty;

            // Cross product sign says which side of the line the origin lies on; that side gets a
            // negative distance.
            bool rotated = odx * dy - dx * ody > 0;

            return elm.qVHZ(ratio, rotated ? -distance : distance, angle);
        }
    }
}
