/*
 * Routes the self-loop edges of one node around that node's box and writes the result as
 * orthogonal or octilinear bend lists. An entry point gathers the loop edges, fills one pooled
 * klwS record per edge and hands the count to CalculateLoops. Each record holds the first side,
 * the last side, a flag and a signed rotation index. CalculateLoops builds one Eq1q per box side
 * and seeds it with obstacle intervals, registers every loop on the sides it passes
 * (RegisterLoops), finishes each side with LjN3, then reads the side values back to emit bends.
 * Sides are numbered 0 at box.Y, 1 at box.X plus width, 2 at box.Y plus height and 3 at box.X, and
 * neighbouring sides are found with & 3 arithmetic. ljcF has to be called before any loop is
 * calculated, because CalculateLoops reads layoutProvider.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Calls on one instance share loopEntries and loops, so a second calculation overwrites the
	/// records of the first.
	/// </summary>
	public class elwx
	{
		/// <summary>
		/// Pool of klwS records indexed by loop position. A call reuses the first count slots and
		/// appends only when it needs more, so the list never shrinks and slots past the current
		/// count keep data from earlier calls.
		/// </summary>
		private IList<object> loopEntries;
		/// <summary>
		/// Array form of loopEntries, refreshed at the start of CalculateLoops. RegisterLoops and
		/// the bend loop read indices 0 to loopCount-1 from this array, not from the list.
		/// </summary>
		private klwS[] loops;
		/// <summary>
		/// These three fallbacks are used by ojyW, BjyJ and RYpX when the graph has no per-edge
		/// provider, and EYpJ combines them into the node distance.
		/// </summary>
		private double defaultFirstSegmentLength;
		private double defaultLastSegmentLength;
		private double defaultEdgeDistance;
		/// <summary>
		/// Supplies per-node layout objects through rjgw and is passed to every CalculateOrder
		/// call. It is only assigned in ljcF and is dereferenced at the start of CalculateLoops.
		/// </summary>
		private pVhg layoutProvider;
		/// <summary>
		/// referenceMode and referenceIndex select the point that SYmZ returns from the node
		/// layout's UjgD object. In relative mode that point, not the box border, is the base from
		/// which loop distances are measured.
		/// </summary>
		private sbyte referenceMode;
		private int referenceIndex;
		/// <summary>
		/// Passed to Nq0S.a to produce each loop's blZH flag. Whether a route is actually drawn
		/// octilinear is decided separately, per edge, by vYpo.
		/// </summary>
		private bool octilinearLoops;

		/// <summary>
		/// Both segment-length defaults start equal to minimumSegmentLength. The pool and the array
		/// start with room for 60 loops, and loopEntries grows past that when needed.
		/// </summary>
		public elwx(double minimumSegmentLength, double minimumEdgeDistance)
		{
			loopEntries = new Lqf3(60);
			loops = new klwS[60];
			defaultEdgeDistance = minimumEdgeDistance;
			defaultLastSegmentLength = defaultFirstSegmentLength = minimumSegmentLength;
		}

		/// <summary>
		/// Collects loops from the node's own edge chain: it starts at GApt, follows gAyd until
		/// null and keeps only edges where gAy7 is true. dqAy.a gets 3 and 0 as its second
		/// argument, the same values the internal overload uses when spc or tpc is null. No
		/// obstacles are passed, and timestamp long.MaxValue puts CreateSide into its top tier.
		/// </summary>
		public virtual void VYp5([NotNull] LqyC graph, [NotNull] rAp6 node, [NotNull] IDataProvider spc, [NotNull] IDataProvider tpc)
		{
			// count is both the number of accepted loops and the next pool slot, so slot i always
			// belongs to the i-th accepted edge of this call.
			int count = 0;

			zaldaNia.Algorithms.Edge edge = node.GApt;
			for(;edge !=null; edge = edge.gAyd)
			{
				if (edge.gAy7())
				{
					klwS entry;
					// Reuse a pooled record when the slot exists, otherwise append a new one,
					// which keeps list position equal to count.
					if (count < loopEntries.Count)
					{
						entry = (klwS) loopEntries[count];
					}
					else
					{
						entry = new klwS();
						loopEntries.Add(entry);
					}

					entry.Tlw4 = edge;
					// IlwQ is the side used with the source port and rlwz the side used with the
					// target port everywhere below.
					entry.IlwQ = dqAy.a((Jlly) spc.Get(edge), 3);
					entry.rlwz = dqAy.a((Jlly) tpc.Get(edge), 0);
					// blZH must be set before RotationIndex, which reads it: a true flag makes a
					// return the plain side difference with no geometry test.
					entry.blZH = Nq0S.a(edge, octilinearLoops, graph.ijb7(rlDQ.ol8R));
					entry.ilZA = RotationIndex(entry, graph);
					count++;
				}
			}
			// With no accepted loops nothing is routed and the pooled records are left as they
			// were.
			if (count <= 0)
			{
				return;
			}

			// New KqGK and Hqjg objects are built from the graph for this call. Null obstacles
			// make CalculateLoops skip every obstacle shift and transform.
			CalculateLoops(graph, node, count, null, KqGK.a((zaldaNia.Algorithms.Graph) graph), Hqjg.a(graph), long.MaxValue);
		}

		/// <summary>
		/// Feeds selfLoops.kqOD into the internal overload with no obstacles and no previous
		/// records. The octilinear provider is read from the graph under rlDQ.ol8R.
		/// </summary>
		public virtual void VYp5([NotNull] LqyC graph, [NotNull] rAp6 node, [NotNull] qqOh selfLoops, [NotNull] IDataProvider spc, [NotNull] IDataProvider tpc)
		{
			VYp5(graph, node, selfLoops.kqOD, spc, tpc, null, KqGK.a((zaldaNia.Algorithms.Graph) graph), Hqjg.a(graph), graph.ijb7(rlDQ.ol8R), null, long.MaxValue);
		}

		/// <summary>
		/// Variant for callers that already have the loop list. When previousLoops maps an edge to
		/// an earlier klwS, its sides, flag and rotation are copied instead of recomputed, so the
		/// loop keeps its earlier shape. Otherwise values are derived as in the public overload,
		/// and a null spc or tpc gives side 3 or 0. obstacles, when not null, is indexed by side
		/// number, and timestamp goes to CreateSide.
		/// </summary>
		internal virtual void VYp5(LqyC graph, rAp6 node, HhGx selfLoops, IDataProvider spc, IDataProvider tpc, zh1E[] obstacles, KqGK context, Hqjg helper, IDataProvider octilinearData, IDataProvider previousLoops, long timestamp)
		{

			int count = 0;

			for(;selfLoops != null;selfLoops = selfLoops.ShGg())
			{
				// The list element is cast to Edge, so an element of another type throws
				// InvalidCastException here.
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)selfLoops.AhGX;
				if (edge.gAy7())
				{
					klwS entry;
					if (loopEntries.Count > count)
					{
						entry = (klwS) loopEntries[count];
					}
					else
					{
						entry = new klwS();
						loopEntries.Add(entry);
					}

					entry.Tlw4 = edge;
					// A null previousLoops, or a provider that returns null for this edge, falls
					// through to fresh computation. The cast requires any stored value to be a
					// klwS.
					klwS oldSelfEdgeEntry = previousLoops != null ? (klwS) previousLoops.Get(edge) : null;
					if (oldSelfEdgeEntry != null)
					{
						entry.IlwQ = oldSelfEdgeEntry.IlwQ;
						entry.rlwz = oldSelfEdgeEntry.rlwz;
						entry.blZH = oldSelfEdgeEntry.blZH;
						entry.ilZA = oldSelfEdgeEntry.ilZA;
					}
					else
					{
						entry.IlwQ = spc == null ? 3 : dqAy.a((Jlly) spc.Get(edge), 3);
						entry.rlwz = tpc == null ? 0 : dqAy.a((Jlly) tpc.Get(edge), 0);
						entry.blZH = Nq0S.a(edge, octilinearLoops, octilinearData);
						entry.ilZA = RotationIndex(entry, graph);
					}
					count++;
				}
			}
			// Only slots 0 to count-1 are used downstream, so stale pool entries past count have
			// no effect.
			if (count > 0) CalculateLoops(graph, node, count, obstacles, context, helper, timestamp);
		}

		/// <summary>
		/// Thin wrapper that passes a record's edge, sides and flag to a. The record's existing
		/// ilZA is not read.
		/// </summary>
		private static int RotationIndex(klwS loop, LqyC graph)
		{
			return a(loop.Tlw4, loop.IlwQ, loop.rlwz, loop.blZH, graph);
		}

		/// <summary>
		/// Returns a signed rotation index from -4 to 4 telling RegisterLoops and the path builders
		/// how the loop travels round the node. restIndex counts side steps from first to last in
		/// increasing index order: first 1 and last 0 give (4+0-1)&amp;3 = 3. With fixedRotation
		/// set, or with an empty polyline, that count is returned unchanged. Otherwise the polyline
		/// VlAI.xlV0 builds for the edge is tested with IsEnclosed, and a loop that encloses the
		/// test point gets a negative or full-circuit value.
		/// </summary>
		internal static int a(zaldaNia.Algorithms.Edge loop, int firstEdgeSide, int lastEdgeSide, bool fixedRotation, LqyC graph)
		{
			// Adding 4 keeps the operand non-negative before masking, so valid sides always give 0
			// to 3.
			int restIndex = (4 + lastEdgeSide - firstEdgeSide) & 3;
			if (fixedRotation)
			{
				return restIndex;
			}

			vAxE bounds = Nq0S.a(Nq0S.a(loop.Source, graph));
			mhpm polyline = VlAI.xlV0(Nq0S.a(loop, graph), bounds, bounds);
			// With no points there is nothing to test, so the unsigned step count is used.
			if (polyline.EhpF() == 0)
			{
				return restIndex;
			}

			// Midpoint of the node bounds, used as the test point for rest values 0, 1 and 3.
			fhpl center = new fhpl(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height * 0.5);
			switch (restIndex)
			{
				// Both ends are on the same side. If the centre is outside the polyline the loop
				// stays on that side (0). If it is inside, the loop runs all the way round, and
				// the sign comes from the order of the polyline's end points UhpB and ihpe. On
				// side 0 a start with the larger X gives 4, on side 1 a start with the larger Y
				// gives 4, and sides 2 and 3 reverse those comparisons.
				case 0:
				{
					if (!IsEnclosed(center, polyline, firstEdgeSide))
					{
						return 0;
					}
					fhpl start = polyline.UhpB;
					fhpl end = polyline.ihpe;
					switch (firstEdgeSide)
					{
						case 0:
							return start.X > end.X ? 4 : -4;
						case 1:
							return start.Y > end.Y ? 4 : -4;
						case 2:
							return start.X > end.X ? -4 : 4;
						case 3:
							return start.Y > end.Y ? -4 : 4;
						// Only reached with a side outside 0 to 3.
						default:
							return IsEnclosed(center, polyline, firstEdgeSide) ? -1 : 1;
					}
				}
				// Adjacent sides. 1 is later routed one corner forward; -1, used when the centre
				// is enclosed, goes three corners backward.
				case 1:
					return IsEnclosed(center, polyline, firstEdgeSide) ? -1 : 1;
				// Opposite sides. The test point moves to the midpoint of a box edge chosen from
				// firstEdgeSide: side 3 uses the edge at Y plus height, side 1 the edge at Y, side
				// 2 the edge at X plus width and side 0 the edge at X. The ray is then cast toward
				// side (first-1)&3. Enclosed gives -2, else 2.
				case 2:
				{
					fhpl sideCenter;
					switch (firstEdgeSide)
					{
						case 3:
							sideCenter = new fhpl(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height);
							break;
						case 1:
							sideCenter = new fhpl(bounds.X + bounds.Width * 0.5, bounds.Y);
							break;
						case 2:
							sideCenter = new fhpl(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.5);
							break;
						default:
							sideCenter = new fhpl(bounds.X, bounds.Y + bounds.Height * 0.5);
							break;
					}
					return IsEnclosed(sideCenter, polyline, (firstEdgeSide - 1) & 3) ? -2 : 2;
				}
				// Last side is the one before first. 3 is later routed one corner backward; -3,
				// used when the centre is enclosed, goes three corners forward.
				case 3:
					return IsEnclosed(center, polyline, firstEdgeSide) ? -3 : 3;
				default:
					return restIndex;
			}
		}

		/// <summary>
		/// Even-odd point-in-polygon test. The polyline is treated as closed: the walk begins with
		/// the segment from its last point (ihpe) to the first, then takes each consecutive pair. A
		/// ray leaves point toward side: 0 toward smaller Y, 1 larger X, 2 larger Y, 3 smaller X. A
		/// segment counts when it straddles the ray's line and the point Gh1T returns lies on the
		/// ray's side of point. An odd count means enclosed, and a side outside 0 to 3 counts
		/// nothing.
		/// </summary>
		private static bool IsEnclosed(fhpl point, mhpm polyline, int side)
		{
			int count = 0;

			fhpl endPt = polyline.ihpe;
			qhmN polylineCursor = polyline.Points();
			while (polylineCursor.vj5N())
			{
				fhpl current = polylineCursor.CjDf;
				ph1F segment = new ph1F(endPt, current);
				double x1 = endPt.X;
				double y1 = endPt.Y;
				double x2 = current.X;
				double y2 = current.Y;
				double px = point.X;
				double py = point.Y;
				switch (side)
				{
					case 0:
						// Strict on one end and inclusive on the other, so a vertex lying exactly
						// on the ray's line counts for only one of the two segments that meet
						// there, and a single crossing is never counted twice.
						if ((x1 < x2 && x1 < px && x2 >= px) || (x1 > x2 && x1 >= px && x2 < px))
						{
							fhpl cut = ph1F.Gh1T(segment, new ph1F(point, new nhpx(0d, -1d)));
							// A null result from Gh1T leaves the segment uncounted.
							if (cut != null && py > cut.Y)
							{
								count++;
							}
						}
						break;
					case 1:
						if ((y1 > y2 && y1 > py && y2 <= py) || (y1 < y2 && y1 <= py && y2 > py))
						{
							fhpl cut = ph1F.Gh1T(segment, new ph1F(point, new nhpx(1d, 0d)));
							if (cut != null && px < cut.X)
							{
								count++;
							}
						}
						break;
					case 2:
						if ((x1 > x2 && x1 > px && x2 <= px) || (x1 < x2 && x1 <= px && x2 > px))
						{
							fhpl cut = ph1F.Gh1T(segment, new ph1F(point, new nhpx(0d, 1d)));
							if (cut != null && py < cut.Y)
							{
								count++;
							}
						}
						break;
					case 3:
						if ((y1 < y2 && y1 < py && y2 >= py) || (y1 > y2 && y1 >= py && y2 < py))
						{
							fhpl cut = ph1F.Gh1T(segment, new ph1F(point, new nhpx(-1d, 0d)));
							if (cut != null && px > cut.X)
							{
								count++;
							}
						}
						break;
				}
				// The current point becomes the start of the next segment before the cursor
				// advances.
				endPt = current;
				polylineCursor.fj57();
			}

			// Example: a ray that crosses two segments gives count 2, which is even, so the point
			// is not enclosed.
			return (count % 2) != 0;
		}

		/// <summary>
		/// Runs the whole pipeline for loopCount loops. It shifts obstacles by origin, builds and
		/// seeds the four Eq1q sides, registers every loop, runs LjN3 on each side and then turns
		/// each loop into bends. Path building comes after LjN3 so that the values read through e
		/// and b reflect the registrations of all loops, not just the ones before it. Bends are
		/// stored with origin subtracted, and the obstacle shifts made at the start are reversed at
		/// the end.
		/// </summary>
		private void CalculateLoops(LqyC graph, rAp6 node, int loopCount, zh1E[] obstacles, KqGK context, Hqjg helper, long timestamp)
		{
			// Array view of the pool, read by index in RegisterLoops and in the bend loop below.
			loops = (klwS[])(object)mqf8.a<object>(loopEntries, (Array)loops);
			eAYX box = graph.yj2l(node);
			// Base clearance for a side: EYpJ's value plus that side's inset (ilqY, ilqO, Mlq3,
			// plqu for sides 0 to 3). It is handed to a side through e only when that side has an
			// obstacle.
			double nodeDistance = EYpJ(graph, node);
			oVhv nodeLayout = layoutProvider.rjgw(node);
			Wlql insets = ((xq33)(object)nodeLayout).p();
			// Obstacles are shifted by origin here, and bend points have origin subtracted when
			// they are stored.
			fhpl origin = helper.a(node, graph, nodeLayout);
			double originX = origin.X;
			double originY = origin.Y;

			// Sides 0 and 2 run along X, so their obstacles get originX through oY6I and originY
			// through pY68. Sides 1 and 3 run along Y and get the two swapped. That pairing
			// matches the per-side transform below, where oY6I takes the along-side shift and pY68
			// the depth.
			if (obstacles != null)
			{
				if (obstacles[0] != null)
				{
					obstacles[0].oY6I(originX);
					obstacles[0].pY68(originY);
				}
				if (obstacles[1] != null)
				{
					obstacles[1].oY6I(originY);
					obstacles[1].pY68(originX);
				}
				if (obstacles[2] != null)
				{
					obstacles[2].oY6I(originX);
					obstacles[2].pY68(originY);
				}
				if (obstacles[3] != null)
				{
					obstacles[3].oY6I(originY);
					obstacles[3].pY68(originX);
				}
			}

			Eq1q[] sides = new Eq1q[4];
			for (int side = 0; side < 4; side++)
			{
				// Each side gets its own Eq1q, tiered by CreateSide from timestamp.
				sides[side] = CreateSide(helper, timestamp, khli.shl7(graph));
				// blocked starts as one interval over the whole double range with value 0. When an
				// obstacle exists it is transformed into this side's frame and merged into blocked
				// with KY6z.
				zh1E blocked = new zh1E(double.MinValue, double.MaxValue, 0d);
				if (obstacles != null && side < obstacles.Length && obstacles[side] != null)
				{
					zh1E source = obstacles[side];
					zh1E transformed = new zh1E(double.MinValue, double.MaxValue, 0d);
					bool relative = helper.b();
					// In relative mode the reference point is the zero of the side axis; otherwise
					// the axis is moved by minus half the box extent.
					fhpl sideReference = nodeLayout.UjgD().SYmZ(referenceMode, referenceIndex);
					// The source obstacle is shifted in place, copied cell by cell into
					// transformed and shifted back, so the caller's object ends up as it was
					// given. The copy maps into the side's frame: side 0 keeps the bounds and
					// negates the value, side 1 keeps both, side 2 swaps and negates the bounds,
					// and side 3 swaps and negates the bounds and also negates the value.
					switch (side)
					{
						case 0:
						{
							sides[0].e(nodeDistance + insets.ilqY);
							double shift = relative ? sideReference.X : -box.Aj2A * 0.5;
							source.oY6I(shift);
							for (zh1E.th1J cell = source.MYvh(); cell != null; cell = cell.Th1K())
							{
								transformed.TY6a(source.QY3G(cell), source.DY3P(cell), -source.pYvA(cell));
							}
							source.oY6I(-shift);
							break;
						}
						case 1:
						{
							sides[1].e(nodeDistance + insets.ilqO);
							double shift = relative ? sideReference.Y : -box.Vj2V * 0.5;
							// Outside relative mode the depth is shifted too, by minus the width
							// here and by minus the height on side 2. Depth and along-side shifts
							// are undone in reverse order after the copy.
							double depth = relative ? 0d : -box.Aj2A;
							source.oY6I(shift);
							source.pY68(depth);
							for (zh1E.th1J cell = source.MYvh(); cell != null; cell = cell.Th1K())
							{
								transformed.TY6a(source.QY3G(cell), source.DY3P(cell), source.pYvA(cell));
							}
							source.pY68(-depth);
							source.oY6I(-shift);
							break;
						}
						case 2:
						{
							sides[2].e(nodeDistance + insets.Mlq3);
							double shift = relative ? sideReference.X : -box.Aj2A * 0.5;
							double depth = relative ? 0d : -box.Vj2V;
							source.oY6I(shift);
							source.pY68(depth);
							for (zh1E.th1J cell = source.MYvh(); cell != null; cell = cell.Th1K())
							{
								// Swapping and negating mirrors the interval while keeping low
								// below high: bounds 10 and 30 become -30 and -10.
								transformed.TY6a(-source.DY3P(cell), -source.QY3G(cell), source.pYvA(cell));
							}
							source.pY68(-depth);
							source.oY6I(-shift);
							break;
						}
						case 3:
						{
							sides[3].e(nodeDistance + insets.plqu);
							double shift = relative ? sideReference.Y : -box.Vj2V * 0.5;
							source.oY6I(shift);
							for (zh1E.th1J cell = source.MYvh(); cell != null; cell = cell.Th1K())
							{
								transformed.TY6a(-source.DY3P(cell), -source.QY3G(cell), -source.pYvA(cell));
							}
							source.oY6I(-shift);
							break;
						}
					}
					blocked.KY6z(transformed);
				}
				// Every side receives a blocked set; without an obstacle it is just the single
				// zero-valued interval.
				sides[side].b(blocked);
			}

			llfP anchor = nodeLayout.UjgD();
			// When UjgD returns null the anchor falls back to fhpl.qhp1.
			fhpl anchorPoint = anchor != null ? anchor.SYmZ(referenceMode, referenceIndex) : fhpl.qhp1;
			RegisterLoops(graph, loopCount, box, sides, helper, anchorPoint, context);
			// LjN3 runs on all four sides only after RegisterLoops has added every loop, so each
			// side handles all of its segments together.
			for (int side = 0; side < 4; side++)
			{
				sides[side].LjN3();
			}

			for (int index = 0; index < loopCount; index++)
			{
				klwS loop = loops[index];
				RAY7 edgeLayout = graph.Pj2h(loop.Tlw4);
				// tjeT is called on the edge layout before ojeF adds this loop's bends.
				edgeLayout.tjeT();
				int rotation = loop.ilZA;
				fhpl sourcePort = graph.Fja2(loop.Tlw4);
				fhpl targetPort = graph.Wjab(loop.Tlw4);
				// The routing style is chosen per edge by vYpo, which reads provider slwr; the
				// record's blZH flag plays no part here.
				qqOh route = vYpo(graph, loop.Tlw4)
					? OctilinearPath(box, sides, loop, rotation, sourcePort, targetPort, helper, anchorPoint)
					: OrthogonalPath(box, sides, loop, rotation, sourcePort, targetPort, helper, anchorPoint);
				for (WVYw cursor = route.Cursor(); cursor.vj5N(); cursor.fj57())
				{
					fhpl bend = (fhpl)cursor.sj55;
					// Route points have origin subtracted before ojeF stores them.
					edgeLayout.ojeF(bend.rhp3 - originX, bend.LhpO - originY);
				}
			}

			// After routing, the box is moved by minus origin through Hje1.
			box.Hje1(box.X - originX, box.Y - originY);
			if (obstacles != null)
			{
				if (obstacles[0] != null)
				{
					obstacles[0].oY6I(-originX);
					obstacles[0].pY68(-originY);
				}
				if (obstacles[1] != null)
				{
					obstacles[1].oY6I(-originY);
					obstacles[1].pY68(-originX);
				}
				if (obstacles[2] != null)
				{
					obstacles[2].oY6I(-originX);
					obstacles[2].pY68(-originY);
				}
				if (obstacles[3] != null)
				{
					obstacles[3].oY6I(-originY);
					obstacles[3].pY68(-originX);
				}
			}
		}

		/// <summary>
		/// Builds an Eq1q for one side and passes it the timestamp. The three limits set through a,
		/// b and c are tiered by timestamp: below 10 they are all 0, below 100 they are 100, 20 and
		/// 1000, otherwise each is int.MaxValue. The public entry points pass long.MaxValue and
		/// always get the last tier.
		/// </summary>
		private Eq1q CreateSide(Hqjg helper, long timestamp0, khli provider)
		{
			Eq1q eq = new Eq1q(helper, provider);
			eq.a(timestamp0);

			if (timestamp0 < 10L)
			{
				eq.a(0);
				eq.b(0);
				eq.c(0);
			}
			else if (timestamp0 < 100L)
			{
				eq.a(100);
				eq.b(20);
				eq.c(1000);
			}
			else
			{
				eq.a(int.MaxValue);
				eq.b(int.MaxValue);
				eq.c(int.MaxValue);
			}
			return eq;
		}

		/// <summary>
		/// Registers each loop on every side it passes, with one Eq1q.a call per side segment, and
		/// writes into the returned record's Hqmk how far out that segment has to sit. The signed
		/// rotation becomes a shape (corners turned, 0 to 4) plus a direction flag. Values 1, 2, 4
		/// and -3 step forward to increasing side indices; 3, -1, -2 and -4 step backward. Any
		/// other value is skipped, so that loop is never registered.
		/// </summary>
		private void RegisterLoops(LqyC graph, int loopCount, eAYX box, Eq1q[] sides, Hqjg helper, fhpl reference, KqGK context)
		{
			// Span handed to the bound helpers as nodeDist: a box of width 100 and height 40 gives
			// (100 + 50) * 4 = 600.
			double extent = (Math.Max(box.Aj2A, box.Vj2V) + 50d) * 4d;
			bool relative = helper.b();
			for (int index = 0; index < loopCount; index++)
			{
				klwS loop = loops[index];
				zaldaNia.Algorithms.Edge edge = loop.Tlw4;
				int first = loop.IlwQ;
				int last = loop.rlwz;
				int rotation = loop.ilZA;
				fhpl sourcePort = graph.Fja2(loop.Tlw4);
				fhpl targetPort = graph.Wjab(loop.Tlw4);
				bool octilinear = vYpo(graph, loop.Tlw4);
				double thickness = gYpK(graph, loop.Tlw4);
				// tan(pi/8) is about 0.414, so gYpW 10 and thickness 2 give 10 + 0.83 = 10.83.
				double octilinearLength = gYpW(graph, loop.Tlw4) + Math.Tan(Math.PI / 8d) * thickness;
				// Both stay 0 for orthogonal loops, so the distance formulas below reduce to
				// segment lengths and order offsets. For octilinear loops, bendInset is helper.a
				// applied to the length divided by √2, for example 10.83 / 1.414 ≈ 7.66.
				double diagonal = octilinear ? helper.a(octilinearLength) : 0d;
				double bendInset = octilinear ? helper.a(octilinearLength / Sqrt2) : 0d;
				double edgeDistance = RYpX(graph, loop.Tlw4);
				double firstSegment = ojyW(graph, loop.Tlw4);
				double lastSegment = BjyJ(graph, loop.Tlw4);
				// One key per edge serves all sides; shape 4 adds isFirst-tagged keys for the two
				// ends that share a side.
				LoopKey key = new LoopKey(this, edge);

				int shape;
				bool clockwise;
				switch (rotation)
				{
					case 0:
						shape = 0;
						clockwise = true;
						break;
					case 1:
						shape = 1;
						clockwise = true;
						break;
					case 3:
						shape = 1;
						clockwise = false;
						break;
					case 2:
						shape = 2;
						clockwise = true;
						break;
					case -2:
						shape = 2;
						clockwise = false;
						break;
					case -3:
						shape = 3;
						clockwise = true;
						break;
					case -1:
						shape = 3;
						clockwise = false;
						break;
					case 4:
						shape = 4;
						clockwise = true;
						break;
					case -4:
						shape = 4;
						clockwise = false;
						break;
					// Unknown rotation values leave the loop out of every side.
					default:
						continue;
				}

				switch (shape)
				{
					// Single side: both ends are on side first, so one ordered registration covers
					// the span from the source coordinate to the target coordinate. Hqmk is the
					// larger of the two segment lengths plus the reference gap. ascending compares
					// the two coordinates, with the comparison reversed on side 2.
					case 0:
					{
						double start = PortCoordinate(sourcePort, first);
						double end = PortCoordinate(targetPort, last);
						bool ascending = first != 2 ? start < end : start > end;
						double[] order = new double[2];
						// isForceFixFirst02Order is true only for sides 0 and 2.
						CalculateOrder(order, graph, edge, (sbyte)0, first, first == 0 || first == 2, ascending, context, layoutProvider);
						sides[first].a(key, thickness, edgeDistance, edgeDistance, order[0], order[1], start, true, end, true, octilinear, octilinearLength).Hqmk =
							Math.Max(firstSegment, lastSegment) + ReferenceOffset(box, reference, first, relative);
						break;
					}
					// One corner between adjacent sides, so one of first and last is 0 or 2 and
					// the order is computed for that side. That side uses the ordered overload
					// with offset 0. The other side uses the unordered overload and inherits the
					// order's EhmX as its offset, which then raises its distance.
					case 1:
					{
						double sourceCoordinate = PortCoordinate(sourcePort, first);
						double targetCoordinate = PortCoordinate(targetPort, last);
						double sourceBound = OwnSideBound(sourcePort, first, extent, clockwise);
						double targetBound = OwnSideBound(targetPort, last, extent, !clockwise);
						int horizontalSide = first == 0 || first == 2 ? first : last;
						// ascending is true on side 3, on side 0 when stepping forward, and on
						// side 2 when stepping backward.
						bool ascending = first == 3 || (clockwise ? first == 0 : first == 2);
						double[] order = new double[2];
						Bhm5 orderInfo = CalculateOrder(order, graph, edge, (sbyte)0, horizontalSide, true, ascending, context, layoutProvider);

						Eq1q.oqm3 firstInfo;
						double firstOffset;
						if (horizontalSide == first)
						{
							firstOffset = 0d;
							firstInfo = sides[first].a(key, thickness, edgeDistance, edgeDistance, order[0], order[1], sourceCoordinate, true, sourceBound, true, octilinear, octilinearLength);
						}
						else
						{
							firstOffset = orderInfo.EhmX;
							firstInfo = sides[first].a(key, thickness, edgeDistance, sourceCoordinate, true, sourceBound, true, octilinear, octilinearLength);
						}

						Eq1q.oqm3 lastInfo;
						double lastOffset;
						if (horizontalSide == last)
						{
							lastOffset = 0d;
							lastInfo = sides[last].a(key, thickness, edgeDistance, edgeDistance, order[0], order[1], targetBound, true, targetCoordinate, true, octilinear, octilinearLength);
						}
						else
						{
							lastOffset = orderInfo.EhmX;
							lastInfo = sides[last].a(key, thickness, edgeDistance, targetBound, true, targetCoordinate, true, octilinear, octilinearLength);
						}

						// Each end segment is at least its minimum length plus bendInset, and also
						// at least twice bendInset plus the larger of diagonal and the order
						// offset, minus the other port's distance to this side's border. Example
						// without octilinear parts: firstSegment 10, offset 5 and a target port 20
						// from the border give max(10, 5 - 20) = 10.
						double firstDistance = Math.Max(firstSegment + bendInset, 2d * bendInset + Math.Max(diagonal, firstOffset) - DistanceToBorder(box, targetPort, first));
						double lastDistance = Math.Max(lastSegment + bendInset, 2d * bendInset + Math.Max(diagonal, lastOffset) - DistanceToBorder(box, sourcePort, last));
						// bendInset is added inside the maxima and removed again here.
						// ReferenceOffset adds the reference-to-border gap in relative mode and 0
						// otherwise.
						firstInfo.Hqmk = firstDistance - bendInset + ReferenceOffset(box, reference, first, relative);
						lastInfo.Hqmk = lastDistance - bendInset + ReferenceOffset(box, reference, last, relative);
						break;
					}
					// Two corners: first and last are opposite sides joined by a middle side in
					// the travel direction. When first is 0 or 2, both end sides are ordered
					// (policies 2 and 1, with opposite ascending flags) and the middle is
					// registered unordered. When first is 1 or 3, only the middle side is ordered
					// and both ends are registered unordered.
					case 2:
					{
						int middle = clockwise ? (first + 1) & 3 : (first - 1) & 3;
						double sourceCoordinate = PortCoordinate(sourcePort, first);
						double targetCoordinate = PortCoordinate(targetPort, last);
						double sourceBound = OwnSideBound(sourcePort, first, extent, clockwise);
						double sourceMiddleBound = NearBound(sourcePort, middle, extent, clockwise);
						double targetBound = OwnSideBound(targetPort, last, extent, !clockwise);
						double targetMiddleBound = NearBound(targetPort, middle, extent, !clockwise);
						Eq1q.oqm3 firstInfo;
						Eq1q.oqm3 middleInfo;
						Eq1q.oqm3 lastInfo;
						double firstDistance;
						double middleDistance;
						double lastDistance;
						if (first == 0 || first == 2)
						{
							bool ascending = first == 0 ? clockwise : !clockwise;
							double[] firstOrder = new double[2];
							Bhm5 firstOrderInfo = CalculateOrder(firstOrder, graph, edge, (sbyte)2, first, true, ascending, context, layoutProvider);
							double[] lastOrder = new double[2];
							Bhm5 lastOrderInfo = CalculateOrder(lastOrder, graph, edge, (sbyte)1, last, true, !ascending, context, layoutProvider);
							firstInfo = sides[first].a(key, thickness, edgeDistance, edgeDistance, firstOrder[0], firstOrder[1], sourceCoordinate, true, sourceBound, true, octilinear, octilinearLength);
							middleInfo = sides[middle].a(key, thickness, edgeDistance, sourceMiddleBound, true, targetMiddleBound, true, octilinear, octilinearLength);
							lastInfo = sides[last].a(key, thickness, edgeDistance, edgeDistance, lastOrder[0], lastOrder[1], targetBound, true, targetCoordinate, true, octilinear, octilinearLength);
							firstDistance = firstSegment + bendInset;
							// The middle level must clear both end orders, each reduced by its
							// port's distance to the middle border, and is never less than
							// bendInset.
							middleDistance = Math.Max(bendInset, 2d * bendInset + Math.Max(
								Math.Max(diagonal, firstOrderInfo.EhmX) - DistanceToBorder(box, sourcePort, middle),
								Math.Max(diagonal, lastOrderInfo.EhmX) - DistanceToBorder(box, targetPort, middle)));
							lastDistance = lastSegment + bendInset;
						}
						else
						{
							bool ascending = first == 3;
							double[] order = new double[2];
							Bhm5 orderInfo = CalculateOrder(order, graph, edge, (sbyte)0, middle, true, ascending, context, layoutProvider);
							firstInfo = sides[first].a(key, thickness, edgeDistance, sourceCoordinate, true, sourceBound, true, octilinear, octilinearLength);
							middleInfo = sides[middle].a(key, thickness, edgeDistance, edgeDistance, order[0], order[1], sourceMiddleBound, true, targetMiddleBound, true, octilinear, octilinearLength);
							lastInfo = sides[last].a(key, thickness, edgeDistance, targetBound, true, targetCoordinate, true, octilinear, octilinearLength);
							// With the order on the middle side, any offset beyond the box width
							// pushes the first segment further out; the max with 0 keeps it at
							// least firstSegment plus bendInset.
							firstDistance = firstSegment + bendInset + Math.Max(0d, Math.Max(diagonal, orderInfo.EhmX) - box.Aj2A);
							// NearestPortDistance takes whichever port lies closer to the middle
							// side.
							middleDistance = Math.Max(bendInset, 2d * bendInset + diagonal - NearestPortDistance(box, sourcePort, targetPort, middle));
							lastDistance = lastSegment + bendInset;
						}
						firstInfo.Hqmk = firstDistance - bendInset + ReferenceOffset(box, reference, first, relative);
						middleInfo.Hqmk = middleDistance - bendInset + ReferenceOffset(box, reference, middle, relative);
						lastInfo.Hqmk = lastDistance - bendInset + ReferenceOffset(box, reference, last, relative);
						break;
					}
					// Three corners: the loop passes firstCorner, the side after first, and
					// lastCorner, the side before last, in the travel direction. Order is computed
					// on the two of the four sides that are 0 or 2: first and lastCorner when
					// first is 0 or 2, otherwise firstCorner and last.
					case 3:
					{
						int firstCorner = clockwise ? (first + 1) & 3 : (first - 1) & 3;
						int lastCorner = clockwise ? (last - 1) & 3 : (last + 1) & 3;
						double sourceCoordinate = PortCoordinate(sourcePort, first);
						double targetCoordinate = PortCoordinate(targetPort, last);
						double sourceBound = OwnSideBound(sourcePort, first, extent, clockwise);
						double firstNearBound = NearBound(sourcePort, firstCorner, extent, clockwise);
						double targetBound = OwnSideBound(targetPort, last, extent, !clockwise);
						double lastNearBound = NearBound(targetPort, lastCorner, extent, !clockwise);
						double firstFarBound = FarBound(sourcePort, firstCorner, extent, clockwise);
						double lastFarBound = FarBound(targetPort, lastCorner, extent, !clockwise);
						Eq1q.oqm3 firstInfo;
						Eq1q.oqm3 firstCornerInfo;
						Eq1q.oqm3 lastCornerInfo;
						Eq1q.oqm3 lastInfo;
						double firstDistance;
						double firstCornerDistance;
						double lastCornerDistance;
						double lastDistance;
						if (first == 0 || first == 2)
						{
							bool ascending = clockwise ? first == 0 : first == 2;
							double[] firstOrder = new double[2];
							Bhm5 firstOrderInfo = CalculateOrder(firstOrder, graph, edge, (sbyte)2, first, true, ascending, context, layoutProvider);
							double[] cornerOrder = new double[2];
							Bhm5 cornerOrderInfo = CalculateOrder(cornerOrder, graph, edge, (sbyte)1, lastCorner, true, !ascending, context, layoutProvider);
							firstInfo = sides[first].a(key, thickness, edgeDistance, edgeDistance, firstOrder[0], firstOrder[1], sourceCoordinate, true, sourceBound, true, octilinear, octilinearLength);
							firstCornerInfo = sides[firstCorner].a(key, thickness, edgeDistance, firstNearBound, true, firstFarBound, true, octilinear, octilinearLength);
							lastCornerInfo = sides[lastCorner].a(key, thickness, edgeDistance, edgeDistance, cornerOrder[0], cornerOrder[1], lastFarBound, true, lastNearBound, true, octilinear, octilinearLength);
							lastInfo = sides[last].a(key, thickness, edgeDistance, targetBound, true, targetCoordinate, true, octilinear, octilinearLength);
							firstDistance = firstSegment + bendInset;
							// Unlike the other distances, this one has no lower bound of
							// bendInset; it can shrink when the source port lies far from the
							// corner border.
							firstCornerDistance = bendInset + Math.Max(diagonal, firstOrderInfo.EhmX) - DistanceToBorder(box, sourcePort, firstCorner);
							lastCornerDistance = Math.Max(bendInset, 2d * bendInset + diagonal - DistanceToBorder(box, targetPort, lastCorner));
							// The last segment also has to clear the amount by which the corner
							// order offset exceeds the box width.
							lastDistance = Math.Max(lastSegment + bendInset, bendInset + Math.Max(diagonal, cornerOrderInfo.EhmX) - box.Aj2A);
						}
						else
						{
							bool ascending = first == 3;
							double[] cornerOrder = new double[2];
							Bhm5 cornerOrderInfo = CalculateOrder(cornerOrder, graph, edge, (sbyte)2, firstCorner, true, ascending, context, layoutProvider);
							double[] lastOrder = new double[2];
							Bhm5 lastOrderInfo = CalculateOrder(lastOrder, graph, edge, (sbyte)1, last, true, !ascending, context, layoutProvider);
							firstInfo = sides[first].a(key, thickness, edgeDistance, sourceCoordinate, true, sourceBound, true, octilinear, octilinearLength);
							firstCornerInfo = sides[firstCorner].a(key, thickness, edgeDistance, edgeDistance, cornerOrder[0], cornerOrder[1], firstNearBound, true, firstFarBound, true, octilinear, octilinearLength);
							lastCornerInfo = sides[lastCorner].a(key, thickness, edgeDistance, lastFarBound, true, lastNearBound, true, octilinear, octilinearLength);
							lastInfo = sides[last].a(key, thickness, edgeDistance, edgeDistance, lastOrder[0], lastOrder[1], targetBound, true, targetCoordinate, true, octilinear, octilinearLength);
							firstDistance = Math.Max(firstSegment + bendInset, bendInset + Math.Max(diagonal, cornerOrderInfo.EhmX) - box.Aj2A);
							firstCornerDistance = Math.Max(bendInset, 2d * bendInset + diagonal - DistanceToBorder(box, sourcePort, firstCorner));
							lastCornerDistance = bendInset + Math.Max(diagonal, lastOrderInfo.EhmX) - DistanceToBorder(box, targetPort, lastCorner);
							lastDistance = lastSegment + bendInset;
						}
						firstInfo.Hqmk = firstDistance - bendInset + ReferenceOffset(box, reference, first, relative);
						firstCornerInfo.Hqmk = firstCornerDistance - bendInset + ReferenceOffset(box, reference, firstCorner, relative);
						lastCornerInfo.Hqmk = lastCornerDistance - bendInset + ReferenceOffset(box, reference, lastCorner, relative);
						lastInfo.Hqmk = lastDistance - bendInset + ReferenceOffset(box, reference, last, relative);
						break;
					}
					// Full circuit: first and last are the same side, and the loop passes
					// firstCorner, opposite and lastCorner. The two ends on the shared side are
					// registered under firstKey and lastKey. The corner and opposite sides use
					// key, which Equals treats as equal to lastKey, but those registrations go to
					// different Eq1q objects.
					case 4:
					{
						int firstCorner = clockwise ? (first + 1) & 3 : (first - 1) & 3;
						int opposite = (first + 2) & 3;
						int lastCorner = clockwise ? (last - 1) & 3 : (last + 1) & 3;
						double sourceCoordinate = PortCoordinate(sourcePort, first);
						double targetCoordinate = PortCoordinate(targetPort, last);
						double sourceBound = OwnSideBound(sourcePort, first, extent, clockwise);
						double firstNearBound = NearBound(sourcePort, firstCorner, extent, clockwise);
						double firstFarBound = FarBound(sourcePort, opposite, extent, clockwise);
						double sourceOppositeBound = OppositeBound(sourcePort, first, box, extent, clockwise);
						double targetBound = OwnSideBound(targetPort, last, extent, !clockwise);
						double lastNearBound = NearBound(targetPort, lastCorner, extent, !clockwise);
						double lastFarBound = FarBound(targetPort, opposite, extent, !clockwise);
						double targetOppositeBound = OppositeBound(targetPort, last, box, extent, !clockwise);
						LoopKey firstKey = new LoopKey(this, edge, true);
						LoopKey lastKey = new LoopKey(this, edge, false);
						Eq1q.oqm3 firstInfo;
						Eq1q.oqm3 firstCornerInfo;
						Eq1q.oqm3 oppositeInfo;
						Eq1q.oqm3 lastCornerInfo;
						Eq1q.oqm3 lastInfo;
						double firstDistance;
						double firstCornerDistance;
						double oppositeDistance;
						double lastCornerDistance;
						double lastDistance;
						if (first == 0 || first == 2)
						{
							bool ascending = clockwise ? first == 0 : first == 2;
							double[] firstOrder = new double[2];
							Bhm5 firstOrderInfo = CalculateOrder(firstOrder, graph, edge, (sbyte)2, first, true, ascending, context, layoutProvider);
							double[] lastOrder = new double[2];
							// Unlike the other shapes, both orders here are computed with the same
							// ascending value.
							Bhm5 lastOrderInfo = CalculateOrder(lastOrder, graph, edge, (sbyte)1, last, true, ascending, context, layoutProvider);
							firstInfo = sides[first].a(firstKey, thickness, edgeDistance, edgeDistance, firstOrder[0], firstOrder[1], sourceCoordinate, true, sourceBound, true, octilinear, octilinearLength);
							firstCornerInfo = sides[firstCorner].a(key, thickness, edgeDistance, firstNearBound, true, firstFarBound, true, octilinear, octilinearLength);
							oppositeInfo = sides[opposite].a(key, thickness, edgeDistance, sourceOppositeBound, true, targetOppositeBound, true, octilinear, octilinearLength);
							lastCornerInfo = sides[lastCorner].a(key, thickness, edgeDistance, lastFarBound, true, lastNearBound, true, octilinear, octilinearLength);
							lastInfo = sides[last].a(lastKey, thickness, edgeDistance, edgeDistance, lastOrder[0], lastOrder[1], targetBound, true, targetCoordinate, true, octilinear, octilinearLength);
							firstDistance = firstSegment + bendInset;
							firstCornerDistance = 2d * bendInset + Math.Max(diagonal, firstOrderInfo.EhmX) - DistanceToBorder(box, sourcePort, firstCorner);
							oppositeDistance = bendInset;
							lastCornerDistance = 2d * bendInset + Math.Max(diagonal, lastOrderInfo.EhmX) - DistanceToBorder(box, targetPort, lastCorner);
							lastDistance = lastSegment + bendInset;
						}
						else
						{
							bool ascending = first == 3;
							double[] firstCornerOrder = new double[2];
							Bhm5 firstCornerOrderInfo = CalculateOrder(firstCornerOrder, graph, edge, (sbyte)2, firstCorner, true, ascending, context, layoutProvider);
							double[] lastCornerOrder = new double[2];
							Bhm5 lastCornerOrderInfo = CalculateOrder(lastCornerOrder, graph, edge, (sbyte)1, lastCorner, true, !ascending, context, layoutProvider);
							firstInfo = sides[first].a(firstKey, thickness, edgeDistance, sourceCoordinate, true, sourceBound, true, octilinear, octilinearLength);
							firstCornerInfo = sides[firstCorner].a(key, thickness, edgeDistance, edgeDistance, firstCornerOrder[0], firstCornerOrder[1], firstNearBound, true, firstFarBound, true, octilinear, octilinearLength);
							oppositeInfo = sides[opposite].a(key, thickness, edgeDistance, sourceOppositeBound, true, targetOppositeBound, true, octilinear, octilinearLength);
							lastCornerInfo = sides[lastCorner].a(key, thickness, edgeDistance, edgeDistance, lastCornerOrder[0], lastCornerOrder[1], lastFarBound, true, lastNearBound, true, octilinear, octilinearLength);
							lastInfo = sides[last].a(lastKey, thickness, edgeDistance, targetBound, true, targetCoordinate, true, octilinear, octilinearLength);
							// When first is 1 or 3, the orders sit on the two corner sides, which
							// are 0 or 2. The larger of their offsets, less the box width, sets
							// how far out the opposite side goes.
							double cornerOffset = Math.Max(firstCornerOrderInfo.EhmX, lastCornerOrderInfo.EhmX);
							firstDistance = firstSegment + bendInset;
							firstCornerDistance = 2d * bendInset + diagonal;
							oppositeDistance = bendInset + Math.Max(diagonal, cornerOffset) - box.Aj2A;
							lastCornerDistance = 2d * bendInset + diagonal;
							lastDistance = lastSegment + bendInset;
						}
						firstInfo.Hqmk = firstDistance - bendInset + ReferenceOffset(box, reference, first, relative);
						firstCornerInfo.Hqmk = firstCornerDistance - bendInset + ReferenceOffset(box, reference, firstCorner, relative);
						oppositeInfo.Hqmk = oppositeDistance - bendInset + ReferenceOffset(box, reference, opposite, relative);
						lastCornerInfo.Hqmk = lastCornerDistance - bendInset + ReferenceOffset(box, reference, lastCorner, relative);
						lastInfo.Hqmk = lastDistance - bendInset + ReferenceOffset(box, reference, last, relative);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Port position along the side's axis, signed so it grows in the increasing side-index
		/// direction: x on side 0, y on 1, -x on 2, -y on 3. A port at (5, -3) on side 2 gives -5.
		/// Ports are measured from the box centre, as DistanceToBorder shows.
		/// </summary>
		private static double PortCoordinate(fhpl port, int side)
		{
			switch (side)
			{
				case 0:
					return port.rhp3;
				case 1:
					return port.LhpO;
				case 2:
					return -port.rhp3;
				case 3:
					return -port.LhpO;
				default:
					throw new ArgumentException("Side must be in [0,3]");
			}
		}

		/// <summary>
		/// Interval end paired with the port coordinate on the loop's own side: nodeDist with the
		/// port coordinate subtracted (sides 0 and 1) or added (sides 2 and 3). The flag chooses
		/// the positive or negative nodeDist. Example on side 0 with x 5 and nodeDist 600: 595 when
		/// the flag is set, -605 otherwise.
		/// </summary>
		private static double OwnSideBound(fhpl port, int side, double nodeDist, bool clockwiseFromLeft)
		{
			double x = port.X;
			double y = port.Y;
			switch (side)
			{
				case 0:
					return clockwiseFromLeft ? (nodeDist - x) : (-nodeDist - x);
				case 1:
					return clockwiseFromLeft ? (nodeDist - y) : (-nodeDist - y);
				case 2:
					return clockwiseFromLeft ? (nodeDist + x) : (-nodeDist + x);
				case 3:
					return clockwiseFromLeft ? (nodeDist + y) : (-nodeDist + y);
				default:
					throw new ArgumentException("Side must be in [0,3]");
			}
		}

		/// <summary>
		/// Interval end on a corner or middle side, built from the port's coordinate across that
		/// side and nodeDist. Flipping the flag negates the result, and FarBound returns exactly
		/// its negation for the same arguments.
		/// </summary>
		private static double NearBound(fhpl port, int side, double nodeDist, bool clockwiseFromLeft)
		{
			double x = port.X;
			double y = port.Y;
			switch (side)
			{
				case 0:
					return clockwiseFromLeft ? (-nodeDist - y) : (nodeDist + y);
				case 1:
					return clockwiseFromLeft ? (-nodeDist + x) : (nodeDist - x);
				case 2:
					return clockwiseFromLeft ? (-nodeDist + y) : (nodeDist - y);
				case 3:
					return clockwiseFromLeft ? (-nodeDist - x) : (nodeDist + x);
				default:
					throw new ArgumentException("Side must be in [0,3]");
			}
		}

		/// <summary>
		/// For every side and flag this is the negation of NearBound with the same arguments; on
		/// corner sides the two form the registered interval's other end.
		/// </summary>
		private static double FarBound(fhpl port, int side, double nodeDist, bool clockwiseFromLeft)
		{
			double x = port.X;
			double y = port.Y;
			switch (side)
			{
				case 0:
					return clockwiseFromLeft ? (nodeDist + y) : (-nodeDist - y);
				case 1:
					return clockwiseFromLeft ? (nodeDist - x) : (-nodeDist + x);
				case 2:
					return clockwiseFromLeft ? (nodeDist - y) : (-nodeDist + y);
				case 3:
					return clockwiseFromLeft ? (nodeDist + x) : (-nodeDist - x);
				default:
					throw new ArgumentException("Side must be in [0,3]");
			}
		}

		/// <summary>
		/// Interval end on the side opposite side. With the flag set it equals minus nodeDist, plus
		/// the PortCoordinate value for side, minus the span (width for sides 0 and 2, height for 1
		/// and 3); without the flag all three signs flip. Example on side 0 with x 5, width 100 and
		/// nodeDist 600: -695 or 705.
		/// </summary>
		private static double OppositeBound(fhpl port, int side, eAYX box, double nodeDist, bool clockwiseFromLeft)
		{
			double x = port.X;
			double y = port.Y;
			double height = box.Vj2V;
			double width = box.Aj2A;
			switch (side)
			{
				case 0:
					return clockwiseFromLeft ? (-nodeDist + x - width) : (nodeDist + x + width);
				case 1:
					return clockwiseFromLeft ? (-nodeDist + y - height) : (nodeDist + y + height);
				case 2:
					return clockwiseFromLeft ? (-nodeDist - x - width) : (nodeDist - x + width);
				case 3:
					return clockwiseFromLeft ? (-nodeDist - y - height) : (nodeDist - y + height);
				default:
					throw new ArgumentException("Side must be in [0,3]");
			}
		}

		/// <summary>
		/// Picks the port lying closer to the given side (smaller Y for 0, larger X for 1, larger Y
		/// for 2, smaller X for 3) and returns its distance to that border. On a tie the target
		/// port is used.
		/// </summary>
		private static double NearestPortDistance(eAYX box, fhpl sourcePort, fhpl targetPort, int side)
		{
			fhpl nearest;
			switch (side)
			{
				case 0:
					nearest = sourcePort.Y < targetPort.Y ? sourcePort : targetPort;
					break;
				case 1:
					nearest = sourcePort.X > targetPort.X ? sourcePort : targetPort;
					break;
				case 2:
					nearest = sourcePort.Y > targetPort.Y ? sourcePort : targetPort;
					break;
				case 3:
					nearest = sourcePort.X < targetPort.X ? sourcePort : targetPort;
					break;
				default:
					throw new ArgumentException("Side must be in [0,3]");
			}
			return DistanceToBorder(box, nearest, side);
		}

		/// <summary>
		/// Ports are centre-relative, so the gap to a border is half the box extent plus or minus
		/// the coordinate. A box 40 high and a port at y -10 give 20 + (-10) = 10 to side 0 and 30
		/// to side 2. Values outside 0 to 3 throw.
		/// </summary>
		private static double DistanceToBorder(eAYX box, fhpl port, int side)
		{
			switch (side)
			{
				case 0:
					return box.Vj2V * 0.5 + port.Y;
				case 1:
					return box.Aj2A * 0.5 - port.X;
				case 2:
					return box.Vj2V * 0.5 - port.Y;
				case 3:
					return box.Aj2A * 0.5 + port.X;
				default:
					throw new ArgumentException("Side must be in [0,3]");
			}
		}

		/// <summary>
		/// Gap from the reference point to the side's border, computed the way DistanceToBorder
		/// does, or 0 outside relative mode. Relative-mode path points are measured from the
		/// reference (see the shifts in a and OrthogonalPath), so this gap turns a border-based
		/// distance into a reference-based one.
		/// </summary>
		private static double ReferenceOffset(eAYX box, fhpl reference, int side, bool relative)
		{
			if (!relative)
			{
				return 0d;
			}
			switch (side)
			{
				case 0:
					return box.Vj2V * 0.5 + reference.LhpO;
				case 1:
					return box.Aj2A * 0.5 - reference.rhp3;
				case 2:
					return box.Vj2V * 0.5 - reference.LhpO;
				case 3:
					return box.Aj2A * 0.5 + reference.rhp3;
				default:
					throw new ArgumentException("Side must be in [0,3]");
			}
		}

		/// <summary>
		/// Fills points with two order values from context.a and returns its Bhm5, whose EhmX
		/// callers use as an offset. The sbyte passed on is 0 when isForceFixFirst02Order is set
		/// and 1 otherwise. Whenever firstEdgeSide is 0 the two values are swapped afterwards, so
		/// side 0 receives them in the opposite order from every other side.
		/// </summary>
		private static Bhm5 CalculateOrder(double[] points, LqyC editorGraph, zaldaNia.Algorithms.Edge edge, sbyte orderPolicy, int firstEdgeSide, bool isForceFixFirst02Order, bool isForceFixFirst31Order, KqGK context, pVhg layouts)
		{
			var num = (sbyte)(!isForceFixFirst02Order ? 1 : 0);
			Bhm5 rotationInfo = context.a(editorGraph, edge, num, points, isForceFixFirst02Order, isForceFixFirst31Order, orderPolicy, layouts);
			if (firstEdgeSide == 0)
			{
				var num2 = points[0];
				points[0] = points[1];
				points[1] = num2;
			}
			return rotationInfo;
		}

		/// <summary>
		/// Builds the bend list of a right-angled loop from the distance each side returns for the
		/// loop's key through e. Ports are not included: start and end are where the first and last
		/// segments meet their levels, computed by a. Every other bend lies on a level line formed
		/// from a box border, that side's distance and a shift.
		/// </summary>
		private qqOh OrthogonalPath(eAYX box, Eq1q[] sides, klwS loop, int rotation, fhpl sourcePort, fhpl targetPort, Hqjg helper, fhpl reference)
		{
			qqOh path = new qqOh();
			int first = loop.IlwQ;
			int last = loop.rlwz;
			bool relative = helper.b();
			// In relative mode the shifts move the measuring base from the border to the reference
			// point. With box X 0, width 100, reference X 10 and distance 15: rightShift is -40,
			// and 0 + 100 + 15 - 40 = 75 = 50 + 10 + 15. Outside relative mode every shift is 0.
			double topShift = relative ? box.Vj2V * 0.5 + reference.Y : 0d;
			double rightShift = relative ? -box.Aj2A * 0.5 + reference.X : 0d;
			double bottomShift = relative ? -box.Vj2V * 0.5 + reference.Y : 0d;
			double leftShift = relative ? box.Aj2A * 0.5 + reference.X : 0d;
			// True when the last side is 0 or 2.
			bool lastIsHorizontal = (loop.rlwz & 1) == 0;
			LoopKey key = new LoopKey(this, loop.Tlw4);
			switch (rotation)
			{
				case 0:
				{
					fhpl start = a(box, sourcePort, first, sides[loop.IlwQ].e(key), helper, reference);
					path.Add(start);
					fhpl end = a(box, targetPort, last, sides[loop.rlwz].e(key), helper, reference);
					path.Add(end);
					break;
				}
				// One corner, in either direction. The bend takes the start's X and the end's Y
				// when the last side is 0 or 2, else the end's X and the start's Y. Example with
				// first 1 and last 2: start (115, 15) and end (60, 55) give the corner (115, 55).
				case 1:
				case 3:
				{
					fhpl start = a(box, sourcePort, first, sides[loop.IlwQ].e(key), helper, reference);
					path.Add(start);
					fhpl end = a(box, targetPort, last, sides[loop.rlwz].e(key), helper, reference);
					if (lastIsHorizontal)
					{
						path.Add(new fhpl(start.rhp3, end.LhpO));
					}
					else
					{
						path.Add(new fhpl(end.rhp3, start.LhpO));
					}
					path.Add(end);
					break;
				}
				// Two corners forward: the middle level comes from side first+1, and both bends
				// sit on it, aligned with the start and the end.
				case 2:
				{
					fhpl start = a(box, sourcePort, first, sides[first].e(key), helper, reference);
					fhpl end = a(box, targetPort, last, sides[last].e(key), helper, reference);
					double middle = sides[loop.IlwQ + 1 & 3].e(key);
					path.Add(start);
					switch (first)
					{
						case 0:
							path.Add(new fhpl(box.X + box.Aj2A + middle + rightShift, start.LhpO));
							path.Add(new fhpl(box.X + box.Aj2A + middle + rightShift, end.LhpO));
							break;
						case 1:
							path.Add(new fhpl(start.rhp3, box.Y + box.Vj2V + middle + bottomShift));
							path.Add(new fhpl(end.rhp3, box.Y + box.Vj2V + middle + bottomShift));
							break;
						case 2:
							path.Add(new fhpl(box.X - middle + leftShift, start.LhpO));
							path.Add(new fhpl(box.X - middle + leftShift, end.LhpO));
							break;
						case 3:
							path.Add(new fhpl(start.rhp3, box.Y - middle + topShift));
							path.Add(new fhpl(end.rhp3, box.Y - middle + topShift));
							break;
					}
					path.Add(end);
					break;
				}
				// Forward full circuit through sides first+1, first+2 and last-1, where last
				// equals first. The ends use firstKey and lastKey because both are registered on
				// one Eq1q.
				case 4:
				{
					LoopKey firstKey = new LoopKey(this, loop.Tlw4, true);
					LoopKey lastKey = new LoopKey(this, loop.Tlw4, false);
					fhpl start = a(box, sourcePort, first, sides[first].e(firstKey), helper, reference);
					fhpl end = a(box, targetPort, last, sides[last].e(lastKey), helper, reference);
					double lastCorner = sides[last - 1 & 3].e(key);
					double firstCorner = sides[first + 1 & 3].e(key);
					double opposite = sides[first + 2 & 3].e(key);
					path.Add(start);
					switch (first)
					{
						case 0:
							path.Add(new fhpl(box.X + box.Aj2A + firstCorner + rightShift, start.LhpO));
							path.Add(new fhpl(box.X + box.Aj2A + firstCorner + rightShift, box.Y + box.Vj2V + opposite + bottomShift));
							path.Add(new fhpl(box.X - lastCorner + leftShift, box.Y + box.Vj2V + opposite + bottomShift));
							path.Add(new fhpl(box.X - lastCorner + leftShift, end.LhpO));
							break;
						case 1:
							path.Add(new fhpl(start.rhp3, box.Y + box.Vj2V + firstCorner + bottomShift));
							path.Add(new fhpl(box.X - opposite + leftShift, box.Y + box.Vj2V + firstCorner + bottomShift));
							path.Add(new fhpl(box.X - opposite + leftShift, box.Y - lastCorner + topShift));
							path.Add(new fhpl(end.rhp3, box.Y - lastCorner + topShift));
							break;
						case 2:
							path.Add(new fhpl(box.X - firstCorner + leftShift, start.LhpO));
							path.Add(new fhpl(box.X - firstCorner + leftShift, box.Y - opposite + topShift));
							path.Add(new fhpl(box.X + box.Aj2A + lastCorner + rightShift, box.Y - opposite + topShift));
							path.Add(new fhpl(box.X + box.Aj2A + lastCorner + rightShift, end.LhpO));
							break;
						case 3:
							path.Add(new fhpl(start.rhp3, box.Y - firstCorner + topShift));
							path.Add(new fhpl(box.X + box.Aj2A + opposite + rightShift, box.Y - firstCorner + topShift));
							path.Add(new fhpl(box.X + box.Aj2A + opposite + rightShift, box.Y + box.Vj2V + lastCorner + bottomShift));
							path.Add(new fhpl(end.rhp3, box.Y + box.Vj2V + lastCorner + bottomShift));
							break;
					}
					path.Add(end);
					break;
				}
				// Adjacent sides reached the long way backward, through sides first-1 and last+1,
				// the two sides a one-corner route leaves out.
				case -1:
				{
					fhpl start = a(box, sourcePort, first, sides[first].e(key), helper, reference);
					fhpl end = a(box, targetPort, last, sides[last].e(key), helper, reference);
					double previous = sides[first - 1 & 3].e(key);
					double following = sides[last + 1 & 3].e(key);
					path.Add(start);
					switch (first)
					{
						case 0:
							path.Add(new fhpl(box.X - previous + leftShift, start.LhpO));
							path.Add(new fhpl(box.X - previous + leftShift, box.Y + box.Vj2V + following + bottomShift));
							path.Add(new fhpl(end.rhp3, box.Y + box.Vj2V + following + bottomShift));
							break;
						case 1:
							path.Add(new fhpl(start.rhp3, box.Y - previous + topShift));
							path.Add(new fhpl(box.X - following + leftShift, box.Y - previous + topShift));
							path.Add(new fhpl(box.X - following + leftShift, end.LhpO));
							break;
						case 2:
							path.Add(new fhpl(box.X + box.Aj2A + previous + rightShift, start.LhpO));
							path.Add(new fhpl(box.X + box.Aj2A + previous + rightShift, box.Y - following + topShift));
							path.Add(new fhpl(end.rhp3, box.Y - following + topShift));
							break;
						case 3:
							path.Add(new fhpl(start.rhp3, box.Y + box.Vj2V + previous + bottomShift));
							path.Add(new fhpl(box.X + box.Aj2A + following + rightShift, box.Y + box.Vj2V + previous + bottomShift));
							path.Add(new fhpl(box.X + box.Aj2A + following + rightShift, end.LhpO));
							break;
					}
					path.Add(end);
					break;
				}
				// The middle side is last+1; since last is first+2, this is first-1, the side
				// passed when stepping backward.
				case -2:
				{
					fhpl start = a(box, sourcePort, first, sides[first].e(key), helper, reference);
					fhpl end = a(box, targetPort, last, sides[last].e(key), helper, reference);
					double middle = sides[loop.rlwz + 1 & 3].e(key);
					path.Add(start);
					switch (first)
					{
						case 0:
							path.Add(new fhpl(box.X - middle + leftShift, start.LhpO));
							path.Add(new fhpl(box.X - middle + leftShift, end.LhpO));
							break;
						case 1:
							path.Add(new fhpl(start.rhp3, box.Y - middle + topShift));
							path.Add(new fhpl(end.rhp3, box.Y - middle + topShift));
							break;
						case 2:
							path.Add(new fhpl(box.X + box.Aj2A + rightShift + middle, start.LhpO));
							path.Add(new fhpl(box.X + box.Aj2A + rightShift + middle, end.LhpO));
							break;
						case 3:
							path.Add(new fhpl(start.rhp3, box.Y + box.Vj2V + bottomShift + middle));
							path.Add(new fhpl(end.rhp3, box.Y + box.Vj2V + bottomShift + middle));
							break;
					}
					path.Add(end);
					break;
				}
				// Here last is first-1, reached forward through first+1 and last-1.
				case -3:
				{
					fhpl start = a(box, sourcePort, first, sides[first].e(key), helper, reference);
					fhpl end = a(box, targetPort, last, sides[last].e(key), helper, reference);
					double next = sides[first + 1 & 3].e(key);
					double preceding = sides[last - 1 & 3].e(key);
					path.Add(start);
					switch (first)
					{
						case 0:
							path.Add(new fhpl(box.X + box.Aj2A + next + rightShift, start.LhpO));
							path.Add(new fhpl(box.X + box.Aj2A + next + rightShift, box.Y + box.Vj2V + preceding + bottomShift));
							path.Add(new fhpl(end.rhp3, box.Y + box.Vj2V + preceding + bottomShift));
							break;
						case 1:
							path.Add(new fhpl(start.rhp3, box.Y + box.Vj2V + next + bottomShift));
							path.Add(new fhpl(box.X - preceding + leftShift, box.Y + box.Vj2V + next + bottomShift));
							path.Add(new fhpl(box.X - preceding + leftShift, end.LhpO));
							break;
						case 2:
							path.Add(new fhpl(box.X - next + leftShift, start.LhpO));
							path.Add(new fhpl(box.X - next + leftShift, box.Y - preceding + topShift));
							path.Add(new fhpl(end.rhp3, box.Y - preceding + topShift));
							break;
						case 3:
							path.Add(new fhpl(start.rhp3, box.Y - next + topShift));
							path.Add(new fhpl(box.X + box.Aj2A + preceding + rightShift, box.Y - next + topShift));
							path.Add(new fhpl(box.X + box.Aj2A + preceding + rightShift, end.LhpO));
							break;
					}
					path.Add(end);
					break;
				}
				// Backward full circuit through first-1, first+2 and last+1, again with separate
				// end keys.
				case -4:
				{
					fhpl start = a(box, sourcePort, first, sides[first].e(new LoopKey(this, loop.Tlw4, true)), helper, reference);
					fhpl end = a(box, targetPort, last, sides[last].e(new LoopKey(this, loop.Tlw4, false)), helper, reference);
					double previous = sides[first - 1 & 3].e(key);
					double following = sides[last + 1 & 3].e(key);
					double opposite = sides[first + 2 & 3].e(key);
					path.Add(start);
					switch (first)
					{
						case 0:
							path.Add(new fhpl(box.X - previous + leftShift, start.LhpO));
							path.Add(new fhpl(box.X - previous + leftShift, box.Y + box.Vj2V + opposite + bottomShift));
							path.Add(new fhpl(box.X + box.Aj2A + following + rightShift, box.Y + box.Vj2V + opposite + bottomShift));
							path.Add(new fhpl(box.X + box.Aj2A + following + rightShift, end.LhpO));
							break;
						case 1:
							path.Add(new fhpl(start.rhp3, box.Y - previous + topShift));
							path.Add(new fhpl(box.X - opposite + leftShift, box.Y - previous + topShift));
							path.Add(new fhpl(box.X - opposite + leftShift, box.Y + box.Vj2V + following + bottomShift));
							path.Add(new fhpl(end.rhp3, box.Y + box.Vj2V + following + bottomShift));
							break;
						case 2:
							path.Add(new fhpl(box.X + box.Aj2A + previous + rightShift, start.LhpO));
							path.Add(new fhpl(box.X + box.Aj2A + previous + rightShift, box.Y - opposite + topShift));
							path.Add(new fhpl(box.X - following + leftShift, box.Y - opposite + topShift));
							path.Add(new fhpl(box.X - following + leftShift, end.LhpO));
							break;
						case 3:
							path.Add(new fhpl(start.rhp3, box.Y + box.Vj2V + previous + bottomShift));
							path.Add(new fhpl(box.X + box.Aj2A + opposite + rightShift, box.Y + box.Vj2V + previous + bottomShift));
							path.Add(new fhpl(box.X + box.Aj2A + opposite + rightShift, box.Y - following + topShift));
							path.Add(new fhpl(end.rhp3, box.Y - following + topShift));
							break;
					}
					path.Add(end);
					break;
				}
			}
			return path;
		}

		/// <summary>
		/// Per-edge minimum first-segment length from provider clwL, or the constructor default
		/// when the graph has none.
		/// </summary>
		protected virtual double ojyW([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
		{
			IDataProvider idataMap = graph.ijb7(clwL);
			if (idataMap != null)
			{
				return idataMap.GetDouble(edge);
			}
			return defaultFirstSegmentLength;
		}

		/// <summary>
		/// Octilinear routing only when slwr exists and returns true for the edge; without the
		/// provider every loop is orthogonal.
		/// </summary>
		protected virtual bool vYpo([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
		{
			IDataProvider idataMap = graph.ijb7(slwr);
			return idataMap != null && idataMap.GetBool(edge);
		}

		/// <summary>
		/// Without Plwt this is 0, leaving only the thickness term in octilinearLength.
		/// </summary>
		protected virtual double gYpW([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
		{
			IDataProvider idataMap = graph.ijb7(Plwt);
			if (idataMap != null)
			{
				return idataMap.GetDouble(edge);
			}
			return 0d;
		}

		/// <summary>
		/// Per-edge minimum last-segment length from llwn, or the default.
		/// </summary>
		protected virtual double BjyJ([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
		{
			IDataProvider idataMap = graph.ijb7(llwn);
			if (idataMap != null)
			{
				return idataMap.GetDouble(edge);
			}
			return defaultLastSegmentLength;
		}

		/// <summary>
		/// Per-edge spacing from Hlws, passed twice to the ordered Eq1q.a overload and once to the
		/// unordered one.
		/// </summary>
		protected virtual double RYpX([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
		{
			IDataProvider idataMap = graph.ijb7(Hlws);
			if (idataMap != null)
			{
				return idataMap.GetDouble(edge);
			}
			return defaultEdgeDistance;
		}

		/// <summary>
		/// Per-node clearance from UlwC, else the largest default: segment lengths 10 and edge
		/// distance 5 give 10.
		/// </summary>
		protected virtual double EYpJ([NotNull] LqyC graph, [NotNull] rAp6 node)
		{
			IDataProvider idataMap = graph.ijb7(UlwC);
			if (idataMap != null)
			{
				return idataMap.GetDouble(node);
			}
			return Math.Max(defaultEdgeDistance, Math.Max(defaultFirstSegmentLength, defaultLastSegmentLength));
		}

		/// <summary>
		/// Thickness from clwa, else 1; it feeds octilinearLength and every Eq1q registration.
		/// </summary>
		internal virtual double gYpK(LqyC graph, zaldaNia.Algorithms.Edge edge)
		{
			IDataProvider idataMap = graph.ijb7(clwa);
			if (idataMap != null)
			{
				return idataMap.GetDouble(edge);
			}
			return 1d;
		}

		/// <summary>
		/// Octilinear counterpart of OrthogonalPath. Each right-angle bend becomes two points cut
		/// back along both legs by the same amount, a 45-degree chamfer. Levels are a border plus
		/// the shift plus Mqm6 of the record that Eq1q.b returns for the loop's key. Cut lengths
		/// are differences of that record's fields, mostly Dqmo - lqm9 on the first leg and XqmU -
		/// HqmW on the last. Only bends are listed.
		/// </summary>
		private qqOh OctilinearPath(eAYX box, Eq1q[] sides, klwS loop, int rotation, fhpl sourcePort, fhpl targetPort, Hqjg helper, fhpl reference)
		{
			qqOh path = new qqOh();
			double right = box.X + box.Aj2A;
			double bottom = box.Y + box.Vj2V;
			bool relative = helper.b();
			double topShift = relative ? box.Vj2V * 0.5 + reference.Y : 0d;
			double rightShift = relative ? -box.Aj2A * 0.5 + reference.X : 0d;
			double bottomShift = relative ? -box.Vj2V * 0.5 + reference.Y : 0d;
			double leftShift = relative ? box.Aj2A * 0.5 + reference.X : 0d;
			switch (rotation)
			{
				case 0:
				{
					Eq1q.oqm3 info = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4));
					double cut = info.Dqmo - info.lqm9;
					// Side 0 falls under default.
					switch (loop.IlwQ)
					{
						case 1:
						{
							// Ports are centre-relative, so box.Y plus half the height plus the
							// port's Y is the absolute height of the start.
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							// Example: right 100, shift 0, Mqm6 20, cut 5, startY 30 and endY 50
							// give level 120 and points (115, 30), (120, 35), (120, 45), (115,
							// 50).
							double level = right + rightShift + info.Mqm6;
							fhpl p1 = new fhpl(level - cut, startY);
							path.Add(p1);
							// The chamfer leans toward the end: by +cut in Y when the end has the
							// larger Y, else by -cut.
							fhpl p2 = new fhpl(level, startY < endY ? startY + cut : startY - cut);
							path.Add(p2);
							path.Add(new fhpl(p2.rhp3, startY < endY ? endY - cut : endY + cut));
							path.Add(new fhpl(p1.rhp3, endY));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double level = bottom + bottomShift + info.Mqm6;
							fhpl p1 = new fhpl(startX, level - cut);
							path.Add(p1);
							fhpl p2 = new fhpl(startX < endX ? startX + cut : startX - cut, level);
							path.Add(p2);
							path.Add(new fhpl(startX < endX ? endX - cut : endX + cut, p2.LhpO));
							path.Add(new fhpl(endX, p1.LhpO));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double level = box.X + leftShift - info.Mqm6;
							fhpl p1 = new fhpl(level + cut, startY);
							path.Add(p1);
							fhpl p2 = new fhpl(level, startY < endY ? startY + cut : startY - cut);
							path.Add(p2);
							path.Add(new fhpl(p2.rhp3, startY < endY ? endY - cut : endY + cut));
							path.Add(new fhpl(p1.rhp3, endY));
							break;
						}
						default:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double level = box.Y + topShift - info.Mqm6;
							fhpl p1 = new fhpl(startX, level + cut);
							path.Add(p1);
							fhpl p2 = new fhpl(startX < endX ? startX + cut : startX - cut, level);
							path.Add(p2);
							path.Add(new fhpl(startX < endX ? endX - cut : endX + cut, p2.LhpO));
							path.Add(new fhpl(endX, p1.LhpO));
							break;
						}
					}
					break;
				}
				case 1:
				{
					Eq1q.oqm3 firstInfo = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 lastInfo = sides[loop.rlwz].b(new LoopKey(this, loop.Tlw4));
					double firstCut = firstInfo.Dqmo - firstInfo.lqm9;
					double lastCut = lastInfo.XqmU - lastInfo.HqmW;
					// One-corner routes hard-code the direction of both chamfers per first side.
					// Compare case 1 here, where the start moves +cut in Y, with the same case
					// under rotation 3, where it moves -cut.
					switch (loop.IlwQ)
					{
						case 1:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = right + rightShift + firstInfo.Mqm6;
							double lastLevel = bottom + bottomShift + lastInfo.Mqm6;
							path.Add(new fhpl(firstLevel - firstCut, startY));
							fhpl p2 = new fhpl(firstLevel, startY + firstCut);
							path.Add(p2);
							fhpl p3 = new fhpl(p2.rhp3, lastLevel - lastCut);
							path.Add(p3);
							fhpl p4 = new fhpl(p3.rhp3 - lastCut, lastLevel);
							path.Add(p4);
							fhpl p5 = new fhpl(endX + lastCut, p4.LhpO);
							path.Add(p5);
							path.Add(new fhpl(endX, p5.LhpO - lastCut));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = bottom + bottomShift + firstInfo.Mqm6;
							double lastLevel = box.X + leftShift - lastInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel - firstCut));
							fhpl p2 = new fhpl(startX - firstCut, firstLevel);
							path.Add(p2);
							fhpl p3 = new fhpl(lastLevel + lastCut, p2.LhpO);
							path.Add(p3);
							fhpl p4 = new fhpl(lastLevel, p3.LhpO - lastCut);
							path.Add(p4);
							fhpl p5 = new fhpl(p4.rhp3, endY + lastCut);
							path.Add(p5);
							path.Add(new fhpl(p5.rhp3 + lastCut, endY));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = box.X + leftShift - firstInfo.Mqm6;
							double lastLevel = box.Y + topShift - lastInfo.Mqm6;
							path.Add(new fhpl(firstLevel + firstCut, startY));
							fhpl p2 = new fhpl(firstLevel, startY - firstCut);
							path.Add(p2);
							fhpl p3 = new fhpl(p2.rhp3, lastLevel + lastCut);
							path.Add(p3);
							fhpl p4 = new fhpl(p3.rhp3 + lastCut, lastLevel);
							path.Add(p4);
							fhpl p5 = new fhpl(endX - lastCut, p4.LhpO);
							path.Add(p5);
							path.Add(new fhpl(endX, p5.LhpO + lastCut));
							break;
						}
						default:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = box.Y + topShift - firstInfo.Mqm6;
							double lastLevel = right + rightShift + lastInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel + firstCut));
							fhpl p2 = new fhpl(startX + firstCut, firstLevel);
							path.Add(p2);
							fhpl p3 = new fhpl(lastLevel - lastCut, p2.LhpO);
							path.Add(p3);
							fhpl p4 = new fhpl(lastLevel, p3.LhpO + lastCut);
							path.Add(p4);
							fhpl p5 = new fhpl(p4.rhp3, endY - lastCut);
							path.Add(p5);
							path.Add(new fhpl(p5.rhp3 - lastCut, endY));
							break;
						}
					}
					break;
				}
				case 2:
				{
					Eq1q.oqm3 firstInfo = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4));
					// For a forward two-corner loop the middle side is first+1.
					Eq1q.oqm3 middleInfo = sides[loop.IlwQ + 1 & 3].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 lastInfo = sides[loop.rlwz].b(new LoopKey(this, loop.Tlw4));
					double firstCut = firstInfo.Dqmo - firstInfo.lqm9;
					double lastCut = lastInfo.XqmU - lastInfo.HqmW;
					switch (loop.IlwQ)
					{
						case 1:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = right + rightShift + firstInfo.Mqm6;
							double middleLevel = bottom + bottomShift + middleInfo.Mqm6;
							double lastLevel = box.X + leftShift - lastInfo.Mqm6;
							fhpl p1 = new fhpl(firstLevel - firstCut, startY);
							path.Add(p1);
							fhpl p2 = new fhpl(firstLevel, startY + firstCut);
							path.Add(p2);
							// The corner between the first and middle levels is cut by firstCut on
							// both legs: this point sits firstCut before middleLevel, and p4
							// returns to p1's cross coordinate.
							path.Add(new fhpl(p2.rhp3, middleLevel - firstCut));
							fhpl p4 = new fhpl(p1.rhp3, middleLevel);
							path.Add(p4);
							fhpl p5 = new fhpl(lastLevel + lastCut, p4.LhpO);
							path.Add(p5);
							fhpl p6 = new fhpl(lastLevel, p5.LhpO - lastCut);
							path.Add(p6);
							path.Add(new fhpl(p6.rhp3, endY + lastCut));
							path.Add(new fhpl(p5.rhp3, endY));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = bottom + bottomShift + firstInfo.Mqm6;
							double middleLevel = box.X + leftShift - middleInfo.Mqm6;
							double lastLevel = box.Y + topShift - lastInfo.Mqm6;
							fhpl p1 = new fhpl(startX, firstLevel - firstCut);
							path.Add(p1);
							fhpl p2 = new fhpl(startX - firstCut, firstLevel);
							path.Add(p2);
							path.Add(new fhpl(middleLevel + firstCut, p2.LhpO));
							fhpl p4 = new fhpl(middleLevel, p1.LhpO);
							path.Add(p4);
							fhpl p5 = new fhpl(p4.rhp3, lastLevel + lastCut);
							path.Add(p5);
							fhpl p6 = new fhpl(p5.rhp3 + lastCut, lastLevel);
							path.Add(p6);
							path.Add(new fhpl(endX - lastCut, p6.LhpO));
							path.Add(new fhpl(endX, p5.LhpO));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = box.X + leftShift - firstInfo.Mqm6;
							double middleLevel = box.Y + topShift - middleInfo.Mqm6;
							double lastLevel = right + rightShift + lastInfo.Mqm6;
							fhpl p1 = new fhpl(firstLevel + firstCut, startY);
							path.Add(p1);
							fhpl p2 = new fhpl(firstLevel, startY - firstCut);
							path.Add(p2);
							path.Add(new fhpl(p2.rhp3, middleLevel + firstCut));
							fhpl p4 = new fhpl(p1.rhp3, middleLevel);
							path.Add(p4);
							fhpl p5 = new fhpl(lastLevel - lastCut, p4.LhpO);
							path.Add(p5);
							fhpl p6 = new fhpl(lastLevel, p5.LhpO + lastCut);
							path.Add(p6);
							path.Add(new fhpl(p6.rhp3, endY - lastCut));
							path.Add(new fhpl(p5.rhp3, endY));
							break;
						}
						default:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = box.Y + topShift - firstInfo.Mqm6;
							double middleLevel = right + rightShift + middleInfo.Mqm6;
							double lastLevel = bottom + bottomShift + lastInfo.Mqm6;
							fhpl p1 = new fhpl(startX, firstLevel + firstCut);
							path.Add(p1);
							fhpl p2 = new fhpl(startX + firstCut, firstLevel);
							path.Add(p2);
							path.Add(new fhpl(middleLevel - firstCut, p2.LhpO));
							fhpl p4 = new fhpl(middleLevel, p1.LhpO);
							path.Add(p4);
							fhpl p5 = new fhpl(p4.rhp3, lastLevel - lastCut);
							path.Add(p5);
							fhpl p6 = new fhpl(p5.rhp3 - lastCut, lastLevel);
							path.Add(p6);
							path.Add(new fhpl(endX + lastCut, p6.LhpO));
							path.Add(new fhpl(endX, p5.LhpO));
							break;
						}
					}
					break;
				}
				case 3:
				{
					Eq1q.oqm3 firstInfo = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 lastInfo = sides[loop.rlwz].b(new LoopKey(this, loop.Tlw4));
					double firstCut = firstInfo.Dqmo - firstInfo.lqm9;
					double lastCut = lastInfo.XqmU - lastInfo.HqmW;
					switch (loop.IlwQ)
					{
						case 1:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = right + rightShift + firstInfo.Mqm6;
							double lastLevel = box.Y + topShift - lastInfo.Mqm6;
							path.Add(new fhpl(firstLevel - firstCut, startY));
							fhpl p2 = new fhpl(firstLevel, startY - firstCut);
							path.Add(p2);
							fhpl p3 = new fhpl(p2.rhp3, lastLevel + lastCut);
							path.Add(p3);
							fhpl p4 = new fhpl(p3.rhp3 - lastCut, lastLevel);
							path.Add(p4);
							fhpl p5 = new fhpl(endX + lastCut, p4.LhpO);
							path.Add(p5);
							path.Add(new fhpl(endX, p5.LhpO + lastCut));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = bottom + bottomShift + firstInfo.Mqm6;
							double lastLevel = right + rightShift + lastInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel - firstCut));
							fhpl p2 = new fhpl(startX + firstCut, firstLevel);
							path.Add(p2);
							fhpl p3 = new fhpl(lastLevel - lastCut, p2.LhpO);
							path.Add(p3);
							fhpl p4 = new fhpl(lastLevel, p3.LhpO - lastCut);
							path.Add(p4);
							fhpl p5 = new fhpl(p4.rhp3, endY + lastCut);
							path.Add(p5);
							path.Add(new fhpl(p5.rhp3 - lastCut, endY));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = box.X + leftShift - firstInfo.Mqm6;
							double lastLevel = bottom + bottomShift + lastInfo.Mqm6;
							path.Add(new fhpl(firstLevel + firstCut, startY));
							fhpl p2 = new fhpl(firstLevel, startY + firstCut);
							path.Add(p2);
							fhpl p3 = new fhpl(p2.rhp3, lastLevel - lastCut);
							path.Add(p3);
							fhpl p4 = new fhpl(p3.rhp3 + lastCut, lastLevel);
							path.Add(p4);
							fhpl p5 = new fhpl(endX - lastCut, p4.LhpO);
							path.Add(p5);
							path.Add(new fhpl(endX, p5.LhpO - lastCut));
							break;
						}
						default:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = box.Y + topShift - firstInfo.Mqm6;
							double lastLevel = box.X + leftShift - lastInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel + firstCut));
							fhpl p2 = new fhpl(startX - firstCut, firstLevel);
							path.Add(p2);
							fhpl p3 = new fhpl(lastLevel + lastCut, p2.LhpO);
							path.Add(p3);
							fhpl p4 = new fhpl(lastLevel, p3.LhpO + lastCut);
							path.Add(p4);
							fhpl p5 = new fhpl(p4.rhp3, endY - lastCut);
							path.Add(p5);
							path.Add(new fhpl(p5.rhp3 + lastCut, endY));
							break;
						}
					}
					break;
				}
				case 4:
				{
					Eq1q.oqm3 firstInfo = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4, true));
					Eq1q.oqm3 lastInfo = sides[loop.rlwz].b(new LoopKey(this, loop.Tlw4, false));
					Eq1q.oqm3 nextInfo = sides[loop.IlwQ + 1 & 3].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 oppositeInfo = sides[loop.IlwQ + 2 & 3].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 previousInfo = sides[loop.rlwz - 1 & 3].b(new LoopKey(this, loop.Tlw4));
					// One cut per side record. ot is HqmW - XqmU, the reverse difference, so
					// adding it at the corner into the opposite level is the same as subtracting
					// XqmU - HqmW.
					double fc = firstInfo.Dqmo - firstInfo.lqm9;
					double lc = lastInfo.Dqmo - lastInfo.lqm9;
					double nc = nextInfo.Dqmo - nextInfo.lqm9;
					double oc = oppositeInfo.Dqmo - oppositeInfo.lqm9;
					double ot = oppositeInfo.HqmW - oppositeInfo.XqmU;
					double pc = previousInfo.Dqmo - previousInfo.lqm9;
					switch (loop.IlwQ)
					{
						case 0:
						{
							// Twelve points form six chamfers: the turn off the source leg, four
							// box corners and the turn onto the target leg.
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = box.Y + topShift - firstInfo.Mqm6;
							double lastLevel = box.Y + topShift - lastInfo.Mqm6;
							double nextLevel = right + rightShift + nextInfo.Mqm6;
							double oppositeLevel = bottom + bottomShift + oppositeInfo.Mqm6;
							double previousLevel = box.X + leftShift - previousInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel + fc));
							path.Add(new fhpl(startX + fc, firstLevel));
							path.Add(new fhpl(nextLevel - nc, firstLevel));
							path.Add(new fhpl(nextLevel, firstLevel + nc));
							path.Add(new fhpl(nextLevel, oppositeLevel + ot));
							path.Add(new fhpl(nextLevel + ot, oppositeLevel));
							path.Add(new fhpl(previousLevel + oc, oppositeLevel));
							path.Add(new fhpl(previousLevel, oppositeLevel - oc));
							path.Add(new fhpl(previousLevel, lastLevel + pc));
							path.Add(new fhpl(previousLevel + pc, lastLevel));
							path.Add(new fhpl(endX - lc, lastLevel));
							path.Add(new fhpl(endX, lastLevel + lc));
							break;
						}
						case 1:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = right + rightShift + firstInfo.Mqm6;
							double lastLevel = right + rightShift + lastInfo.Mqm6;
							double nextLevel = bottom + bottomShift + nextInfo.Mqm6;
							double oppositeLevel = box.X + leftShift - oppositeInfo.Mqm6;
							double previousLevel = box.Y + topShift - previousInfo.Mqm6;
							path.Add(new fhpl(firstLevel - fc, startY));
							path.Add(new fhpl(firstLevel, startY + fc));
							path.Add(new fhpl(firstLevel, nextLevel - nc));
							path.Add(new fhpl(firstLevel - nc, nextLevel));
							path.Add(new fhpl(oppositeLevel - ot, nextLevel));
							path.Add(new fhpl(oppositeLevel, nextLevel + ot));
							path.Add(new fhpl(oppositeLevel, previousLevel + oc));
							path.Add(new fhpl(oppositeLevel + oc, previousLevel));
							path.Add(new fhpl(lastLevel - pc, previousLevel));
							path.Add(new fhpl(lastLevel, previousLevel + pc));
							path.Add(new fhpl(lastLevel, endY - lc));
							path.Add(new fhpl(lastLevel - lc, endY));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = bottom + bottomShift + firstInfo.Mqm6;
							double lastLevel = bottom + bottomShift + lastInfo.Mqm6;
							double nextLevel = box.X + leftShift - nextInfo.Mqm6;
							double oppositeLevel = box.Y + topShift - oppositeInfo.Mqm6;
							double previousLevel = right + rightShift + previousInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel - fc));
							path.Add(new fhpl(startX - fc, firstLevel));
							path.Add(new fhpl(nextLevel + nc, firstLevel));
							path.Add(new fhpl(nextLevel, firstLevel - nc));
							path.Add(new fhpl(nextLevel, oppositeLevel - ot));
							path.Add(new fhpl(nextLevel - ot, oppositeLevel));
							path.Add(new fhpl(previousLevel - oc, oppositeLevel));
							path.Add(new fhpl(previousLevel, oppositeLevel + oc));
							path.Add(new fhpl(previousLevel, lastLevel - pc));
							path.Add(new fhpl(previousLevel - pc, lastLevel));
							path.Add(new fhpl(endX + lc, lastLevel));
							path.Add(new fhpl(endX, lastLevel - lc));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = box.X + leftShift - firstInfo.Mqm6;
							double lastLevel = box.X + leftShift - lastInfo.Mqm6;
							double nextLevel = box.Y + topShift - nextInfo.Mqm6;
							double oppositeLevel = right + rightShift + oppositeInfo.Mqm6;
							double previousLevel = bottom + bottomShift + previousInfo.Mqm6;
							path.Add(new fhpl(firstLevel + fc, startY));
							path.Add(new fhpl(firstLevel, startY - fc));
							path.Add(new fhpl(firstLevel, nextLevel + nc));
							path.Add(new fhpl(firstLevel + nc, nextLevel));
							path.Add(new fhpl(oppositeLevel + ot, nextLevel));
							path.Add(new fhpl(oppositeLevel, nextLevel - ot));
							path.Add(new fhpl(oppositeLevel, previousLevel - oc));
							path.Add(new fhpl(oppositeLevel - oc, previousLevel));
							path.Add(new fhpl(lastLevel + pc, previousLevel));
							path.Add(new fhpl(lastLevel, previousLevel - pc));
							path.Add(new fhpl(lastLevel, endY + lc));
							path.Add(new fhpl(lastLevel + lc, endY));
							break;
						}
					}
					break;
				}
				// Backward three-corner loop through first-1 and last+1. lt uses the reverse
				// difference on the last record, like ot in the full circuit.
				case -1:
				{
					Eq1q.oqm3 firstInfo = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 lastInfo = sides[loop.rlwz].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 previousInfo = sides[loop.IlwQ - 1 & 3].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 followingInfo = sides[loop.rlwz + 1 & 3].b(new LoopKey(this, loop.Tlw4));
					double fc = firstInfo.Dqmo - firstInfo.lqm9;
					double lc = lastInfo.Dqmo - lastInfo.lqm9;
					double lt = lastInfo.HqmW - lastInfo.XqmU;
					double pc = previousInfo.Dqmo - previousInfo.lqm9;
					double oc = followingInfo.Dqmo - followingInfo.lqm9;
					switch (loop.IlwQ)
					{
						case 0:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = box.Y + topShift - firstInfo.Mqm6;
							double lastLevel = right + rightShift + lastInfo.Mqm6;
							double previousLevel = box.X + leftShift - previousInfo.Mqm6;
							double followingLevel = bottom + bottomShift + followingInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel + fc));
							path.Add(new fhpl(startX - fc, firstLevel));
							path.Add(new fhpl(previousLevel + pc, firstLevel));
							path.Add(new fhpl(previousLevel, firstLevel + pc));
							path.Add(new fhpl(previousLevel, followingLevel - pc));
							path.Add(new fhpl(previousLevel + oc, followingLevel));
							path.Add(new fhpl(lastLevel - oc, followingLevel));
							path.Add(new fhpl(lastLevel, followingLevel - lc));
							path.Add(new fhpl(lastLevel, endY - lt));
							path.Add(new fhpl(lastLevel + lt, endY));
							break;
						}
						case 1:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = right + rightShift + firstInfo.Mqm6;
							double lastLevel = bottom + bottomShift + lastInfo.Mqm6;
							double previousLevel = box.Y + topShift - previousInfo.Mqm6;
							double followingLevel = box.X + leftShift - followingInfo.Mqm6;
							path.Add(new fhpl(firstLevel - fc, startY));
							path.Add(new fhpl(firstLevel, startY - fc));
							path.Add(new fhpl(firstLevel, previousLevel + pc));
							path.Add(new fhpl(firstLevel - pc, previousLevel));
							path.Add(new fhpl(followingLevel + pc, previousLevel));
							path.Add(new fhpl(followingLevel, previousLevel + oc));
							path.Add(new fhpl(followingLevel, lastLevel - oc));
							path.Add(new fhpl(followingLevel + lc, lastLevel));
							path.Add(new fhpl(endX + lt, lastLevel));
							path.Add(new fhpl(endX, lastLevel + lt));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = bottom + bottomShift + firstInfo.Mqm6;
							double lastLevel = box.X + leftShift - lastInfo.Mqm6;
							double previousLevel = right + rightShift + previousInfo.Mqm6;
							double followingLevel = box.Y + topShift - followingInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel - fc));
							path.Add(new fhpl(startX + fc, firstLevel));
							path.Add(new fhpl(previousLevel - pc, firstLevel));
							path.Add(new fhpl(previousLevel, firstLevel - pc));
							path.Add(new fhpl(previousLevel, followingLevel + pc));
							path.Add(new fhpl(previousLevel - oc, followingLevel));
							path.Add(new fhpl(lastLevel + oc, followingLevel));
							path.Add(new fhpl(lastLevel, followingLevel + lc));
							path.Add(new fhpl(lastLevel, endY + lt));
							path.Add(new fhpl(lastLevel - lt, endY));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = box.X + leftShift - firstInfo.Mqm6;
							double lastLevel = box.Y + topShift - lastInfo.Mqm6;
							double previousLevel = bottom + bottomShift + previousInfo.Mqm6;
							double followingLevel = right + rightShift + followingInfo.Mqm6;
							path.Add(new fhpl(firstLevel + fc, startY));
							path.Add(new fhpl(firstLevel, startY + fc));
							path.Add(new fhpl(firstLevel, previousLevel - pc));
							path.Add(new fhpl(firstLevel + pc, previousLevel));
							path.Add(new fhpl(followingLevel - pc, previousLevel));
							path.Add(new fhpl(followingLevel, previousLevel - oc));
							path.Add(new fhpl(followingLevel, lastLevel + oc));
							path.Add(new fhpl(followingLevel - lc, lastLevel));
							path.Add(new fhpl(endX - lt, lastLevel));
							path.Add(new fhpl(endX, lastLevel - lt));
							break;
						}
					}
					break;
				}
				// Backward two-corner loop: the middle side is first-1, and the chamfers mirror
				// the forward case.
				case -2:
				{
					Eq1q.oqm3 firstInfo = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 previousInfo = sides[loop.IlwQ - 1 & 3].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 lastInfo = sides[loop.rlwz].b(new LoopKey(this, loop.Tlw4));
					double firstCut = firstInfo.Dqmo - firstInfo.lqm9;
					double lastCut = lastInfo.XqmU - lastInfo.HqmW;
					switch (loop.IlwQ)
					{
						case 1:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = right + rightShift + firstInfo.Mqm6;
							double previousLevel = box.Y + topShift - previousInfo.Mqm6;
							double lastLevel = box.X + leftShift - lastInfo.Mqm6;
							fhpl p1 = new fhpl(firstLevel - firstCut, startY);
							path.Add(p1);
							fhpl p2 = new fhpl(firstLevel, startY - firstCut);
							path.Add(p2);
							path.Add(new fhpl(p2.rhp3, previousLevel + firstCut));
							fhpl p4 = new fhpl(p1.rhp3, previousLevel);
							path.Add(p4);
							fhpl p5 = new fhpl(lastLevel + lastCut, p4.LhpO);
							path.Add(p5);
							fhpl p6 = new fhpl(lastLevel, p5.LhpO + lastCut);
							path.Add(p6);
							path.Add(new fhpl(p6.rhp3, endY - lastCut));
							path.Add(new fhpl(p5.rhp3, endY));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = bottom + bottomShift + firstInfo.Mqm6;
							double previousLevel = right + rightShift + previousInfo.Mqm6;
							double lastLevel = box.Y + topShift - lastInfo.Mqm6;
							fhpl p1 = new fhpl(startX, firstLevel - firstCut);
							path.Add(p1);
							fhpl p2 = new fhpl(startX + firstCut, firstLevel);
							path.Add(p2);
							path.Add(new fhpl(previousLevel - firstCut, p2.LhpO));
							fhpl p4 = new fhpl(previousLevel, p1.LhpO);
							path.Add(p4);
							fhpl p5 = new fhpl(p4.rhp3, lastLevel + lastCut);
							path.Add(p5);
							fhpl p6 = new fhpl(p5.rhp3 - lastCut, lastLevel);
							path.Add(p6);
							path.Add(new fhpl(endX + lastCut, p6.LhpO));
							path.Add(new fhpl(endX, p5.LhpO));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = box.X + leftShift - firstInfo.Mqm6;
							double previousLevel = bottom + bottomShift + previousInfo.Mqm6;
							double lastLevel = right + rightShift + lastInfo.Mqm6;
							fhpl p1 = new fhpl(firstLevel + firstCut, startY);
							path.Add(p1);
							fhpl p2 = new fhpl(firstLevel, startY + firstCut);
							path.Add(p2);
							path.Add(new fhpl(p2.rhp3, previousLevel - firstCut));
							fhpl p4 = new fhpl(p1.rhp3, previousLevel);
							path.Add(p4);
							fhpl p5 = new fhpl(lastLevel - lastCut, p4.LhpO);
							path.Add(p5);
							fhpl p6 = new fhpl(lastLevel, p5.LhpO - lastCut);
							path.Add(p6);
							path.Add(new fhpl(p6.rhp3, endY + lastCut));
							path.Add(new fhpl(p5.rhp3, endY));
							break;
						}
						default:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = box.Y + topShift - firstInfo.Mqm6;
							double previousLevel = box.X + leftShift - previousInfo.Mqm6;
							double lastLevel = bottom + bottomShift + lastInfo.Mqm6;
							fhpl p1 = new fhpl(startX, firstLevel + firstCut);
							path.Add(p1);
							fhpl p2 = new fhpl(startX - firstCut, firstLevel);
							path.Add(p2);
							path.Add(new fhpl(previousLevel + firstCut, p2.LhpO));
							fhpl p4 = new fhpl(previousLevel, p1.LhpO);
							path.Add(p4);
							fhpl p5 = new fhpl(p4.rhp3, lastLevel - lastCut);
							path.Add(p5);
							fhpl p6 = new fhpl(p5.rhp3 + lastCut, lastLevel);
							path.Add(p6);
							path.Add(new fhpl(endX - lastCut, p6.LhpO));
							path.Add(new fhpl(endX, p5.LhpO));
							break;
						}
					}
					break;
				}
				// Forward three-corner loop through first+1 and last-1, with the same cut layout
				// as -1 but mirrored.
				case -3:
				{
					Eq1q.oqm3 firstInfo = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 lastInfo = sides[loop.rlwz].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 nextInfo = sides[loop.IlwQ + 1 & 3].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 precedingInfo = sides[loop.rlwz - 1 & 3].b(new LoopKey(this, loop.Tlw4));
					double fc = firstInfo.Dqmo - firstInfo.lqm9;
					double lc = lastInfo.Dqmo - lastInfo.lqm9;
					double lt = lastInfo.HqmW - lastInfo.XqmU;
					double nc = nextInfo.Dqmo - nextInfo.lqm9;
					double pc = precedingInfo.Dqmo - precedingInfo.lqm9;
					switch (loop.IlwQ)
					{
						case 0:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = box.Y + topShift - firstInfo.Mqm6;
							double lastLevel = box.X + leftShift - lastInfo.Mqm6;
							double nextLevel = right + rightShift + nextInfo.Mqm6;
							double precedingLevel = bottom + bottomShift + precedingInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel + fc));
							path.Add(new fhpl(startX + fc, firstLevel));
							path.Add(new fhpl(nextLevel - nc, firstLevel));
							path.Add(new fhpl(nextLevel, firstLevel + nc));
							path.Add(new fhpl(nextLevel, precedingLevel - nc));
							path.Add(new fhpl(nextLevel - pc, precedingLevel));
							path.Add(new fhpl(lastLevel + pc, precedingLevel));
							path.Add(new fhpl(lastLevel, precedingLevel - lc));
							path.Add(new fhpl(lastLevel, endY - lt));
							path.Add(new fhpl(lastLevel - lt, endY));
							break;
						}
						case 1:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = right + rightShift + firstInfo.Mqm6;
							double lastLevel = box.Y + topShift - lastInfo.Mqm6;
							double nextLevel = bottom + bottomShift + nextInfo.Mqm6;
							double precedingLevel = box.X + leftShift - precedingInfo.Mqm6;
							path.Add(new fhpl(firstLevel - fc, startY));
							path.Add(new fhpl(firstLevel, startY + fc));
							path.Add(new fhpl(firstLevel, nextLevel - nc));
							path.Add(new fhpl(firstLevel - nc, nextLevel));
							path.Add(new fhpl(precedingLevel + nc, nextLevel));
							path.Add(new fhpl(precedingLevel, nextLevel - pc));
							path.Add(new fhpl(precedingLevel, lastLevel + pc));
							path.Add(new fhpl(precedingLevel + lc, lastLevel));
							path.Add(new fhpl(endX + lt, lastLevel));
							path.Add(new fhpl(endX, lastLevel - lt));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = bottom + bottomShift + firstInfo.Mqm6;
							double lastLevel = right + rightShift + lastInfo.Mqm6;
							double nextLevel = box.X + leftShift - nextInfo.Mqm6;
							double precedingLevel = box.Y + topShift - precedingInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel - fc));
							path.Add(new fhpl(startX - fc, firstLevel));
							path.Add(new fhpl(nextLevel + nc, firstLevel));
							path.Add(new fhpl(nextLevel, firstLevel - nc));
							path.Add(new fhpl(nextLevel, precedingLevel + nc));
							path.Add(new fhpl(nextLevel + pc, precedingLevel));
							path.Add(new fhpl(lastLevel - pc, precedingLevel));
							path.Add(new fhpl(lastLevel, precedingLevel + lc));
							path.Add(new fhpl(lastLevel, endY + lt));
							path.Add(new fhpl(lastLevel + lt, endY));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = box.X + leftShift - firstInfo.Mqm6;
							double lastLevel = bottom + bottomShift + lastInfo.Mqm6;
							double nextLevel = box.Y + topShift - nextInfo.Mqm6;
							double precedingLevel = right + rightShift + precedingInfo.Mqm6;
							path.Add(new fhpl(firstLevel + fc, startY));
							path.Add(new fhpl(firstLevel, startY - fc));
							path.Add(new fhpl(firstLevel, nextLevel + nc));
							path.Add(new fhpl(firstLevel + nc, nextLevel));
							path.Add(new fhpl(precedingLevel - nc, nextLevel));
							path.Add(new fhpl(precedingLevel, nextLevel + pc));
							path.Add(new fhpl(precedingLevel, lastLevel - pc));
							path.Add(new fhpl(precedingLevel - lc, lastLevel));
							path.Add(new fhpl(endX - lt, lastLevel));
							path.Add(new fhpl(endX, lastLevel + lt));
							break;
						}
					}
					break;
				}
				// Backward full circuit through first-1, first+2 and last+1; the end records come
				// from the isFirst-tagged keys.
				case -4:
				{
					Eq1q.oqm3 firstInfo = sides[loop.IlwQ].b(new LoopKey(this, loop.Tlw4, true));
					Eq1q.oqm3 lastInfo = sides[loop.rlwz].b(new LoopKey(this, loop.Tlw4, false));
					Eq1q.oqm3 previousInfo = sides[loop.IlwQ - 1 & 3].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 oppositeInfo = sides[loop.IlwQ + 2 & 3].b(new LoopKey(this, loop.Tlw4));
					Eq1q.oqm3 followingInfo = sides[loop.rlwz + 1 & 3].b(new LoopKey(this, loop.Tlw4));
					double fc = firstInfo.Dqmo - firstInfo.lqm9;
					double lc = lastInfo.Dqmo - lastInfo.lqm9;
					double pc = previousInfo.Dqmo - previousInfo.lqm9;
					double oc = oppositeInfo.Dqmo - oppositeInfo.lqm9;
					double ot = oppositeInfo.HqmW - oppositeInfo.XqmU;
					double wc = followingInfo.Dqmo - followingInfo.lqm9;
					switch (loop.IlwQ)
					{
						case 0:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = box.Y + topShift - firstInfo.Mqm6;
							double lastLevel = box.Y + topShift - lastInfo.Mqm6;
							double previousLevel = box.X + leftShift - previousInfo.Mqm6;
							double oppositeLevel = bottom + bottomShift + oppositeInfo.Mqm6;
							double followingLevel = right + rightShift + followingInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel + fc));
							path.Add(new fhpl(startX - fc, firstLevel));
							path.Add(new fhpl(previousLevel + pc, firstLevel));
							path.Add(new fhpl(previousLevel, firstLevel + pc));
							path.Add(new fhpl(previousLevel, oppositeLevel + ot));
							path.Add(new fhpl(previousLevel - ot, oppositeLevel));
							path.Add(new fhpl(followingLevel - oc, oppositeLevel));
							path.Add(new fhpl(followingLevel, oppositeLevel - oc));
							path.Add(new fhpl(followingLevel, lastLevel + wc));
							path.Add(new fhpl(followingLevel - wc, lastLevel));
							path.Add(new fhpl(endX + lc, lastLevel));
							path.Add(new fhpl(endX, lastLevel + lc));
							break;
						}
						case 1:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = right + rightShift + firstInfo.Mqm6;
							double lastLevel = right + rightShift + lastInfo.Mqm6;
							double previousLevel = box.Y + topShift - previousInfo.Mqm6;
							double oppositeLevel = box.X + leftShift - oppositeInfo.Mqm6;
							double followingLevel = bottom + bottomShift + followingInfo.Mqm6;
							path.Add(new fhpl(firstLevel - fc, startY));
							path.Add(new fhpl(firstLevel, startY - fc));
							path.Add(new fhpl(firstLevel, previousLevel + pc));
							path.Add(new fhpl(firstLevel - pc, previousLevel));
							path.Add(new fhpl(oppositeLevel - ot, previousLevel));
							path.Add(new fhpl(oppositeLevel, previousLevel - ot));
							path.Add(new fhpl(oppositeLevel, followingLevel - oc));
							path.Add(new fhpl(oppositeLevel + oc, followingLevel));
							path.Add(new fhpl(lastLevel - wc, followingLevel));
							path.Add(new fhpl(lastLevel, followingLevel - wc));
							path.Add(new fhpl(lastLevel, endY + lc));
							path.Add(new fhpl(lastLevel - lc, endY));
							break;
						}
						case 2:
						{
							double startX = box.X + box.Aj2A * 0.5 + sourcePort.rhp3;
							double endX = box.X + box.Aj2A * 0.5 + targetPort.rhp3;
							double firstLevel = bottom + bottomShift + firstInfo.Mqm6;
							double lastLevel = bottom + bottomShift + lastInfo.Mqm6;
							double previousLevel = right + rightShift + previousInfo.Mqm6;
							double oppositeLevel = box.Y + topShift - oppositeInfo.Mqm6;
							double followingLevel = box.X + leftShift - followingInfo.Mqm6;
							path.Add(new fhpl(startX, firstLevel - fc));
							path.Add(new fhpl(startX + fc, firstLevel));
							path.Add(new fhpl(previousLevel - pc, firstLevel));
							path.Add(new fhpl(previousLevel, firstLevel - pc));
							path.Add(new fhpl(previousLevel, oppositeLevel - ot));
							path.Add(new fhpl(previousLevel + ot, oppositeLevel));
							path.Add(new fhpl(followingLevel + oc, oppositeLevel));
							path.Add(new fhpl(followingLevel, oppositeLevel + oc));
							path.Add(new fhpl(followingLevel, lastLevel - wc));
							path.Add(new fhpl(followingLevel + wc, lastLevel));
							path.Add(new fhpl(endX - lc, lastLevel));
							path.Add(new fhpl(endX, lastLevel - lc));
							break;
						}
						case 3:
						{
							double startY = box.Y + box.Vj2V * 0.5 + sourcePort.LhpO;
							double endY = box.Y + box.Vj2V * 0.5 + targetPort.LhpO;
							double firstLevel = box.X + leftShift - firstInfo.Mqm6;
							double lastLevel = box.X + leftShift - lastInfo.Mqm6;
							double previousLevel = bottom + bottomShift + previousInfo.Mqm6;
							double oppositeLevel = right + rightShift + oppositeInfo.Mqm6;
							double followingLevel = box.Y + topShift - followingInfo.Mqm6;
							path.Add(new fhpl(firstLevel + fc, startY));
							path.Add(new fhpl(firstLevel, startY + fc));
							path.Add(new fhpl(firstLevel, previousLevel - pc));
							path.Add(new fhpl(firstLevel + pc, previousLevel));
							path.Add(new fhpl(oppositeLevel + ot, previousLevel));
							path.Add(new fhpl(oppositeLevel, previousLevel + ot));
							path.Add(new fhpl(oppositeLevel, followingLevel + oc));
							path.Add(new fhpl(oppositeLevel - oc, followingLevel));
							path.Add(new fhpl(lastLevel + wc, followingLevel));
							path.Add(new fhpl(lastLevel, followingLevel + wc));
							path.Add(new fhpl(lastLevel, endY - lc));
							path.Add(new fhpl(lastLevel + lc, endY));
							break;
						}
					}
					break;
				}
			}
			return path;
		}

		/// <summary>
		/// Point distance outside side, aligned with the port: beside the box at the port's height
		/// for sides 1 and 3, above or below it at the port's X for sides 0 and 2. Example outside
		/// relative mode with box (0, 0, 100, 40), port (10, -5), side 1 and distance 15: (115,
		/// 15).
		/// </summary>
		internal static fhpl a(eAYX box, fhpl port, int side, double distance, Hqjg helper, fhpl reference)
		{
			bool relative = helper.b();
			double offsetX;
			double offsetY;
			// Sides 0 and 3 add the reference and sides 1 and 2 subtract it, so in relative mode
			// every side measures distance from the reference point. On side 1, x becomes box.X +
			// width/2 + reference.X + distance: 75 for reference X 10 in the example above.
			if (side == 0 || side == 3)
			{
				offsetX = relative ? box.Aj2A * 0.5 + reference.X : 0d;
				offsetY = relative ? box.Vj2V * 0.5 + reference.Y : 0d;
			}
			else
			{
				offsetX = relative ? box.Aj2A * 0.5 - reference.X : 0d;
				offsetY = relative ? box.Vj2V * 0.5 - reference.Y : 0d;
			}
			switch (side)
			{
				case 1:
					return new fhpl(box.X + box.Aj2A + distance - offsetX, box.Y + box.Vj2V * 0.5 + port.LhpO);
				case 2:
					return new fhpl(port.rhp3 + box.X + box.Aj2A * 0.5, box.Y + box.Vj2V - offsetY + distance);
				case 3:
					return new fhpl(box.X + offsetX - distance, box.Y + box.Vj2V * 0.5 + port.LhpO);
				default:
					return new fhpl(port.rhp3 + box.X + box.Aj2A * 0.5, box.Y + offsetY - distance);
			}
		}

		/// <summary>
		/// Must be called before CalculateLoops, which asks this provider for the node layout.
		/// </summary>
		internal virtual void ljcF(pVhg d)
		{
			layoutProvider = d;
		}

		/// <summary>
		/// Used together with referenceIndex in the SYmZ lookups of CalculateLoops.
		/// </summary>
		internal virtual void zYpC(sbyte d)
		{
			referenceMode = d;
		}

		internal virtual void GYOU(int d)
		{
			referenceIndex = d;
		}

		/// <summary>
		/// Only affects the blZH flag computed for newly gathered loops; copied records keep their
		/// stored flag.
		/// </summary>
		internal virtual void cYpr(bool d)
		{
			octilinearLoops = d;
		}

		/// <summary>
		/// Splits octilinearLength into its per-axis part for bendInset.
		/// </summary>
		private static readonly double Sqrt2 = Math.Sqrt(2d);
		/// <summary>
		/// Keys for the graph data providers read by the virtual getters. UlwC is looked up per
		/// node, all the others per edge.
		/// </summary>
		[NotNull]
		public static readonly ThhK<double> UlwC = new ThhK<double>(typeof(elwx), "SelfLoopCalculator", "MinimumNodeDistanceDpKey");
		[NotNull]
		public static readonly phhg<bool> slwr = new phhg<bool>(typeof(elwx), "SelfLoopCalculator", "OctilinearEdgesDpKey");
		[NotNull]
		public static readonly phhg<double> Plwt = new phhg<double>(typeof(elwx), "SelfLoopCalculator", "MinimumOctilinearSegmentLengthDpKey");
		[NotNull]
		public static readonly phhg<double> clwL = new phhg<double>(typeof(elwx), "SelfLoopCalculator", "MinimumFirstSegmentLengthDpKey");
		[NotNull]
		public static readonly phhg<double> llwn = new phhg<double>(typeof(elwx), "SelfLoopCalculator", "MinimumLastSegmentLengthDpKey");
		[NotNull]
		public static readonly phhg<double> Hlws = new phhg<double>(typeof(elwx), "SelfLoopCalculator", "MinimumEdgeDistanceDpKey");
		[NotNull]
		internal static readonly phhg<double> clwa = new phhg<double>(typeof(elwx), "SelfLoopCalculator", "ThicknessDpKey");

		/// <summary>
		/// Per-loop record held in the pool: the edge, its source-side and target-side numbers (0
		/// to 3), the Nq0S.a flag, and the rotation index from a (-4 to 4). The internal VYp5
		/// overload reads records with this same layout from previousLoops.
		/// </summary>
		internal sealed class klwS
		{
			internal zaldaNia.Algorithms.Edge Tlw4;
			internal int IlwQ;
			internal int rlwz;
			internal bool blZH;
			internal int ilZA;
			internal Jlly blZV;
			internal Jlly HlZq;
		}

		/// <summary>
		/// Identifies one loop's registration on an Eq1q. Equality and hash ignore owner, so keys
		/// for the same edge from different elwx instances compare equal. The two-argument
		/// constructor sets isFirst to false, so it matches a key built with isFirst false.
		/// </summary>
		private class LoopKey
		{
			private readonly zaldaNia.Algorithms.Edge edge;
			private readonly bool isFirst;
			private readonly elwx owner;

			public LoopKey(elwx owner, zaldaNia.Algorithms.Edge edge)
				: this(owner, edge, false)
			{
			}

			public LoopKey(elwx owner, zaldaNia.Algorithms.Edge edge, bool isFirst)
			{
				this.owner = owner;
				this.edge = edge;
				this.isFirst = isFirst;
			}

			public override bool Equals(object d)
			{
				if (ReferenceEquals(this, d))
				{
					return true;
				}
				// The GetType comparison rejects subclasses as well as unrelated types.
				if (d == null || GetType() != d.GetType())
				{
					return false;
				}
				LoopKey other = (LoopKey)d;
				return isFirst == other.isFirst && edge.Equals(other.edge);
			}

			public override int GetHashCode()
			{
				// Example: edge hash 7 gives 7 * 31 + 1 = 218 with isFirst and 217 without,
				// matching Equals, which compares the same two fields.
				int num = edge.GetHashCode();
				num = 31 * num + (isFirst ? 1 : 0);
				return num;
			}
		}
	}
}
