/*
 * Shortens one end of an edge's path so it stops at the boundary of the node or port shape it
 * attaches to and leaves room for an arrow. CropEdgePath is the entry point. It either hands off
 * to the port-shape variant or walks the path from the chosen end until it leaves the node's shape
 * or layout rectangle, and replaces the inside part with a start or end at the boundary point. It
 * then calls CropPath, which removes a further length from GetArrowCropLength, so the boundary
 * crop always comes before the arrow crop. The protected virtual methods let subclasses change the
 * crop length, hit testing, intersection and port shape.
 */
using System;

using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
    public class EdgeCropper : IEdgePathCropper
    {
        /// <summary>
        /// Shared default cropper with ExtraCropLength 0 and CropAtPort false. It wraps a private
        /// EdgeCropper in ForwardingCropper, so callers see only the interface and cannot reach the
        /// settable properties of the shared object.
        /// </summary>
        [NotNull]
        public static readonly IEdgePathCropper Instance = new ForwardingCropper();
        /// <summary>
        /// Added to every crop length, with or without an arrow; it starts at 0.
        /// </summary>
        private double extraCropLength;
        private bool cropAtPort;


        /// <summary>
        /// Removes the GetArrowCropLength distance from the chosen end, measured along the straight
        /// distances between consecutive segment points. The path is passed by ref because the
        /// source branch builds a new path, while the target branch edits it in place. The path is
        /// left as is when it is shorter than the crop length, or when its first segment is not a
        /// MoveTo (source end) or its last is not a LineTo (target end).
        /// </summary>
        public void CropPath( ref GeometryPath edgePath, bool atSource, IArrowStyle arrow )
        {
            var cropLength = GetArrowCropLength( arrow, atSource );
            // Written as a negated greater-than so that NaN also returns without cropping, just
            // like zero and negative lengths.
            if ( !( cropLength > 0 ) )
            {
                return;
            }
            if ( atSource )
            {
                var eIter = edgePath.GetCursor();
                // GetCoordinates may fill up to three x/y pairs, but only the first pair is read,
                // so each step measures the straight distance to that pair.
                var curvePoints = new double[6];
                if ( !eIter.MoveNext() )
                {
                    return;
                }
                if ( eIter.GetCoordinates( curvePoints ) != PathSegmentType.MoveTo )
                {
                    return;
                }
                double x1 = curvePoints[0], y1 = curvePoints[1];
                double remainingLength = 0;
                while ( eIter.MoveNext() )
                {
                    eIter.GetCoordinates( curvePoints );
                    double x2 = curvePoints[0], y2 = curvePoints[1];
                    double vx = x2 - x1;
                    double vy = y2 - y1;
                    var length = Math.Sqrt( vx * vx + vy * vy );
                    // Whole segments that fit inside the remaining crop are dropped by moving the
                    // start forward. A zero-length segment always lands here because the crop
                    // length is positive, so the division below never sees a length of 0. Example:
                    // with crop 10 and segments of length 6 and 8, remainingLength is 6 after the
                    // first; 6 + 8 exceeds 10, so r = 4 and the new start lies 4 units along the
                    // second segment.
                    if ( remainingLength + length <= cropLength )
                    {
                        remainingLength += length;
                        x1 = x2;
                        y1 = y2;
                    }
                    else
                    {
                        // Drops everything before the current segment. The new start is placed by
                        // building a fresh path that begins with a MoveTo at the interpolated
                        // point and then appending the rest.
                        edgePath.TruncateBefore( eIter );
                        var r = cropLength - remainingLength;
                        var croppedX = x1 + r * vx / length;
                        var croppedY = y1 + r * vy / length;
                        var truncatedPath = new GeometryPath( edgePath.Length );
                        truncatedPath.MoveTo( croppedX, croppedY );
                        truncatedPath.Append( edgePath, true );
                        edgePath = truncatedPath;
                        break;
                    }
                }
            }
            else
            {
                var eIter = edgePath.GetCursor();
                var curvePoints = new double[6];
                // The target end walks backwards from the last segment; x2/y2 is the end point of
                // each earlier segment in turn.
                if ( !eIter.MoveToLast() )
                {
                    return;
                }
                if ( eIter.GetCoordinates( curvePoints ) != PathSegmentType.LineTo )
                {
                    return;
                }
                var x1 = curvePoints[0];
                var y1 = curvePoints[1];
                double remainingLength = 0;
                while ( eIter.MovePrevious() )
                {
                    eIter.GetCoordinates( curvePoints );
                    var x2 = curvePoints[0];
                    var y2 = curvePoints[1];
                    var vx = x2 - x1;
                    var vy = y2 - y1;
                    var length = Math.Sqrt( vx * vx + vy * vy );
                    if ( remainingLength + length <= cropLength )
                    {
                        remainingLength += length;
                        x1 = x2;
                        y1 = y2;
                    }
                    else
                    {
                        // Cuts the path back at the cursor and ends it with a LineTo at the point
                        // r units from x1/y1 toward x2/y2, so no new path is built at this end.
                        edgePath.TruncateAt( eIter );
                        var r = cropLength - remainingLength;
                        var croppedX = x1 + r * vx / length;
                        var croppedY = y1 + r * vy / length;
                        edgePath.LineTo( croppedX, croppedY );
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Crops one end of an edge against the owner of its port, then applies the arrow crop.
        /// When CropAtPort is set, port-shape cropping replaces node cropping. For a node owner,
        /// the node's IShapeGeometry from Lookup is used when present, otherwise its layout
        /// rectangle. If the owner is another edge, only the arrow crop applies; any other owner
        /// leaves the path unchanged.
        /// </summary>
        public void CropEdgePath( IEdge edge, bool atSource, IArrowStyle arrow, ref GeometryPath edgePath )
        {
            if ( CropAtPort )
            {
                CropAtPortGeometry( edge, ref edgePath, atSource, arrow );
                return;
            }
            if ( atSource )
            {
                var sourceNode = edge.SourcePort.Owner as INode;
                if ( sourceNode == null )
                {
                    var ownerEdge = edge.SourcePort.Owner as IEdge;
                    if ( ownerEdge != null )
                    {
                        CropPath( ref edgePath, true, arrow );
                    }
                    return;
                }
                var geometry = sourceNode.Lookup( typeof( IShapeGeometry ) ) as IShapeGeometry;
                var eIter = edgePath.GetCursor();
                var curvePoints = new double[6];
                if ( !eIter.MoveNext() )
                {
                    return;
                }
                if ( eIter.GetCoordinates( curvePoints ) != PathSegmentType.MoveTo )
                {
                    return;
                }
                double x1 = curvePoints[0];
                double y1 = curvePoints[1];
                // A path that already starts outside the node needs no boundary crop, only the
                // arrow crop.
                if ( !IsInside( new PointD( x1, y1 ), sourceNode, geometry, edge ) )
                {
                    CropPath( ref edgePath, true, arrow );
                    return;
                }
                bool cropped = false;
                // Skips points inside the node. The first point outside marks the segment that
                // crosses the boundary, and x1/y1 holds the last point inside.
                while ( eIter.MoveNext() )
                {
                    eIter.GetCoordinates( curvePoints );
                    double x2 = curvePoints[0];
                    double y2 = curvePoints[1];
                    if ( IsInside( new PointD( x2, y2 ), sourceNode, geometry, edge ) )
                    {
                        x1 = x2;
                        y1 = y2;
                        continue;
                    }
                    edgePath.TruncateBefore( eIter );
                    PointD? ispt;
                    // When the node has a geometry, its intersection is taken directly here. An
                    // override of GetIntersection is therefore consulted on this end only when the
                    // node has no geometry, and in that case the rectangle bisection runs.
                    if ( geometry == null )
                    {
                        ispt = GetIntersection( sourceNode, geometry, edge, new PointD( x1, y1 ), new PointD( x2, y2 ) );
                    }
                    else
                    {
                        ispt = geometry.GetIntersection( new PointD( x1, y1 ), new PointD( x2, y2 ) );
                    }
                    var croppedPath = new GeometryPath( edgePath.Length );
                    // Without an intersection, the path restarts at the first point outside the
                    // node.
                    if ( !ispt.HasValue )
                    {
                        croppedPath.MoveTo( x2, y2 );
                    }
                    else
                    {
                        croppedPath.MoveTo( ispt.Value );
                    }
                    croppedPath.Append( edgePath, true );
                    edgePath = croppedPath;
                    cropped = true;
                    break;
                }
                // Every point lay inside the node, so the edge is hidden and the path is emptied;
                // no arrow crop follows.
                if ( !cropped )
                {
                    edgePath.Clear();
                    return;
                }
                // The arrow length is measured from the node boundary, which is why this runs
                // after the boundary crop.
                CropPath( ref edgePath, true, arrow );
            }
            else
            {
                var targetNode = edge.TargetPort.Owner as INode;
                if ( targetNode == null )
                {
                    var ownerEdge = edge.TargetPort.Owner as IEdge;
                    if ( ownerEdge != null )
                    {
                        CropPath( ref edgePath, false, arrow );
                    }
                    return;
                }
                var geometry = targetNode.Lookup( typeof( IShapeGeometry ) ) as IShapeGeometry;
                var eIter = edgePath.GetCursor();
                var curvePoints = new double[6];
                if ( !eIter.MoveToLast() )
                {
                    return;
                }
                if ( eIter.GetCoordinates( curvePoints ) != PathSegmentType.LineTo )
                {
                    return;
                }
                double x1 = curvePoints[0];
                double y1 = curvePoints[1];
                // Mirrors the source branch, working backwards from the last point. Here
                // GetIntersection is always called, so an override applies whether or not the node
                // has a geometry.
                if ( !IsInside( new PointD( x1, y1 ), targetNode, geometry, edge ) )
                {
                    CropPath( ref edgePath, false, arrow );
                    return;
                }
                bool cropped = false;
                while ( eIter.MovePrevious() )
                {
                    eIter.GetCoordinates( curvePoints );
                    double x2 = curvePoints[0];
                    double y2 = curvePoints[1];
                    if ( IsInside( new PointD( x2, y2 ), targetNode, geometry, edge ) )
                    {
                        x1 = x2;
                        y1 = y2;
                        continue;
                    }
                    // Truncates to the crossing segment and ends the path at the boundary point,
                    // or at the outside point when there is no intersection.
                    edgePath.TruncateAt( eIter );
                    PointD? ispt = GetIntersection( targetNode, geometry, edge, new PointD( x1, y1 ), new PointD( x2, y2 ) );
                    if ( !ispt.HasValue )
                    {
                        edgePath.LineTo( x2, y2 );
                    }
                    else
                    {
                        edgePath.LineTo( ispt.Value );
                    }
                    cropped = true;
                    break;
                }
                if ( !cropped )
                {
                    edgePath.Clear();
                    return;
                }
                CropPath( ref edgePath, false, arrow );
            }
        }


        /// <summary>
        /// Crop distance for CropPath: ExtraCropLength plus the arrow's Length and CropLength, or
        /// ExtraCropLength alone when there is no arrow. Example: extra 2, arrow length 8 and crop
        /// length 1 give 11. With no arrow and the default extra of 0, the result is 0 and CropPath
        /// does nothing.
        /// </summary>
        protected virtual double GetArrowCropLength( [CanBeNull] IArrowStyle arrow, bool atSource )
        {
            if ( arrow != null )
            {
                return ExtraCropLength + arrow.Length + arrow.CropLength;
            }
            else
            {
                return ExtraCropLength;
            }
        }

        /// <summary>
        /// Finds where the segment from inner to outer leaves the node, and a geometry answers this
        /// directly. Otherwise it searches the layout rectangle. If both points are inside it
        /// returns outer, and if both are outside it returns inner, so a boundary point is searched
        /// only when inner is inside and outer is not.
        /// </summary>
        protected virtual PointD? GetIntersection( INode node, IShapeGeometry nodeShapeGeometry, IEdge edge, PointD inner, PointD outer )
        {
            if ( nodeShapeGeometry != null )
            {
                return nodeShapeGeometry.GetIntersection( inner, outer );
            }
            if ( IsInside( inner, node, null, edge ) )
            {
                if ( IsInside( outer, node, null, edge ) )
                {
                    return outer;
                }
            }
            else if ( !IsInside( outer, node, null, edge ) )
            {
                return inner;
            }
            double distance = ( outer - inner ).VectorLength;
            // An infinite distance never drops to 0.1 by halving and would loop forever, so it
            // returns inner; NaN falls back to inner as well.
            if ( double.IsNaN( distance ) || double.IsInfinity( distance ) )
            {
                return inner;
            }
            // Bisection: the probe starts at the midpoint, and each round halves the step, moving
            // toward outer while inside and back toward inner while outside, until the distance is
            // 0.1 or less. Example: with inner (0,0), outer (10,0) and the rectangle reaching x =
            // 4, the probe moves through 5, 2.5, 3.75, 4.375, 4.0625, 3.90625, 3.984375 and
            // returns 4.0234375, which lies just past the edge.
            double dx = ( outer.X - inner.X ) / 2;
            double dy = ( outer.Y - inner.Y ) / 2;
            double x = inner.X + dx;
            double y = inner.Y + dy;
            while ( distance > 0.1 )
            {
                distance /= 2;
                dx /= 2;
                dy /= 2;
                if ( IsInside( new PointD( x, y ), node, null, edge ) )
                {
                    x += dx;
                    y += dy;
                }
                else
                {
                    x -= dx;
                    y -= dy;
                }
            }
            return new PointD( x, y );
        }

        /// <summary>
        /// Hit test for node cropping: uses the given geometry when present, otherwise containment
        /// in the node's layout rectangle after ToRectD.
        /// </summary>
        protected virtual bool IsInside( PointD location, INode node, IShapeGeometry nodeShapeGeometry, IEdge edge )
        {
            if ( nodeShapeGeometry != null )
            {
                return nodeShapeGeometry.IsInside( location );
            }
            IRectangle layout = node.Layout;
            return RectangleExtensions.ToRectD( layout ).Contains( location );
        }

        /// <summary>
        /// Port-shape version of the node crop, reached only when CropAtPort is set. Without a port
        /// geometry it falls back to the arrow crop alone. Unlike the node branch, it does not test
        /// whether the end point itself lies inside the shape; it only skips the points after it
        /// that are inside. A path lying wholly inside is cleared; otherwise the arrow crop
        /// follows.
        /// </summary>
        private void CropAtPortGeometry( IEdge edge, ref GeometryPath edgePath, bool atSource, IArrowStyle arrow )
        {
            IPort port = atSource ? edge.SourcePort : edge.TargetPort;
            IShapeGeometry portGeometry = GetPortGeometry( port );
            if ( portGeometry == null )
            {
                CropPath( ref edgePath, atSource, arrow );
                return;
            }
            if ( atSource )
            {
                var eIter = edgePath.GetCursor();
                var curvePoints = new double[6];
                if ( !eIter.MoveNext() )
                {
                    return;
                }
                if ( eIter.GetCoordinates( curvePoints ) != PathSegmentType.MoveTo )
                {
                    return;
                }
                double x1 = curvePoints[0];
                double y1 = curvePoints[1];
                bool cropped = false;
                while ( eIter.MoveNext() )
                {
                    eIter.GetCoordinates( curvePoints );
                    double x2 = curvePoints[0];
                    double y2 = curvePoints[1];
                    if ( portGeometry.IsInside( new PointD( x2, y2 ) ) )
                    {
                        x1 = x2;
                        y1 = y2;
                        continue;
                    }
                    edgePath.TruncateBefore( eIter );
                    PointD? ispt = portGeometry.GetIntersection( new PointD( x1, y1 ), new PointD( x2, y2 ) );
                    var croppedPath = new GeometryPath( edgePath.Length );
                    if ( !ispt.HasValue )
                    {
                        croppedPath.MoveTo( x2, y2 );
                    }
                    else
                    {
                        croppedPath.MoveTo( ispt.Value );
                    }
                    croppedPath.Append( edgePath, true );
                    edgePath = croppedPath;
                    cropped = true;
                    break;
                }
                if ( !cropped )
                {
                    edgePath.Clear();
                    return;
                }
                CropPath( ref edgePath, true, arrow );
            }
            else
            {
                var eIter = edgePath.GetCursor();
                var curvePoints = new double[6];
                if ( !eIter.MoveToLast() )
                {
                    return;
                }
                if ( eIter.GetCoordinates( curvePoints ) != PathSegmentType.LineTo )
                {
                    return;
                }
                double x1 = curvePoints[0];
                double y1 = curvePoints[1];
                bool cropped = false;
                while ( eIter.MovePrevious() )
                {
                    eIter.GetCoordinates( curvePoints );
                    var x2 = curvePoints[0];
                    var y2 = curvePoints[1];
                    if ( portGeometry.IsInside( new PointD( x2, y2 ) ) )
                    {
                        x1 = x2;
                        y1 = y2;
                        continue;
                    }
                    edgePath.TruncateAt( eIter );
                    var intersection = portGeometry.GetIntersection( new PointD( x1, y1 ), new PointD( x2, y2 ) );
                    if ( intersection.HasValue )
                    {
                        edgePath.LineTo( intersection.Value );
                    }
                    else
                    {
                        edgePath.LineTo( x2, y2 );
                    }
                    cropped = true;
                    break;
                }
                if ( !cropped )
                {
                    edgePath.Clear();
                    return;
                }
                CropPath( ref edgePath, false, arrow );
            }
        }

        /// <summary>
        /// Retrieves the shape of the given port.
        /// </summary>
        /// <param name="port"></param>
        /// <returns>The shape of the given port or <c>null</c> if that port does not have a custom shape.</returns>
        [CanBeNull]
        protected virtual IShapeGeometry GetPortGeometry( [NotNull] IPort port )
        {
            // This default gives no shape, so on the base class setting CropAtPort removes the
            // node boundary crop and leaves only the arrow crop.
            return null;
        }

        public double ExtraCropLength
        {
            get
            {
                return extraCropLength;
            }
            set
            {
                extraCropLength = value;
            }
        }

        /// <summary>
        /// When true, CropEdgePath crops at the port's shape from GetPortGeometry instead of the
        /// owning node's shape.
        /// </summary>
        public bool CropAtPort
        {
            get
            {
                return cropAtPort;
            }
            set
            {
                cropAtPort = value;
            }
        }

        /// <summary>
        /// Wraps a private default EdgeCropper and passes CropEdgePath straight through; neither
        /// CropPath nor the properties can be reached through it.
        /// </summary>
        private sealed class ForwardingCropper : IEdgePathCropper
        {
            private readonly EdgeCropper cropper = new EdgeCropper();

            public void CropEdgePath( IEdge edge, bool atSource, IArrowStyle arrow, ref GeometryPath edgePath )
            {
                cropper.CropEdgePath( edge, atSource, arrow, ref edgePath );
            }
        }
    }
}
