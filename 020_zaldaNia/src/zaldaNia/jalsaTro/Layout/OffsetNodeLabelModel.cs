/*
 * Places a node label at a stored offset from the node's X/Y position, with the label's
 * orientation kept as an up vector in the parameter. CreateParameter turns a label box into an
 * OffsetParameter and CalculateLabelBox turns it back, so the two methods undo each other.
 */
namespace zaldaNia.jalsaTro.Layout
{
    public class OffsetNodeLabelModel : zaldaNia.jalsaTro.Layout.INodeLabelModel
    {
        public OffsetNodeLabelModel() {
        }

        public virtual object DefaultParameter {
            get {
                // Offset (-20,-20) with the public constructors' up vector (0,-1).
                return new OffsetParameter(-20, -20);
            }
        }

        
        /// <summary>
        /// Box anchor = node position + offset - height * up. Example: offset (5,30), up (0,-1),
        /// height 10 and node at (0,0) give the anchor (5,40).
        /// </summary>
        public virtual zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D labelSize, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout, object param) {
            OffsetParameter mp = (OffsetParameter) param;
            double labelHeight = labelSize.Height;
            return new zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle(mp.offsetX-labelHeight*mp.upX+nodeLayout.X,mp.offsetY-labelHeight*mp.upY+nodeLayout.Y,labelSize.Width,labelHeight,mp.upX,mp.upY);
        }
        
        public virtual zaldaNia.jalsaTro.Algorithms.DoublyLinkedList CalculateLabelPlacement(zaldaNia.jalsaTro.Layout.INodeLabelLayout nl, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout) {
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList handles = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
            // Offers a single candidate: the label's current box with its current parameter.
            handles.Add(new PlacedLabel2(nl.OrientedBox,nl.UserData,nl,false));
            return handles;
        }

        /// <summary>
        /// Stores anchor + height * up minus the node position; anchor (5,40) from the example
        /// above gives offset (5,30) again. Bounds with NaN values throw.
        /// </summary>
        public virtual object CreateParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, zaldaNia.jalsaTro.Layout.INodeLayout nodeLayout) {
            if (LayoutHelper.HasNaNValues(labelBounds)) {
                throw new System.ArgumentException("Invalid label bounds: "+labelBounds);
            }
            double upX = labelBounds.UpX;
            double upY = labelBounds.UpY;
            double lh = labelBounds.Height;
            return new OffsetParameter(labelBounds.AnchorX+lh*upX-nodeLayout.X,labelBounds.AnchorY+lh*upY-nodeLayout.Y,upX,upY);
        }


        public class OffsetParameter
        {
            /// <summary>
            /// Offset of the height-shifted anchor from the node's X/Y; upX and upY keep the
            /// label's up vector.
            /// </summary>
            internal double offsetX;

            internal double offsetY;

            internal double upX;

            internal double upY;

            public OffsetParameter() : this(0, 0) {
            }

            /// <summary>
            /// The public constructors fix the up vector at (0,-1).
            /// </summary>
            public OffsetParameter(double dx, double dy) : this(dx, dy, 0, -1) {
            }

            internal OffsetParameter(double offsetX, double offsetY, double upX, double upY) {
                this.offsetX = offsetX;
                this.offsetY = offsetY;
                this.upX = upX;
                this.upY = upY;
            }

            /// <summary>
            /// Returns the offset only, without the up vector.
            /// </summary>
            public virtual zaldaNia.jalsaTro.Algorithms.Geometry.Point2D Point {
                get {
                    return new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(offsetX, offsetY);
                }
            }

            public virtual void SetOffset(double dx, double dy) {
                offsetX = dx;
                offsetY = dy;
            }
        }
    }
}
