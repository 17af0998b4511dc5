/*
 * Works out the points where a link's source and target meet, and the link's sbyte kind decides
 * how each side is read. A side can be a layout node (rAp6), a blAV.alA2 that gives an nhmK
 * rectangle through a() and an object through b(), or an AA4F segment held in mlH4 and FlHQ. The
 * cj89 getter picks one private method by kind on first read and caches its qqOh. Those methods
 * reduce every case to three static helpers: IntersectLines for two segments,
 * IntersectLineWithRectangle, and IntersectRectangles. The two rectangle helpers reuse
 * IntersectLines on rectangle edges.
 */
namespace qAP9
{
    using System;
    using System.Collections.Generic;

    public class AlHn
    {
        /// <summary>
        /// Kind used by Bj8O, ej8m and cj89: 0 node-node, 1 geometry-geometry, 2 bounds-bounds, 3
        /// geometry-node, 4 node-bounds, 5 geometry-bounds; any other value gives an empty point
        /// list.
        /// </summary>
        private readonly sbyte linkType;
        private readonly object sourceObject;
        private readonly object targetObject;
        /// <summary>
        /// mlH4 is read by kinds 1, 3 and 5; FlHQ is read only by kind 1.
        /// </summary>
        internal AA4F mlH4;
        internal AA4F FlHQ;
        internal int ClHz;
        internal int zlAH;
        /// <summary>
        /// Filled once by cj89 and never reset, so changes to mlH4, FlHQ or the linked objects
        /// after the first read are not reflected.
        /// </summary>
        private qqOh cachedPoints = null;

        internal AlHn(sbyte type, object source, object target)
        {
            linkType = type;
            sourceObject = source;
            targetObject = target;
        }

        /// <summary>
        /// Leaves FlHQ null and both indices 0; kinds 3 and 5 read only mlH4, but kind 1 calls
        /// ujxi() on FlHQ and would throw NullReferenceException.
        /// </summary>
        internal AlHn(sbyte type, object source, object target, AA4F sourceGeometry) : this(type, source, target, sourceGeometry, null, 0, 0)
        {
        }

        internal AlHn(sbyte type, object source, object target, AA4F sourceGeometry, AA4F targetGeometry, int srcpidx, int tgtpidx) : this(type, source, target)
        {
            mlH4 = sourceGeometry;
            FlHQ = targetGeometry;
            ClHz = srcpidx;
            zlAH = tgtpidx;
        }

        /// <summary>
        /// Exposes the kind that cj89 switches on.
        /// </summary>
        internal virtual sbyte Uj83()
        {
            return linkType;
        }

        /// <summary>
        /// Gets the source object of the link.
        /// </summary>
        /// <value>The source.</value>
        [NotNull]
        public virtual object Bj8O
        {
            get
            {
                // Only kind 2 stores an alA2 as its source, so only then is the source unwrapped
                // through b(); a source of another type fails the cast with InvalidCastException.
                if (linkType == 2)
                    return ((blAV.alA2)sourceObject).b();
                else
                    return sourceObject;
            }
        }

        /// <summary>
        /// Gets the target object of the link.
        /// </summary>
        /// <value>The target.</value>
        [NotNull]
        public virtual object ej8m
        {
            get
            {
                // Kinds 2, 4 and 5 all have an alA2 target, which is unwrapped through b(); kinds
                // 0, 1 and 3 return the stored target unchanged.
                if (linkType == 5 || linkType == 2 || linkType == 4)
                    return ((blAV.alA2)targetObject).b();
                else
                    return targetObject;
            }
        }

        /// <summary>
        /// Gets an ordered list of points that can be used to represent the link.
        /// </summary>
        /// <value>The points.</value>
        [NotNull]
        public virtual IList<object> cj89
        {
            get
            {
                // The kind-specific computation runs only on the first read.
                if (cachedPoints == null)
                    switch (linkType)
                    {
                        case 4:
                            {
                                cachedPoints = GetNodeToBoundsPoints();
                                break;
                            }
                        case 2:
                            {
                                cachedPoints = GetBoundsToBoundsPoints();
                                break;
                            }
                        case 5:
                            {
                                cachedPoints = GetGeometryToBoundsPoints();
                                break;
                            }
                        case 3:
                            {
                                cachedPoints = GetGeometryToNodePoints();
                                break;
                            }
                        case 0:
                            {
                                cachedPoints = GetNodeToNodePoints();
                                break;
                            }
                        case 1:
                            {
                                cachedPoints = GetGeometryToGeometryPoints();
                                break;
                            }
                        default:
                            {
                                cachedPoints = new qqOh();
                                break;
                            }
                    }
                // Callers get a new qqOh built from the cache rather than the cached instance.
                return new qqOh(cachedPoints);
            }
        }

        /// <summary>
        /// Overlaps the two node boxes spanning X to X + Aj2A and Y to Y + Vj2V: maxX and maxY are
        /// the larger near edges, and minX and minY are the smaller far edges.
        /// </summary>
        private qqOh GetNodeToNodePoints()
        {
            // both sides are nodes
            rAp6 source = (rAp6)sourceObject;
            rAp6 target = (rAp6)targetObject;
            LqyC graph = (LqyC)source.Graph;
            eAYX srcLayout = graph.yj2l(source);
            eAYX tgtLayout = graph.yj2l(target);
            double maxX = Math.Max(srcLayout.X, tgtLayout.X);
            double maxY = Math.Max(srcLayout.Y, tgtLayout.Y);
            double minX = Math.Min(srcLayout.X + srcLayout.Aj2A, tgtLayout.X + tgtLayout.Aj2A);
            double minY = Math.Min(srcLayout.Y + srcLayout.Vj2V, tgtLayout.Y + tgtLayout.Vj2V);
            qqOh result = new qqOh();
            // Both overlaps exceed .001, so the four corners of the shared box are returned.
            if (minX - maxX > .001 && minY - maxY > .001)
            {
                result.Add(new fhpl(maxX, maxY));
                result.Add(new fhpl(maxX, minY));
                result.Add(new fhpl(minX, minY));
                result.Add(new fhpl(minX, maxY));
            }
            else if (minX - maxX < .001 && minY - maxY < .001)
            {
                // Neither overlap reaches .001, so the boxes touch at a corner or lie apart, and
                // only (maxX, maxY) is returned.
                result.Add(new fhpl(maxX, maxY));
            }
            else if (minX - maxX < .001)
            {
                // Example: source at (0,0) with Aj2A = Vj2V = 10 and target at (10,5) with Aj2A 5
                // and Vj2V 10 give maxX 10, maxY 5, minX 10 and minY 10; the x overlap is 0 and
                // the y overlap is 5, so the result is (10,5) and (10,10).
                result.Add(new fhpl(maxX, maxY));
                result.Add(new fhpl(maxX, minY));
            }
            else if (minY - maxY < .001)
            {
                // Only the y overlap is too small, giving a horizontal run at maxY from maxX to
                // minX.
                result.Add(new fhpl(maxX, maxY));
                result.Add(new fhpl(minX, maxY));
            }
            return result;
        }

        private qqOh GetGeometryToGeometryPoints()
        {
            // Passes false, so segments with equal ujxi() report their overlap range without first
            // asking blAV.b.
            return IntersectLines(mlH4, FlHQ, false);
        }

        private qqOh GetGeometryToNodePoints()
        {
            rAp6 node = (rAp6)sourceObject;
            eAYX layout = ((LqyC)node.Graph).yj2l(node);
            // The node box gets layout.Y + Vj2V as its Y; GetNodeToBoundsPoints builds it the same
            // way.
            return IntersectLineWithRectangle(mlH4, new nhmK(layout.X, layout.Y + layout.Vj2V, layout.Aj2A, layout.Vj2V));
        }

        private qqOh GetGeometryToBoundsPoints()
        {
            nhmK rect = ((blAV.alA2)targetObject).a();
            return IntersectLineWithRectangle(mlH4, rect);
        }

        private qqOh GetNodeToBoundsPoints()
        {
            rAp6 node = (rAp6)sourceObject;
            eAYX layout = ((LqyC)node.Graph).yj2l(node);
            nhmK tgtRect = ((blAV.alA2)targetObject).a();
            // Same node box as in GetGeometryToNodePoints, overlapped with the target's a()
            // rectangle.
            return IntersectRectangles(new nhmK(layout.X, layout.Y + layout.Vj2V, layout.Aj2A, layout.Vj2V), tgtRect);
        }

        private qqOh GetBoundsToBoundsPoints()
        {
            nhmK sourceBounds = ((blAV.alA2)sourceObject).a();
            nhmK targetBounds = ((blAV.alA2)targetObject).a();
            return IntersectRectangles(sourceBounds, targetBounds);
        }

        /// <summary>
        /// Segments with equal ujxi() are compared along one coordinate, LhpO when sGeom.njx9() is
        /// true and rhp3 otherwise; segments with different ujxi() add at most the single point
        /// from blAV.b.
        /// </summary>
        private static qqOh IntersectLines(AA4F sGeom, AA4F tGeom, bool giveUpIfNoIntersection)
        {
            qqOh result = new qqOh();
            if (sGeom.ujxi() == tGeom.ujxi())
            {
                // Both rectangle helpers pass true, so an edge for which blAV.b returns null adds
                // nothing.
                if (giveUpIfNoIntersection && blAV.b(sGeom, tGeom) == null)
                    return result;

                fhpl sp = sGeom.mjxT;
                fhpl sp2 = sGeom.djx6;
                fhpl tp = tGeom.mjxT;
                fhpl tp2 = tGeom.djx6;
                if (sGeom.njx9())
                {
                    fhpl minLeft = sp2.LhpO < sp.LhpO ? sp2 : sp;
                    fhpl maxLeft = sp2.LhpO < sp.LhpO ? sp : sp2;
                    fhpl minRight = tp2.LhpO < tp.LhpO ? tp2 : tp;
                    fhpl maxRight = tp2.LhpO < tp.LhpO ? tp : tp2;
                    // The overlap runs from the larger of the two minimums to the smaller of the
                    // two maximums. Example: a source from 0 to 10 and a target from 4 to 15 give
                    // rangeStart 4 and rangeEnd 10.
                    fhpl rangeStart = minLeft.LhpO < minRight.LhpO ? minRight : minLeft;
                    fhpl rangeEnd = maxLeft.LhpO > maxRight.LhpO ? maxRight : maxLeft;
                    result.Add(rangeStart);
                    // A second point is added only for a run longer than .001, so segments that
                    // just touch yield one point.
                    if (fhpl.Distance(rangeStart, rangeEnd) > .001)
                        result.Add(rangeEnd);
                }
                else
                {
                    fhpl minTop = sp2.rhp3 < sp.rhp3 ? sp2 : sp;
                    fhpl maxTop = sp2.rhp3 < sp.rhp3 ? sp : sp2;
                    fhpl minBottom = tp2.rhp3 < tp.rhp3 ? tp2 : tp;
                    fhpl maxBottom = tp2.rhp3 < tp.rhp3 ? tp : tp2;
                    // Same rule, applied along rhp3.
                    fhpl rangeStart = minTop.rhp3 < minBottom.rhp3 ? minBottom : minTop;
                    fhpl rangeEnd = maxTop.rhp3 > maxBottom.rhp3 ? maxBottom : maxTop;
                    result.Add(rangeStart);
                    if (fhpl.Distance(rangeStart, rangeEnd) > .001)
                        result.Add(rangeEnd);
                }
            }
            else
            {
                fhpl inter = blAV.b(sGeom, tGeom);
                if (inter != null)
                    result.Add(inter);
            }
            return result;
        }

        private static qqOh IntersectLineWithRectangle(AA4F geom, nhmK rect)
        {
            qqOh points = new qqOh();
            fhpl sp = geom.mjxT;
            // Segment endpoints that nhmK.Yhmn accepts within .001 are kept; when both pass, the
            // edge tests are skipped and just the two endpoints are returned.
            if (nhmK.Yhmn(rect, sp, .001))
                points.Add(sp);
            fhpl sp2 = geom.djx6;
            if (nhmK.Yhmn(rect, sp2, .001))
                points.Add(sp2);
            if (points.Count == 2)
                return points;

            fhpl[] corners = nhmK.uhmC(rect);
            fhpl topLeft = corners[0];
            fhpl topRight = corners[1];
            fhpl bottomRight = corners[2];
            fhpl bottomLeft = corners[3];

            // The uhmC corners are joined in index order 0-1, 1-2, 2-3, 3-0, so the four edges
            // close the rectangle.
            AA4F[] edges = new AA4F[] { new AA4F(topLeft, topRight), new AA4F(topRight, bottomRight), new AA4F(bottomRight, bottomLeft), new AA4F(bottomLeft, topLeft) };
            for (int i = 0; i < edges.Length; i++)
            {
                AA4F edge = edges[i];
                // WqOY appends each edge's hits after the endpoints found above, so a hit at an
                // accepted endpoint can appear twice before ih1s.Jh1f runs.
                points.WqOY(IntersectLines(geom, edge, true));
            }
            return ih1s.Jh1f(points);
        }

        /// <summary>
        /// Finds the corners of the overlap of two nhmK rectangles. It uses a direct formula when
        /// both have BYvb() 0 and lYvM() -1, and otherwise gathers contained corners and edge
        /// crossings.
        /// </summary>
        private static qqOh IntersectRectangles(nhmK first, nhmK second)
        {
            qqOh list = new qqOh();
            if (first.BYvb() == 0 && first.lYvM() == -1 && second.BYvb() == 0 && second.lYvM() == -1)
            {
                // Same overlap rule as GetNodeToNodePoints, with QYvB() as the larger Y and QYvB()
                // - Vj2V as the smaller Y.
                double maxX = Math.Max(first.qYv6(), second.qYv6());
                double maxY = Math.Max(first.QYvB() - first.Vj2V, second.QYvB() - second.Vj2V);
                double minX = Math.Min(first.qYv6() + first.Aj2A, second.qYv6() + second.Aj2A);
                double minY = Math.Min(first.QYvB(), second.QYvB());
                if (minX - maxX > .001 && minY - maxY > .001)
                {
                    list.Add(new fhpl(maxX, maxY));
                    list.Add(new fhpl(maxX, minY));
                    list.Add(new fhpl(minX, minY));
                    list.Add(new fhpl(minX, maxY));
                }
                else if (minX - maxX < .001 && minY - maxY < .001)
                {
                    list.Add(new fhpl(maxX, maxY));
                }
                else if (minX - maxX < .001)
                {
                    list.Add(new fhpl(maxX, maxY));
                    list.Add(new fhpl(maxX, minY));
                }
                else if (minY - maxY < .001)
                {
                    list.Add(new fhpl(maxX, maxY));
                    list.Add(new fhpl(minX, maxY));
                }
                return list;
            }

            fhpl[] firstCorners = nhmK.uhmC(first);
            for (int i = 0; i < firstCorners.Length; i++)
            {
                fhpl corner = firstCorners[i];
                if (nhmK.Yhmn(second, corner, .001))
                    list.Add(corner);
            }
            // Yhmn accepted all four corners of first, so those corners are the answer.
            if (list.Count == 4)
                return list;

            fhpl[] secondCorners = nhmK.uhmC(second);
            for (int j = 0; j < secondCorners.Length; j++)
            {
                fhpl corner = secondCorners[j];
                if (nhmK.Yhmn(first, corner, .001))
                    list.Add(corner);
            }
            // The count covers both passes, so two corners from each rectangle also end the search
            // here.
            if (list.Count == 4)
                return list;

            AA4F[] firstEdges = new AA4F[] { new AA4F(firstCorners[0], firstCorners[1]), new AA4F(firstCorners[1], firstCorners[2]), new AA4F(firstCorners[2], firstCorners[3]), new AA4F(firstCorners[3], firstCorners[0]) };
            AA4F[] secondEdges = new AA4F[] { new AA4F(secondCorners[0], secondCorners[1]), new AA4F(secondCorners[1], secondCorners[2]), new AA4F(secondCorners[2], secondCorners[3]), new AA4F(secondCorners[3], secondCorners[0]) };
            // All 16 edge pairs are tested, and corners already listed can be found again as
            // crossings; the pass below removes such repeats.
            for (int i = 0; i < firstEdges.Length; i++)
            {
                AA4F firstEdge = firstEdges[i];
                for (int j = 0; j < secondEdges.Length; j++)
                {
                    AA4F secondEdge = secondEdges[j];
                    list.WqOY(IntersectLines(firstEdge, secondEdge, true));
                }
            }

            // remove points that are too close to an earlier one
            for (HhGx cell = list.kqOD; cell != null; cell = cell.ShGg())
            {
                fhpl point = (fhpl)cell.AhGX;
                for (HhGx other = cell.ShGg(); other != null; other = other.ShGg())
                {
                    fhpl otherPoint = (fhpl)other.AhGX;
                    // The earliest point of each cluster closer than .001 survives, and later
                    // cells are unlinked with WqOM.
                    if (fhpl.Distance(point, otherPoint) < .001)
                        list.WqOM(other);
                }
            }
            return ih1s.Jh1f(list);
        }
    }
}
