using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using Edge = zaldaNia.Algorithms.Edge;
namespace qAP9
{
	/// <summary>
	/// Implements a static utility class for triangulation.
	/// </summary>
	public static class Thm7
	{
		
		private sealed class PointComparer : IComparer<object>
		{
			public PointComparer(IDataProvider pointData)
			{
				this.pointData = pointData;
			}


			public int Compare(Object x, Object y)
			{
				return ((fhpl) pointData.Get(x)).CompareTo(pointData.Get(y));
			}


			private readonly IDataProvider pointData;
			
		}
		
		
		/// <summary>
		/// Creates a triangulation of the nodes of the given graph. All existing edges of the
		/// given graph are removed, the nodes are sorted by their positions and new edges
		/// are created that form the triangulation.
		/// </summary>
		/// <param name="result">the graph to be triangulated.</param>
		/// <param name="pointData">the positions of the nodes of the graph.</param>
		/// <param name="reverseEdgeMap">receives the reverse edge of each created edge. Given <code>null</code>,
		/// a temporary map will be used.</param>
		/// <returns>an edge of the triangulation or <code>null</code> if no edge was created.</returns>
		[CanBeNull]
		public static zaldaNia.Algorithms.Edge hhmk([NotNull] zaldaNia.Algorithms.Graph result, [NotNull] IDataProvider pointData, [CanBeNull] XqXT reverseEdgeMap)
		{

			// remove all "old" edges
			fqJR it = result.Cjbp();
			while (it.vj5N())
			{
				result.kjbl(it.SjnK);
				it.fj57();
			}

			// sort points
			IComparer<object> comparator = new PointComparer(pointData);
			Cqsf sorted = new Cqsf(result.Vjbm());
            sorted.iqOg(comparator);
			return Triangulate(result, sorted, pointData, reverseEdgeMap);
		}

		/// <summary>
		/// Creates a triangulation of a given vertex set into a given result graph.
		/// The points are sorted internally, so the order in which they are given does not matter.
		/// <p>The given result graph is cleared first; a node is created for each point.</p>
		/// </summary>
		/// <param name="points">the positions of the vertices to be inserted.</param>
		/// <param name="result">the graph which will hold the triangulation of the given positions.</param>
		/// <param name="resultMap">receives the position of each created node.</param>
		/// <param name="reverseEdgeMap">receives the reverse edge of each created edge. Given <code>null</code>,
		/// a temporary map will be used.</param>
		/// <returns>an edge of the triangulation or <code>null</code> if no edge was created.</returns>
		[CanBeNull]
		public static zaldaNia.Algorithms.Edge ihmc([NotNull] qqOh points, [NotNull] zaldaNia.Algorithms.Graph result, [NotNull] NqCc resultMap, [CanBeNull] XqXT reverseEdgeMap)
		{
			result.rjb3();

			points = new qqOh(points.Cursor());
			points.SqO5();

			WVYw it = points.Cursor();
			while (it.vj5N())
			{
				resultMap.Set(result.tjbA(), it.sj55);
				it.fj57();
			}

			return Triangulate(result, new Cqsf(result.Vjbm()), resultMap, reverseEdgeMap);
		}

		/// <summary>
		/// Performs <see cref="hhmk" /> and afterwards flips edges of the triangulation
		/// that fail the in-circle test.
		/// </summary>
		/// <param name="result">the graph to be triangulated.</param>
		/// <param name="pointData">the positions of the nodes of the graph.</param>
		/// <param name="revMap">receives the reverse edge of each created edge. Given <code>null</code>,
		/// a temporary map will be used.</param>
		/// <returns>an edge of the triangulation or <code>null</code> if no edge was created.</returns>
		[CanBeNull]
		public static zaldaNia.Algorithms.Edge ghmd([NotNull] zaldaNia.Algorithms.Graph result, [NotNull] IDataProvider pointData, [CanBeNull] XqXT revMap)
		{

			bool created = false;

			if (revMap == null)
			{
				revMap = result.Cjb0();
				created = true;
			}

			zaldaNia.Algorithms.Edge e = hhmk(result, pointData, revMap);

			if (e != null)
			{
				performProhibitCrampedEdges(result, pointData, revMap, e);
			}

			if (created)
			{
				result.Fjbv(revMap);
			}
			return e;
		}

		/// <summary>
		/// Flips inner edges of the triangulation whose two adjacent triangles form a convex
		/// quadrilateral and fail the in-circle test.
		/// </summary>
		/// <param name="graph">the triangulated graph.</param>
		/// <param name="pointMap">the positions of the nodes.</param>
		/// <param name="revMap">the reverse edge of each edge.</param>
		/// <param name="e">an edge on the border of the triangulation.</param>
		/// <returns>the number of flipped edges.</returns>
		private static int performProhibitCrampedEdges([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider pointMap, [NotNull] XqXT revMap, [NotNull] zaldaNia.Algorithms.Edge e)
		{
			if (graph.yAmf() <= 3)
			{
				return 0;
			}

			bool[] bb = new bool[graph.vAmy()];
			zaldaNia.Algorithms.Edge f = e;
			do
			{
				bb[f.nAyb()] = true;
				f = successor(f, revMap);
			} while (e != f);

			Phhn faceit = new Phhn(graph.Cjbp());

			int count = 0;
			while (!faceit.kqOp())
			{
				zaldaNia.Algorithms.Edge e1 = faceit.Ohh8();
				zaldaNia.Algorithms.Edge e2 = (zaldaNia.Algorithms.Edge)revMap.Get(e1);
				if (bb[e1.nAyb()] || bb[e2.nAyb()])
				{
					continue;
				}

				zaldaNia.Algorithms.Edge e1Next = successor(e2, revMap);
				zaldaNia.Algorithms.Edge e2Pred = successor(e1, revMap);

				fhpl e1Next_src = (fhpl) pointMap.Get(e1Next.Source);
				fhpl e1Next_tar = (fhpl) pointMap.Get(e1Next.Target);
				fhpl e2Pred_src = (fhpl) pointMap.Get(e2Pred.Source);
				fhpl e2Pred_tar = (fhpl) pointMap.Get(e2Pred.Target);
				if (ih1s.Hh1a(e2Pred_tar, e1Next_src, e1Next_tar) && ih1s.Hh1a(e1Next_tar, e2Pred_src, e2Pred_tar))
				{
					if (ih1s.Wh1I(e1Next_src, e1Next_tar, e2Pred_src, e2Pred_tar) > 0)
					{
						zaldaNia.Algorithms.Edge e1Prev = successor(e1Next, revMap);
						zaldaNia.Algorithms.Edge e2Next = successor(e2Pred, revMap);
						faceit.zqOU(e1Next);
						faceit.zqOU(e1Prev);
						faceit.zqOU(e2Pred);
						faceit.zqOU(e2Next);
						graph.xjbG(e1, e1Prev, e2Pred, WhRH.After, WhRH.After);
						graph.xjbG(e2, e2Next, e1Next, WhRH.After, WhRH.After);
						count++;
					}
				}
			}

			return count;
		}

		/// <summary>
		/// Creates a triangulation of the given sorted nodes by connecting each node
		/// to the part of the current hull that is visible from it.
		/// </summary>
		/// <param name="result">the graph to be triangulated.</param>
		/// <param name="sortedPoints">the nodes of the given graph in sorted order.</param>
		/// <param name="pointData">the positions of the nodes of the graph.</param>
		/// <param name="reverseEdgeMap">receives the reverse edge of each created edge. Given <code>null</code>,
		/// a temporary map will be used.</param>
		/// <returns>an edge of the triangulation or <code>null</code> if no edge was created.</returns>
		[CanBeNull]
		private static zaldaNia.Algorithms.Edge Triangulate([NotNull] zaldaNia.Algorithms.Graph result, [NotNull] Cqsf sortedPoints, [NotNull] IDataProvider pointData, [CanBeNull] XqXT reverseEdgeMap)
		{
			zaldaNia.Algorithms.Graph t = result;
			Cqsf points = sortedPoints;

			if (t.fAm4())
			{
				return null;
			}

			bool created = false;
			if (reverseEdgeMap == null)
			{
				reverseEdgeMap = result.Cjb0();
				created = true;
			}

			rAp6 lastPoint = points.GqsS();
			fhpl lastCoords = (fhpl) pointData.Get(lastPoint);

			// skip points identical to the first one
			while (!points.kqOp() && lastCoords.Equals(pointData.Get(points.HqOL)))
			{
				points.WqO9();
			}

			zaldaNia.Algorithms.Edge tmpC;
			zaldaNia.Algorithms.Edge tmpP;
			if (!points.kqOp())
			{
				rAp6 secondPoint = points.GqsS();
				lastCoords = (fhpl) pointData.Get(secondPoint);

				tmpC = t.fjbV(lastPoint, secondPoint);
				tmpP = t.fjbV(secondPoint, lastPoint);
				reverseEdgeMap.Set(tmpC, tmpP);
				reverseEdgeMap.Set(tmpP, tmpC);
				lastPoint = secondPoint;
			}

			gqJh cIt = points.iqsw();
			while (cIt.vj5N())
			{
				zaldaNia.Algorithms.Edge current = lastPoint.LApa;
				rAp6 nextPoint = cIt.qjnJ;
				fhpl lastPoint_coord = (fhpl) pointData.Get(nextPoint);
				if (lastPoint_coord.Equals(lastCoords))
				{
					// the given nodes should be distinct
					XqsQ.d("PRECONDITION VIOLATED! Identical points given to Triangulator!");
				}
				else
				{
					lastPoint = nextPoint;
					lastCoords = lastPoint_coord;

					do
					{
						current = getNextIfNotBorder(current, reverseEdgeMap);
					} while (leftOfEdge(lastPoint_coord, current, pointData));

					do
					{
						zaldaNia.Algorithms.Edge next = successor(current, reverseEdgeMap);
						tmpC = t.fjbV(next.Source, next, lastPoint, (zaldaNia.Algorithms.Edge) null, WhRH.After, WhRH.After);
						tmpP = t.fjbV(lastPoint, next.Source);
						reverseEdgeMap.Set(tmpC, tmpP);
						reverseEdgeMap.Set(tmpP, tmpC);
						current = next;
					} while (leftOfEdge(lastPoint_coord, current, pointData));
				}
				cIt.fj57();
			}

			if (created)
			{
				result.Fjbv(reverseEdgeMap);
			}

			if (t.vAmy() != 0)
			{
				return t.zApR;
			}
			return null;
		}

		/// <summary>
		/// Gets the reverse of the edge that follows the given edge around its source node.
		/// </summary>
		/// <param name="e">the edge.</param>
		/// <param name="reverseEdgeMap">the reverse edge of each edge.</param>
		/// <returns>the reverse of the following edge.</returns>
		[NotNull]
		private static zaldaNia.Algorithms.Edge getNextIfNotBorder([NotNull] zaldaNia.Algorithms.Edge e, [NotNull] IDataProvider reverseEdgeMap)
		{
			zaldaNia.Algorithms.Edge revNext = e.gAyd;
			if (revNext == null)
			{
				revNext = e.Source.GApt;
			}

			return (zaldaNia.Algorithms.Edge)reverseEdgeMap.Get(revNext);
		}

		[NotNull]
		private static zaldaNia.Algorithms.Edge successor([NotNull] zaldaNia.Algorithms.Edge e, [NotNull] IDataProvider reverseEdgeMap)
		{
			zaldaNia.Algorithms.Edge revPred = (zaldaNia.Algorithms.Edge)reverseEdgeMap.Get(e);
			zaldaNia.Algorithms.Edge suc = revPred.YAyo;
			if (suc != null)
			{
				return suc;
			}
			return revPred.Source.LApa;
		}

		private static bool leftOfEdge([NotNull] fhpl p, [NotNull] zaldaNia.Algorithms.Edge e, [NotNull] IDataProvider pointMap)
		{
			return ih1s.Orientation(p,
				(fhpl)pointMap.Get(e.Source),
				(fhpl)pointMap.Get(e.Target)) > 0;
		}
	}
}
