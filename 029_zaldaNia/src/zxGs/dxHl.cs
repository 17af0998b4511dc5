/*
 * Keeps a point that follows drag moves and returns to its start when a drag is cancelled, along
 * with a cursor and a type value that callers can read and replace. HandleMove writes the new
 * position into the stored location and CancelDrag writes the original one back, both through the
 * protected a(PointD). The other drag callbacks are empty, so subclasses override them to react.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.ViewLayers;
using Brush = System.Windows.Media.Brush;
using Pen = System.Windows.Media.Pen;

namespace zxGs
{
    internal class dxHl : sxO6, Gx5F {
        /// <summary>
        /// Stored as passed in, not copied, so writes made during a drag land directly on the
        /// caller's object.
        /// </summary>
        private readonly jxOa location;
        private Cursor cursor;
        private nxHS handleType;

        public dxHl(jxOa location, nxHS handleType = nxHS.Default, Cursor cursor = null) {
            this.location = location;
            this.cursor = cursor;
            this.handleType = handleType;
        }

        public virtual jxy3 Location {
            get { return location; }
        }

        public virtual Cursor N0Z4() {
            return cursor;
        }

        public virtual void a(Cursor value) {
            cursor = value;
        }

        public virtual void e0Z9(f3bg context) {
        }

        public virtual void InitializeDrag(ex9E context) {
        }

        /// <summary>
        /// Writes both coordinates only when at least one of them differs, so moving to the current
        /// position leaves the location untouched.
        /// </summary>
        protected virtual void a(PointD newLocation) {
            double x = newLocation.X;
            double y = newLocation.Y;
            if (location.X != x || location.Y != y) {
                location.X = x;
                location.Y = y;
            }
        }

        public virtual void HandleMove(ex9E context, PointD originalLocation, PointD newLocation) {
            a(newLocation);
        }

        public virtual void CancelDrag(ex9E context, PointD originalLocation) {
            a(originalLocation);
        }

        public virtual void DragFinished(ex9E context, PointD originalLocation, PointD newLocation) {
        }

        public virtual nxHS KSUI() {
            return handleType;
        }

        public virtual void a(nxHS value) {
            handleType = value;
        }
    }
}
