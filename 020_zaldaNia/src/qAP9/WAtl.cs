/*
 * Reroutes the edges of one edge group so that they share segments. EjN2 collects the group's
 * edges that pass a bALm.a test and, when group.f() holds, restarts each one at the group's point
 * and writes it to the group. When there are two or more such edges, it aligns their matching
 * segments recursively and hands the new layouts to HjNB.UYh5(). EdgePath keeps per-segment
 * orientation, coordinate and range arrays parallel to the segments. Initialize must create
 * processedGroups before EjN2 runs, and ajeM drops it.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9
{
	internal class WAtl : qAoN
	{
		/// <summary>
		/// Holds the groups already handled since Initialize; when Add returns false, EjN2 skips
		/// the group when another of its edges comes through.
		/// </summary>
		private oqwb processedGroups;

		protected internal override void Initialize(QlNU graph)
		{
			base.Initialize(graph);
			processedGroups = new oqwb();
		}

		protected internal override void ajeM()
		{
			base.ajeM();
			processedGroups = null;
		}

		protected internal override void EjN2(DlNB dpKey)
		{
			QlNU graph = dpKey.XjNv();
			eAsJ groups = graph.Hjkq();
			if (!groups.i())
			{
				return;
			}
			nAJd group = groups.i(dpKey.RYh1());
			if (group == null || group.b())
			{
				return;
			}
			if (!processedGroups.Add(group))
			{
				return;
			}
			Phhn groupEdges = new Phhn();
			LqyC layout = graph.XjKM;
			for (fqJR cursor = group.d().thhs(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				if (groups.fjbI(edge) || (object)groups.i(edge) != (object)group)
				{
					continue;
				}
				if (!bALm.a(bALm.d(edge, layout), true))
				{
					continue;
				}
				groupEdges.Add(edge);
				if (!group.f())
				{
					continue;
				}
				// The flag is true when the edge's Source is group.c(), so StartAtPoint walks from
				// the source end; otherwise it walks from the target end.
				AA4F[] segments = StartAtPoint(edge, layout, (object)edge.Source == (object)group.c(), layout.JjK9(group.e()));
				if (!bALm.b(segments[0]) && !bALm.c(segments[0]))
				{
					StraightenFirstSegment(segments);
				}
				ElbN pathLayout = new EdgePath(edge, segments).CreateLayout(graph);
				group.a(edge, pathLayout.blbW);
			}
			if (groupEdges.Count <= 1)
			{
				return;
			}
			Lqf3 paths = new Lqf3(groupEdges.Count);
			for (fqJR cursor = groupEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				paths.Add(new EdgePath(edge, bALm.a(edge, layout)));
			}
			AlignPaths(paths, 0);
			NlNJ results = HjNB.UYh5();
			for (int i = 0; i < paths.Count; i++)
			{
				EdgePath path = (EdgePath)paths[i];
				ElbN pathLayout = path.CreateLayout(graph);
				results.dYht(path.edge, pathLayout);
			}
		}

		/// <summary>
		/// Recurses into each group with index + 1, so only paths that agree on every earlier
		/// segment are compared at the next one. Recursion ends because GroupBySegment drops paths
		/// that are too short and groups with fewer than two paths.
		/// </summary>
		private void AlignPaths(Lqf3 paths, int index)
		{
			IIterator groupCursor = GroupBySegment(paths, index).ri();
			while (groupCursor.HasNext())
			{
				Lqf3 group = (Lqf3)groupCursor.Next();
				UnifyRanges(group, index);
				AlignPaths(group, index + 1);
			}
		}

		/// <summary>
		/// Sorts the paths that have a segment at index, then cuts them into runs of equal
		/// orientation where each coordinate is within 1e-6 of the previous one; runs of one are
		/// discarded. Example: 10, 10.0000005 and 20 group the first two and drop 20. Because each
		/// item is compared only with its neighbour, a run can spread more than 1e-6 overall.
		/// </summary>
		private Lqf3 GroupBySegment(Lqf3 paths, int index)
		{
			Lqf3 candidates = new Lqf3(paths.Count);
			for (int i = 0; i < paths.Count; i++)
			{
				EdgePath path = (EdgePath)paths[i];
				if (path.segments.Length > index)
				{
					candidates.Add(path);
				}
			}
			Eqfc.a(candidates, new SegmentComparer(index));
			Lqf3 groups = new Lqf3();
			EdgePath previous = null;
			Lqf3 group = new Lqf3();
			IIterator cursor = candidates.ri();
			while (cursor.HasNext())
			{
				EdgePath item = (EdgePath)cursor.Next();
				if (previous != null && (item.orientations[index] != previous.orientations[index] || Math.Abs(item.coordinates[index] - previous.coordinates[index]) >= 1E-06))
				{
					if (group.Count >= 2)
					{
						groups.Add(group);
						group = new Lqf3();
					}
					else
					{
						group.Clear();
					}
				}
				group.Add(item);
				previous = item;
			}
			if (group.Count >= 2)
			{
				groups.Add(group);
			}
			return groups;
		}

		/// <summary>
		/// Only sloped segments carry ranges, and orientation is equal within a group, so checking
		/// the first path is enough. Every path ends up holding the same merged range instance.
		/// </summary>
		private void UnifyRanges(Lqf3 paths, int index)
		{
			if (!((EdgePath)paths[0]).IsSloped(index))
			{
				return;
			}
			vliw range = null;
			for (int i = 0; i < paths.Count; i++)
			{
				vliw candidate = ((EdgePath)paths[i]).ranges[index];
				// If jYl9 holds for the candidate against the range, the candidate replaces it; if
				// it holds the other way, the range stays. Otherwise the YliZ result is used, and
				// a null result leaves the range unchanged.
				if (range == null || candidate.jYl9(range, 1E-06))
				{
					range = candidate;
					continue;
				}
				if (range.jYl9(candidate, 1E-06))
				{
					continue;
				}
				vliw intersection = vliw.YliZ(range, candidate);
				if (intersection != null)
				{
					range = intersection;
				}
			}
			for (int j = 0; j < paths.Count; j++)
			{
				((EdgePath)paths[j]).ranges[index] = range;
			}
		}

		/// <summary>
		/// Walks the segments from the chosen end until vjxN holds for the point, replaces that
		/// segment with an orthogonal connector to its far end, and then copies the rest. From the
		/// target end, copied segments are reversed so that the result runs away from the point.
		/// </summary>
		private static AA4F[] StartAtPoint(Edge edge, LqyC layout, bool fromSource, fhpl point)
		{
			AA4F[] segments = bALm.a(edge, layout);
			IList<object> list = new Lqf3();
			bool found = false;
			for (int i = 0; i < segments.Length; i++)
			{
				AA4F segment = fromSource ? segments[i] : segments[segments.Length - 1 - i];
				if (!found)
				{
					if (segment.vjxN(point))
					{
						found = true;
						AA4F connector = fromSource ? CreateOrthogonalSegment(point, segment.djx6) : CreateOrthogonalSegment(point, segment.mjxT);
						if (connector.bjxM() > 0.0)
						{
							list.Add(connector);
						}
					}
				}
				else if (fromSource)
				{
					list.Add(segment);
				}
				else
				{
					list.Add(new AA4F(segment.djx6, segment.mjxT));
				}
			}
			if (mqf8.b<object>(list))
			{
				list.Add(fromSource ? segments[segments.Length - 1] : segments[0]);
			}
			return (AA4F[])mqf8.a<object>(list, new AA4F[list.Count]);
		}

		/// <summary>
		/// The connector starts at a corner, not at start: if the vertical gap is at least the
		/// horizontal one, it keeps end.X. Example: start (0,0) and end (3,10) give (3,0)-(3,10).
		/// </summary>
		private static AA4F CreateOrthogonalSegment(fhpl start, fhpl end)
		{
			fhpl item = (Math.Abs(start.Y - end.Y) >= Math.Abs(start.X - end.X)) ? new fhpl(end.X, start.Y) : new fhpl(start.X, end.Y);
			return new AA4F(item, end);
		}

		/// <summary>
		/// A lone segment keeps start.Y and takes end.X, losing end.Y. Otherwise, example: a first
		/// segment from (0,0) and a bALm.c second segment starting at (5,3) give the corner (5,0),
		/// where the second segment then starts.
		/// </summary>
		private static void StraightenFirstSegment(AA4F[] segments)
		{
			AA4F first = segments[0];
			fhpl start = first.mjxT;
			fhpl end = first.djx6;
			if (segments.Length == 1)
			{
				segments[0] = new AA4F(start, new fhpl(end.X, start.Y));
				return;
			}
			AA4F second = segments[1];
			double x;
			double y;
			if (bALm.c(second))
			{
				x = second.mjxT.X;
				y = first.mjxT.Y;
			}
			else
			{
				x = first.mjxT.X;
				y = second.mjxT.Y;
			}
			fhpl corner = new fhpl(x, y);
			segments[0] = new AA4F(start, corner);
			segments[1] = new AA4F(corner, second.djx6);
		}

		private sealed class SegmentComparer : IComparer<object>
		{
			private readonly int index;

			public SegmentComparer(int index)
			{
				this.index = index;
			}

			public int Compare(object x, object y)
			{
				EdgePath first = (EdgePath)x;
				EdgePath second = (EdgePath)y;
				int orientationDifference = first.orientations[index] - second.orientations[index];
				if (orientationDifference != 0)
				{
					return orientationDifference;
				}
				double coordinateDifference = first.coordinates[index] - second.coordinates[index];
				if (coordinateDifference == 0.0)
				{
					return 0;
				}
				return coordinateDifference < 0.0 ? -1 : 1;
			}
		}

		internal class EdgePath
		{
			internal readonly Edge edge;

			internal readonly AA4F[] segments;

			/// <summary>
			/// Per segment: 0 for bALm.b, 1 for bALm.c, and 2 or 3 for other segments, depending on
			/// bALm.a of ujxi().
			/// </summary>
			internal readonly sbyte[] orientations;

			internal readonly vliw[] ranges;

			internal readonly double[] coordinates;

			internal EdgePath(Edge edge, AA4F[] segments)
			{
				this.edge = edge;
				this.segments = segments;
				orientations = new sbyte[segments.Length];
				ranges = new vliw[segments.Length];
				coordinates = new double[segments.Length];
				for (int i = 0; i < segments.Length; i++)
				{
					AA4F segment = segments[i];
					bool horizontal = bALm.b(segment);
					if (horizontal || bALm.c(segment))
					{
						orientations[i] = (sbyte)(horizontal ? 0 : 1);
						coordinates[i] = horizontal ? segment.mjxT.Y : segment.mjxT.X;
						UpdateRange(i);
					}
					else
					{
						orientations[i] = bALm.a(segment.ujxi()) ? (sbyte)2 : (sbyte)3;
						coordinates[i] = i > 0 && orientations[i - 1] == 0 ? segment.mjxT.X : segment.mjxT.Y;
					}
				}
			}

			/// <summary>
			/// Sets a range only for a sloped segment between two non-sloped ones. With equal
			/// orientations on both sides, it spans the sloped segment's Y extent (orientation 1)
			/// or X extent (orientation 0). With different orientations, it collapses to the
			/// following segment's start Y (orientation 0) or start X.
			/// </summary>
			private void UpdateRange(int index)
			{
				if (index <= 1 || !IsSloped(index - 1) || IsSloped(index - 2))
				{
					return;
				}
				if (orientations[index] == orientations[index - 2])
				{
					AA4F sloped = segments[index - 1];
					if (orientations[index] != 0)
					{
						ranges[index - 1] = new vliw(sloped.mjxT.Y, sloped.djx6.Y);
					}
					else
					{
						ranges[index - 1] = new vliw(sloped.mjxT.X, sloped.djx6.X);
					}
					return;
				}
				double value = orientations[index] == 0 ? segments[index].mjxT.Y : segments[index].mjxT.X;
				ranges[index - 1] = new vliw(value, value);
			}

			public virtual bool IsSloped(int index)
			{
				return orientations[index] == 2 || orientations[index] == 3;
			}

			/// <summary>
			/// Rebuilds the path as axis-parallel steps from the first start. Orientation 0 moves
			/// to the next start's Y, orientation 1 moves to its X, and sloped segments move to the
			/// range's NYl1 along the previous segment's axis. A step is skipped when the preceding
			/// sloped step already moved along its axis. Each step stores its distance from the
			/// original start, but the closing segment gets none, so offsets has one entry fewer
			/// than the segments.
			/// </summary>
			internal ElbN CreateLayout(QlNU graph)
			{
				IList<object> offsets = new Lqf3(segments.Length);
				IList<object> result = new Lqf3(segments.Length);
				fhpl current = segments[0].mjxT;
				for (int i = 1; i < segments.Length; i++)
				{
					fhpl start = segments[i].mjxT;
					sbyte orientation = orientations[i];
					if (orientation == 0)
					{
						if (i > 1 && IsSloped(i - 1) && orientations[i - 2] == 1)
						{
							continue;
						}
						fhpl corner = new fhpl(current.X, start.Y);
						result.Add(new AA4F(current, corner));
						offsets.Add(Math.Abs(current.X - start.X));
						current = corner;
					}
					else if (orientation == 1)
					{
						if (i > 1 && IsSloped(i - 1) && orientations[i - 2] == 0)
						{
							continue;
						}
						fhpl corner = new fhpl(start.X, current.Y);
						result.Add(new AA4F(current, corner));
						offsets.Add(Math.Abs(current.Y - start.Y));
						current = corner;
					}
					else
					{
						double position = ranges[i].NYl1;
						bool afterHorizontal = orientations[i - 1] == 0;
						fhpl next = afterHorizontal ? new fhpl(position, current.Y) : new fhpl(current.X, position);
						result.Add(new AA4F(current, next));
						double offset = afterHorizontal ? position - start.X : position - start.Y;
						offsets.Add(Math.Abs(offset));
						current = next;
					}
				}
				result.Add(new AA4F(current, segments[segments.Length - 1].djx6));
				AA4F[] pathSegments = (AA4F[])mqf8.a<object>(result, new AA4F[result.Count]);
				return new ElbN(edge, pathSegments, offsets, graph);
			}
		}
	}

}
