/*
 * Temporarily swaps a graph's node-bounds and edge-path data providers for wrappers that rotate or
 * mirror each value as it is read, then puts the captured providers back. Call the three-argument
 * a before the work that needs oriented geometry, and the one-argument a afterwards. The static a
 * does the point mapping for both wrappers, and it is the only place where orientation codes are
 * interpreted.
 */
using System;
using zaldaNia.Geometry;
using qAP9;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Annotations;
using zaldaNia.Canvas;
using zaldaNia.Collections;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph.Styles;
using zaldaNia.Graph;
using zaldaNia.Layout;
using zaldaNia.Layout.Organic.Simple;
using zaldaNia.Layout.Organic;
using zaldaNia.Layout.Orthogonal;
using zaldaNia.Layout.Router.GenericLabeling;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Layout.Router.PolylineRouterUtil;
using zaldaNia.Layout.Router.YGraph;
using zaldaNia.Layout.Tree;
using zaldaNia.Layout.YLayoutGraphAdapters;
using zaldaNia.Layout.YProps;

namespace qAP9 {
    internal class qVzj {
        private IDataProvider originalNodeBounds;

        private IDataProvider originalEdgePaths;

        /// <summary>
        /// Only a non-zero orientation replaces anything. A provider absent from the graph is left
        /// absent and is not restored later.
        /// </summary>
        internal virtual void a(LqyC graph, YqQ4 orientation, Wqzp mirrorMask) {
            if ((sbyte)orientation != 0) {
                originalNodeBounds = graph.ijb7(rlDQ.Wl8Y);
                if (originalNodeBounds != null) {
                    graph.ujeh(rlDQ.Wl8Y, new OrientedBoundsProvider(originalNodeBounds, (sbyte)orientation, (int)mirrorMask));
                }

                originalEdgePaths = graph.ijb7(rlDQ.Xl8u);
                if (originalEdgePaths != null) {
                    graph.ujeh(rlDQ.Xl8u, new OrientedPathProvider(originalEdgePaths, (sbyte)orientation, (int)mirrorMask));
                }
            }
        }

        /// <summary>
        /// Reinstates the providers captured by the three-argument overload. Its fields are not
        /// cleared, so it restores whatever was captured last.
        /// </summary>
        internal virtual void a(LqyC graph) {
            if (originalNodeBounds != null) {
                graph.ujeh(rlDQ.Wl8Y, originalNodeBounds);
            }

            if (originalEdgePaths != null) {
                graph.ujeh(rlDQ.Xl8u, originalEdgePaths);
            }
        }

        /// <summary>
        /// Maps a point by quarter turns (codes 0 to 3) when unmirrored, or by the mirrored
        /// variants otherwise. For example, (2, 1) under code 1 unmirrored becomes (-1, 2). Any
        /// other code throws.
        /// </summary>
        internal static fhpl a(double x, double y, YqQ4 orientation, Wqzp mirrorMask) {
            if (!IsMirrored(orientation, mirrorMask)) {
                switch ((sbyte)orientation) {
                    case 0:
                        return new fhpl(x, y);
                    case 1:
                        return new fhpl(-y, x);
                    case 2:
                        return new fhpl(-x, -y);
                    case 3:
                        return new fhpl(y, -x);
                    default:
                        throw new System.InvalidOperationException("Illegal orientation");
                }
            }

            switch ((sbyte)orientation) {
                case 0:
                    return new fhpl(-x, y);
                case 2:
                    return new fhpl(x, -y);
                case 1:
                    return new fhpl(y, x);
                case 3:
                    return new fhpl(-y, -x);
                default:
                    throw new System.InvalidOperationException("Illegal orientation");
            }
        }

        private static bool IsMirrored(YqQ4 orientation, Wqzp mirrorMask) {
            return NAB6.yABB(orientation, mirrorMask);
        }
        private class OrientedBoundsProvider : DataProviderBase {
            private readonly IDataProvider inner;

            private readonly sbyte orientation;

            private readonly int mirrorMask;

            internal OrientedBoundsProvider(IDataProvider b, sbyte c, int d) {
                inner = b;
                orientation = c;
                mirrorMask = d;
            }

            /// <summary>
            /// Any inner value that is not a vAxE, including null, yields null rather than an
            /// exception.
            /// </summary>
            public override object Get(object b) {
                if (inner.Get(b) is vAxE) {
                    vAxE bounds = (vAxE)inner.Get(b);
                    return Transform(bounds);
                }

                return null;
            }

            /// <summary>
            /// Maps the center rather than the corner, because a rotation moves the corner to a
            /// different side. Width and height swap for codes 1 and 3. For example, (0, 0, 4, 2)
            /// under code 1 unmirrored has center (2, 1), which maps to (-1, 2). The size becomes 2
            /// by 4, so the result is (-2, 0, 2, 4).
            /// </summary>
            private vAxE Transform(vAxE bounds) {
                fhpl center = qVzj.a(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height * 0.5, (YqQ4)orientation, (Wqzp)mirrorMask);
                double width;
                double height;
                if (orientation == 1 || orientation == 3) {
                    width = bounds.Height;
                    height = bounds.Width;
                } else {
                    width = bounds.Width;
                    height = bounds.Height;
                }

                return new vAxE(center.X - width * 0.5, center.Y - height * 0.5, width, height);
            }
        }

        private class OrientedPathProvider : DataProviderBase {
            private readonly IDataProvider inner;

            private readonly sbyte orientation;

            private readonly int mirrorMask;

            internal OrientedPathProvider(IDataProvider b, sbyte c, int d) {
                inner = b;
                orientation = c;
                mirrorMask = d;
            }

            /// <summary>
            /// As with bounds, a non-mhpm value yields null.
            /// </summary>
            public override object Get(object b) {
                if (inner.Get(b) is mhpm) {
                    mhpm path = (mhpm)inner.Get(b);
                    return Transform(path);
                }

                return null;
            }

            private mhpm Transform(mhpm path) {
                // The array is sized by EhpF(), and the cursor is advanced with fj57 until vj5N
                // reports false, each point mapped in order into the new path.
                fhpl[] points = new fhpl[path.EhpF()];
                int index = 0;
                qhmN cursor = path.Points();
                while (true) {
                    if (!cursor.vj5N()) {
                        break;
                    }

                    fhpl point = cursor.CjDf;
                    points[index++] = qVzj.a(point.X, point.Y, (YqQ4)orientation, (Wqzp)mirrorMask);
                    cursor.fj57();
                }

                return new mhpm(points);
            }
        }
    }
}
