/*
 * Places an edge label in polar coordinates around the edge's source point: a radius, an angle
 * measured from the direction of the edge's first segment, and the label's own rotation.
 * CreateParameter measures these values from an existing label box. CalculateLabelBox rebuilds the
 * box from them, and both find the source point and the segment direction the same way, so a label
 * keeps its position relative to the edge's first segment when that segment turns.
 */
namespace zaldaNia.jalsaTro.Layout
{
    public class PolarEdgeLabelModel : zaldaNia.jalsaTro.Layout.IEdgeLabelModel
    {
        public PolarEdgeLabelModel() {
        }

        public virtual object DefaultParameter {
            get {
                // Radius 20, theta 20 and rotation 0; theta is in radians, as the Atan2 results it
                // is compared with.
                return new PolarParameter(20,20,0);
            }
        }

        
        public virtual object CreateParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceNode, zaldaNia.jalsaTro.Layout.INodeLayout targetNode) {
            if (LayoutHelper.HasNaNValues(labelBounds)) {
                throw new System.ArgumentException("Invalid label bounds: "+labelBounds);
            } else {
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D source = edgeLayout.SourcePoint;
                // SourcePoint is added to the node's center, so it is read as an offset from that
                // center and turned into an absolute point.
                source = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(source.X+sourceNode.X+sourceNode.Width*0.5, source.Y+sourceNode.Y+sourceNode.Height*0.5);
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D target;
                // The first segment ends at the first bend when there is one; only without bends
                // is the target port used, again as an offset from the target node's center.
                if (edgeLayout.GetPointCount()==0){
                    target = edgeLayout.TargetPoint;
                    target = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(target.X+targetNode.X+targetNode.Width*0.5, target.Y+targetNode.Y+targetNode.Height*0.5);
                }else{
                    target = edgeLayout.GetPoint(0);
                }
                double edgeAngle = this.CalculateAngle(source,target);
                zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD labelBb = labelBounds.BoundingBox;
                // The center of the label's axis-parallel bounding box is used, so the label's
                // rotation does not move the reference point.
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D labelCenter = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(labelBb.X+labelBb.Width*0.5,labelBb.Y+labelBb.Height*0.5);
                double thetaLabelCenter = this.CalculateAngle(source,labelCenter);
                // Theta is kept relative to the edge direction. Example: edge angle 0 and label
                // center at source + (0,10) give atan2(10,0) = π/2, so theta is π/2 and the radius
                // is 10.
                double thetaFixedPoint = thetaLabelCenter-edgeAngle;
                double dx = labelCenter.X-source.X;
                double dy = labelCenter.Y-source.Y;
                double radius;
                // The radius is 0 when the label center coincides with the source point.
                if (dx!=0||dy!=0){
                    radius = System.Math.Sqrt(dx*dx+dy*dy);
                } else {
                    radius = 0.0d;
                }
                // The label's own rotation is stored apart from theta and does not enter the
                // position math.
                return this.CreateParameter(radius,thetaFixedPoint,labelBounds.Angle);
            }
        }

        private object CreateParameter(double radius, double theta, double angle) {
            return new PolarParameter(radius,theta,angle);
        }

        /// <summary>
        /// Direction from one point to another in radians, from Atan2; coincident points give 0.
        /// </summary>
        private double CalculateAngle(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D from, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D to) {
            double dx = to.X-from.X;
            double dy = to.Y-from.Y;
            double theta;
            if (dx!=0||dy!=0){
                theta = System.Math.Atan2(dy,dx);
            } else {
                theta = 0.0d;
            }
            return theta;
        }

        public virtual  zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D labelSize, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceNode, zaldaNia.jalsaTro.Layout.INodeLayout targetNode, object param) {
            zaldaNia.jalsaTro.Algorithms.Geometry.Point2D source = edgeLayout.SourcePoint;
            source = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(source.X+sourceNode.X+sourceNode.Width*0.5, source.Y+sourceNode.Y+sourceNode.Height*0.5);
            zaldaNia.jalsaTro.Algorithms.Geometry.Point2D target;
            PolarParameter theModelParameter;
            if (edgeLayout.GetPointCount()==0){
                target = edgeLayout.TargetPoint;
                target = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(target.X+targetNode.X+targetNode.Width*0.5, target.Y+targetNode.Y+targetNode.Height*0.5);
            }else{
                target = edgeLayout.GetPoint(0);
            }
            double edgeAngle = this.CalculateAngle(source,target);
            // A null parameter falls back to DefaultParameter.
            if (param == null) {
                theModelParameter = (PolarParameter) DefaultParameter;
                
            } else {
                theModelParameter = (PolarParameter) param;
            }
            PolarParameter mp = theModelParameter;
            
            // Reverses CreateParameter: the edge direction plus the stored theta gives the
            // direction from the source to the label center. Example: edge angle 0, theta π/2,
            // radius 10 and source (0,0) give the center (0,10).
            double finalAngle = edgeAngle+mp.theta2;
            double dx = System.Math.Cos(finalAngle);
            double dy = System.Math.Sin(finalAngle);
            // The box is rotated first so the size of its bounding box is known. point is that
            // box's upper-left corner, and adding half the size back puts the center exactly at
            // source + radius * (cos, sin).
            zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds = new zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle(0,0,labelSize.Width,labelSize.Height);
            labelBounds.Angle = mp.Angle;
            zaldaNia.jalsaTro.Algorithms.Geometry.RectangleD bb = labelBounds.BoundingBox;
            zaldaNia.jalsaTro.Algorithms.Geometry.Point2D point = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(source.X+dx*mp.radius-bb.Width*0.5,source.Y+dy*mp.radius-bb.Height*0.5);
            labelBounds.SetCenter(point.XValue+bb.Width*0.5, point.YValue+bb.Height*0.5);
            return labelBounds;
        }

        public virtual zaldaNia.jalsaTro.Algorithms.DoublyLinkedList CalculateLabelPlacement(zaldaNia.jalsaTro.Layout.IEdgeLabelLayout label, zaldaNia.jalsaTro.Layout.IEdgeLayout edgeLayout, zaldaNia.jalsaTro.Layout.INodeLayout sourceNode, zaldaNia.jalsaTro.Layout.INodeLayout targetNode) {
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList handles = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
            // Offers a single candidate: the label's current box and parameter.
            handles.Add(new PlacedLabelWithOwner(label.OrientedBox,label.UserData,label));
            return handles;
        }

        public class PolarParameter
        {
            internal double radius;

            /// <summary>
            /// Angle from the edge direction, in radians.
            /// </summary>
            internal double theta2;

            internal double angle;

            /// <summary>
            /// Radius 50, theta 0, rotation 0.
            /// </summary>
            public PolarParameter() : this(50.0d, 0.0d) {
            }

            public PolarParameter(double radius, double theta) : this(radius, theta, 0.0d) {
            }

            public PolarParameter(double radius, double theta, double angle) {
                this.radius = radius;
                theta2 = theta;
                this.angle = angle;
            }

            public virtual double Angle {
                get {
                    return angle;
                }
                set {
                    angle = value;
                }
            }

            /// <summary>
            /// Returns radius and theta as the pair (X, Y), not a Cartesian point.
            /// </summary>
            public virtual zaldaNia.jalsaTro.Algorithms.Geometry.Point2D Point {
                get {
                    return new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(radius, theta2);
                }
            }

            public virtual void SetRadiusAndTheta(double radius, double theta) {
                this.radius = radius;
                theta2 = theta;
            }

            public override string ToString() {
                
                // Converts theta to degrees for the text; the field itself stays in radians.
                return GetType()+" radius="+radius+"  theta(deg)="+zaldaNia.jalsaTro.Algorithms.Geometry.AngleConverter.ToDegrees(theta2);
            }
        }
    }
}
