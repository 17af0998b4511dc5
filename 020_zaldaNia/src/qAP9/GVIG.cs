/*
 * Holds one fixed bundle of values: a layout graph, one node's layout data, a 3D point and a 3D
 * direction. Each value is set once in the constructor and read back through a single-letter
 * getter. Nothing here computes, checks or changes the values.
 */
using zaldaNia.Canvas;
using ny;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;
using zaldaNia.Layout;
using zaldaNia.Layout.Organic;
using zaldaNia.Layout.Radial;
using zaldaNia.Layout.Sparse;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Lang;
using zaldaNia.Lang.Annotations;
using zaldaNia.Lang.Collections;
using zaldaNia.Utils;
using zaldaNia.Layout.Router;
using zaldaNia.Layout.Diagnostics;
using zaldaNia.Layout.Hierarchics;
using zaldaNia.Layout.Hierarchics.Incremental;
using zaldaNia.Layout.Sequence;
using zaldaNia.Layout.Organic.Remove;
using zaldaNia.Layout.Tree.Smart.Grid;
using zaldaNia.Layout.Tree.Smart;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Labeling;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;
using zaldaNia.Geometry.Routing;
using zaldaNia.Layout;
using zaldaNia.Layout.Label;
using zaldaNia.Lang;
using zaldaNia.Lang.Annotations;
using zaldaNia.Lang.Collections;
using zaldaNia.Lang.Collections.ObjectModel;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout.Tree.Smart.Grid;
using zaldaNia.Layout.Tree.Smart;
using zaldaNia.Utils;
namespace qAP9
{
    internal static class GVIG
    {
        internal class pVIP
        {
            private readonly vV8G layoutGraph;
            private readonly XV8d nodeData;
            private readonly double coordinateX;
            private readonly double coordinateY;
            private readonly double coordinateZ;
            private readonly double directionX;
            private readonly double directionY;
            private readonly double directionZ;
            /// <summary>
            /// The constructor takes the point before the direction, but the getters run the other
            /// way: c, d and e return the direction and f, g and h return the point. Keep both
            /// mappings in step when adding members.
            /// </summary>
            public pVIP(iVD8 layoutGraph, XV8d nodeData, double coordinateX, double coordinateY, double coordinateZ, double directionX, double directionY, double directionZ)
            {
                this.layoutGraph = layoutGraph; this.nodeData = nodeData; this.coordinateX = coordinateX; this.coordinateY = coordinateY; this.coordinateZ = coordinateZ; this.directionX = directionX; this.directionY = directionY; this.directionZ = directionZ;
            }
            /// <summary>
            /// a returns the graph given to the constructor and b returns the node data.
            /// </summary>
            public virtual vV8G a()
            {
                return layoutGraph;
            }
            public virtual XV8d b()
            {
                return nodeData;
            }
            /// <summary>
            /// c, d and e return the direction components in x, y, z order.
            /// </summary>
            public virtual double c()
            {
                return directionX;
            }
            public virtual double d()
            {
                return directionY;
            }
            public virtual double e()
            {
                return directionZ;
            }
            /// <summary>
            /// f, g and h return the point components in x, y, z order.
            /// </summary>
            public virtual double f()
            {
                return coordinateX;
            }
            public virtual double g()
            {
                return coordinateY;
            }
            public virtual double h()
            {
                return coordinateZ;
            }
        }
    }
}
