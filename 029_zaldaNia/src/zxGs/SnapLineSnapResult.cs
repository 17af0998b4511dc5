/*
 * A snap result tied to a snap line. It holds the line, the point and object snapped to, and a
 * delta to add to a location. It applies that delta to a VVOM state along X, Y or both, as its
 * nx2X type says. A result without a snap line neither snaps nor counts as snapped. Its visual
 * comes from a single SnapLineSnapResultVisualCreator that is pointed back at this result each
 * time it is requested.
 */
using System.Runtime.CompilerServices;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class SnapLineSnapResult : Ix2O
    {
        /// <summary>
        /// Takes a full two-dimensional delta and snaps in both directions unless another type is
        /// given.
        /// </summary>
        public SnapLineSnapResult(double weight, PointD delta, [CanBeNull] object tag, [CanBeNull] SnapLine snapLine, PointD snapPoint, [CanBeNull] object snappedObject, nx2X snapType = nx2X.Both)
        {
            this.snapType = snapType;
            this.nx2U(weight);
            this.SetDelta(delta);
            base.Tag = tag;
            this.SetSnapLine(snapLine);
            this.SetSnapPoint(snapPoint);
            this.SetSnappedObject(snappedObject);
        }

        /// <summary>
        /// Takes a scalar delta and places it across the line: on X for a vertical line, on Y
        /// otherwise. Example: a vertical line with delta 3 gives (3, 0), while a horizontal line
        /// or no line gives (0, 3). With no line, however, the result never snaps.
        /// </summary>
        internal SnapLineSnapResult(double weight, double delta, [CanBeNull] object tag, [CanBeNull] OrthogonalSnapLine snapLine, PointD snapPoint, [CanBeNull] object snappedObject, nx2X snapType)
        {
            this.snapType = snapType;
            this.nx2U(weight);
            this.SetDelta(((snapLine != null && snapLine.Orientation == eVO7.Vertical)
                ? new PointD(delta, 0.0)
                : new PointD(0.0, delta)));
            base.Tag = tag;
            this.SetSnapLine(snapLine);
            this.SetSnapPoint(snapPoint);
            this.SetSnappedObject(snappedObject);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public SnapLine GetSnapLine()
        {
            return this.snapLine;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetSnapLine(SnapLine value)
        {
            this.snapLine = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public PointD GetSnapPoint()
        {
            return this.snapPoint;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetSnapPoint(PointD value)
        {
            this.snapPoint = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public object GetSnappedObject()
        {
            return this.snappedObject;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetSnappedObject(object value)
        {
            this.snappedObject = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public PointD GetDelta()
        {
            return this.delta;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        protected void SetDelta(PointD value)
        {
            this.delta = value;
        }

        public override mx2Q GetVisualCreator()
        {
            if (this.visualCreator == null)
            {
                this.visualCreator = new SnapLineSnapResultVisualCreator();
            }
            this.visualCreator.uv(this);
            return this.visualCreator;
        }

        /// <summary>
        /// Only the axis the type names is written. X sets only the X coordinate and its flag, Y
        /// sets only Y, and Both replaces the whole location and sets both flags. None or any other
        /// value leaves the state unchanged. Example: type X, location (10, 20), delta (5, 7) sets
        /// X to 15 and leaves Y alone.
        /// </summary>
        public override void Snap(PointD location, VVOM state)
        {
            if (this.GetSnapLine() == null)
            {
                return;
            }
            nx2X type = this.snapType;
            if (type == nx2X.X)
            {
                state.xVOb(location.X + this.GetDelta().X);
                return;
            }
            if (type != nx2X.Y)
            {
                if (type == nx2X.None)
                {
                    return;
                }
                if (type != nx2X.Both)
                {
                    return;
                }
                state.HVOR(location + this.GetDelta());
                return;
            }
            else
            {
                state.dVOB(location.Y + this.GetDelta().Y);
                return;
            }
        }

        /// <summary>
        /// Mirrors Snap. For X or Y, the state must carry that axis's flag and match location plus
        /// delta on that axis exactly. For Both, the state's flags must equal Both and the whole
        /// location must match. None and other values never count as snapped.
        /// </summary>
        public override bool IsSnapped(PointD location, VVOM state)
        {
            if (this.GetSnapLine() == null)
            {
                return false;
            }
            nx2X type = this.snapType;
            if (type == nx2X.None)
            {
                return false;
            }
            if (type != nx2X.Both)
            {
                if (type != nx2X.Y)
                {
                    if (type != nx2X.X)
                    {
                        return false;
                    }
                    if ((state.KVOK() & nx2X.X) == nx2X.None)
                    {
                        return false;
                    }
                    return state.Location.X == location.X + this.GetDelta().X;
                }
                else
                {
                    if ((state.KVOK() & nx2X.Y) == nx2X.None)
                    {
                        return false;
                    }
                    return state.Location.Y == location.Y + this.GetDelta().Y;
                }
            }
            else
            {
                if (state.KVOK() != nx2X.Both)
                {
                    return false;
                }
                return state.Location == location + this.GetDelta();
            }
        }

        /// <summary>
        /// Created on first use by GetVisualCreator and reused for later calls.
        /// </summary>
        private hVO9 visualCreator;

        private readonly nx2X snapType;

        private SnapLine snapLine;

        private PointD snapPoint;

        private object snappedObject;

        private PointD delta;
    }
}
