using System;
using System.Reflection;
using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Utils;
using zaldaNia.Utils;

namespace zaldaNia.Graph.LabelModels
{
    /// <summary>
    /// A <see cref="ILabelModelParameterFinder"/> for use in combination with implementations of <see cref="ILabelModel"/>
    /// that are solely capable of calculating their <see cref="ILabelModelParameter"/> from the label position e.g.
    /// <see cref="FreeNodeLabelModel"/>.
    /// </summary>
    [Obfuscation( StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false )]
    class SmartNodeLabelModelParameterFinder : ILabelModelParameterFinder
    {
        /// <summary>
        /// Returns an <see cref="ILabelModelParameter"/> situated on the node so that its location is as near
        /// as possible to the desired <see cref="IOrientedRectangle"/>.
        /// </summary>
        /// <param name="label">The label that should be placed.</param>
        /// <param name="model">The model to use.</param>
        /// <param name="layout">The desired orientation and position.</param>
        /// <exception cref="ArgumentException">Thrown if the label's owner is not a node or
        /// if the given model is not assignment-compatible with FreeNodeLabelModel.</exception>
        public ILabelModelParameter FindBestParameter( ILabel label, ILabelModel model, IOrientedRectangle layout )
        {
            // Offsets and ratios are computed against the owner's box, so the owner must be a
            // node.
            var owner = label.Owner as INode;
            if( owner == null )
            {
                throw new ArgumentException( "The owner needs to be a node.", "label" );
            }
            var lm = model as FreeNodeLabelModel;
            if( lm == null )
            {
                throw new ArgumentException( "The label model must be a FreeNodeLabelModel", "model" );
            }
            // The desired rectangle is resized to the label's preferred size around its own
            // center, so the size the caller dragged never changes the result.
            return GetSmartNodeLabelModelParameter( lm, owner.Layout.ToRectD(), GetOrientedLabelBounds( layout, label.PreferredSize ) );
        }

        internal static ILabelModelParameter GetSmartNodeLabelModelParameter( FreeNodeLabelModel labelModel,
                                                                              RectD nodeLayout, IOrientedRectangle layout )
        {
            var layoutRect = layout.GetBounds();
            var labelPosX = GetCoordinate( nodeLayout.X, ( nodeLayout.X + nodeLayout.Width ), layoutRect.X,
                                           ( layoutRect.X + layoutRect.Width ) );
            var labelPosY = GetCoordinate( nodeLayout.Y, ( nodeLayout.Y + nodeLayout.Height ), layoutRect.Y,
                                           ( layoutRect.Y + layoutRect.Height ) );

            return GetModelParameter( labelModel, nodeLayout, layout, new PointD( labelPosX, labelPosY ) );
        }

        internal static ILabelModelParameter GetModelParameter( FreeNodeLabelModel labelModel, RectD nodeLayout,
                                                                IOrientedRectangle layout, PointD labelCenter )
        {
            var offsets = GetOffsets( labelCenter, nodeLayout );
            var modelPosition = GetModelParameterPosition( labelCenter, layout );
            // The angle is measured from the default up vector (0, -1), which gives an angle of 0.
            var angle = Math.Atan2( layout.UpX, -layout.UpY );
            // PointD.Origin is the node-side offset; all extra distance is already carried by the
            // offsets computed from the node.
            return labelModel.CreateParameter( offsets[0], offsets[1], modelPosition, PointD.Origin, angle );
        }

        /// <summary>
        /// Reduces one axis to a single coordinate. A label edge within 0.0001 of a node edge or
        /// the node center snaps to that value. Otherwise the label center is used, except when the
        /// whole label lies beyond the node: then the label edge nearest the node is used. For node
        /// 0..100: label 100..130 gives 100, label 120..140 gives 120, label 90..130 gives 110.
        /// </summary>
        private static double GetCoordinate( double coordinate1, double coordinate2, double layoutCoordinate1,
                                             double layoutCoordinate2 )
        {
            // Node edges are tested before the node center, so with equal distances an edge wins.
            if( Math.Abs( layoutCoordinate1 - coordinate1 ) < 0.0001 ||
                Math.Abs( layoutCoordinate2 - coordinate1 ) < 0.0001 )
                return coordinate1;
            if( Math.Abs( layoutCoordinate1 - coordinate2 ) < 0.0001 ||
                Math.Abs( layoutCoordinate2 - coordinate2 ) < 0.0001 )
                return coordinate2;

            var mid1 = ( coordinate1 + coordinate2 )/2;
            if( Math.Abs( layoutCoordinate1 - mid1 ) < 0.0001 || Math.Abs( layoutCoordinate2 - mid1 ) < 0.0001 )
                return mid1;

            var mid2 = ( layoutCoordinate1 + layoutCoordinate2 )/2;

            // move to layout if beyond
            if( mid2 > coordinate2 )
                return ( layoutCoordinate1 > coordinate2 ) ? layoutCoordinate1 : mid2;
            if( mid2 < coordinate1 )
                return ( layoutCoordinate2 < coordinate1 ) ? layoutCoordinate2 : mid2;

            return mid2;
        }

        // finds the relative coordinates in the oriented rectangle based on the given absolute coordinates
        private static PointD GetModelParameterPosition( PointD absoluteCoordinate, IOrientedRectangle layout )
        {
            // The width ratio is taken from the anchor and the height ratio from the opposite
            // anchor, the corner diagonal from the anchor.
            var oppositeAnchor = layout.GetOppositeAnchorLocation();

            // special case that upvector is parallel to coordinate axes
            if( Math.Abs( layout.UpX ) < 0.0001 )
            {
                var end = GetLabelToNodeAnchorVector( layout );
                return new PointD( GetRatio( absoluteCoordinate.X, layout.AnchorX, end.X ),
                                   GetRatio( absoluteCoordinate.Y, oppositeAnchor.Y, layout.AnchorY ) );
            }

            var dx = layout.UpX;
            var dy = layout.UpY;
            var x = absoluteCoordinate.X - oppositeAnchor.X;
            var y = absoluteCoordinate.Y - oppositeAnchor.Y;

            // apply inverse matrix of layout (that is transform the point into the "world space" of the layout)
            var px = -dy*( absoluteCoordinate.X - layout.AnchorX ) + dx*( absoluteCoordinate.Y - layout.AnchorY );
            var py = -dx*x - dy*y;

            //ratios are distance divided by height/width
            return new PointD( px/layout.Width, py/layout.Height );
        }

        /// <summary>
        /// The result is not clamped, so a value outside the start-to-end range gives a ratio below
        /// 0 or above 1. Equal start and end divide by zero.
        /// </summary>
        private static double GetRatio( double value, double start, double end )
        {
            return ( value - start )/( end - start );
        }

        // calculates the ratio inside the node and the offset beyond its borders for the given position
        private static PointD[] GetOffsets( PointD positionCoordinates, RectD nodeLayout )
        {
            var nodeAnchor = nodeLayout.GetTopLeft();
            var modelPos = positionCoordinates - nodeAnchor;

            double leftOffset, topOffset, rightOffset, bottomOffset;
            // left/right
            GetDistance( modelPos.X, nodeLayout.Width, out topOffset, out bottomOffset );
            // top/bottom
            GetDistance( modelPos.Y, nodeLayout.Height, out leftOffset, out rightOffset );
            // The first point holds the ratios inside the node and the second holds the absolute
            // offsets beyond its borders, which is the order CreateParameter receives them in.
            return new[] {new PointD( topOffset, leftOffset ), new PointD( bottomOffset, rightOffset )};
        }

        /// <summary>
        /// Splits a coordinate into a ratio clamped to 0..1 plus the overshoot beyond the border.
        /// For max 100: a=25 gives (0.25, 0), a=-10 gives (0, -10), a=130 gives (1, 30).
        /// </summary>
        private static void GetDistance( double a, double max, out double off1, out double off2 )
        {
            if( a < 0 )
            {
                off1 = 0;
                off2 = a;
            }
            else if( a > max )
            {
                off1 = 1;
                off2 = a - max;
            }
            else
            {
                off1 = a/max;
                off2 = 0;
            }
        }

        /// <summary>
        /// Gives the anchor moved one width along the rectangle's width direction, that is, the
        /// width end of the anchor's bottom edge.
        /// </summary>
        private static PointD GetLabelToNodeAnchorVector( IOrientedRectangle layout )
        {
            var h = layout.Width;
            return new PointD( layout.AnchorX - layout.UpY*h,
                               layout.AnchorY + layout.UpX*h );
        }

        private static OrientedRectangle GetOrientedLabelBounds( IOrientedRectangle layout, SizeD size )
        {
            var labelLayout = new OrientedRectangle(layout)
            {
                Width = size.Width,
                Height = size.Height
            };
            labelLayout.SetCenter(layout.GetCenter());
            return labelLayout;
        }
    }
}
