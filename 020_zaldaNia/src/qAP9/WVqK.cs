/*
 * Places a horizontal band for a time graph's tracks and returns either the set built by BVRK.a or
 * one wide line at the band's anchor height. ComputeBounds finds the band in one of two ways: when
 * timeGraph.b() is false it gathers per-edge lower and upper limits from edges touching the given
 * nodes and picks the position inside the most limits; otherwise it resizes the single node
 * timeGraph.f() between its incoming and outgoing neighbours. Both ways return a UVqD three
 * graph-widths wide, centred on the graph, whose anchor keeps the caller's X. The spacing value
 * widens the limits and is passed on to BVRK.a.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Computes the layout bounds for the tracks of a time graph.
	/// </summary>
	internal class WVqK
	{

		/// <summary>
		/// The distance that is kept between the tracks.
		/// </summary>
		private double spacing = 30;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double value)
		{
			spacing = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double a()
		{
			return spacing;
		}
		public WVqK() : base()
		{
		}

		/// <summary>
		/// Executes the layout on the given <see cref="LqyC"/>.
		/// </summary>
		public virtual ISortedSet a(LqyC graph, kVHG timeGraph, System.Collections.Generic.ISet<object> nodes, fhpl anchor, bool direct)
		{
			// These edges are only read by the limit branch of ComputeBounds.
			Phhn edges = timeGraph.j();

			UVqD bounds = this.ComputeBounds(graph, timeGraph, nodes, edges, anchor);

			ISortedSet result;
			if (direct)
			{
				// In direct mode the band, the anchor and the spacing go to BVRK.a, and its set is
				// returned as is.
				result = BVRK.a(graph, timeGraph, bounds, anchor, true, this.spacing);
			}
			else
			{
				result = new vqZ3(XVH0.qVHw.hVHZ);
				CqDv graphBounds = graph.Njax();
				double left = graphBounds.Ajs6();
				double right = graphBounds.rjse();
				// For left 100 and right 300 the line runs from -100 to 500 at the anchor's Y.
				XVH0.qVHw line = new XVH0.qVHw(new fhpl(left - (right - left), bounds.a().Y), new fhpl(right + (right - left), bounds.a().Y), 0);
				result.Add(line);
			}

			return result;
		}

		private UVqD ComputeBounds(LqyC graph, kVHG timeGraph, System.Collections.Generic.ISet<object> nodes, Phhn edges, fhpl anchor)
		{
			CqDv graphBounds = graph.Njax();

			double left = graphBounds.Ajs6();
			double right = graphBounds.rjse();
			double top = graphBounds.ojsB();
			double bottom = graphBounds.sjsb();
			// The graph height is the default gap on each side when no nearer limit exists.
			double height = bottom - top;

			// bounds of the time nodes
			DqDb timeBounds = VlAI.slVu(graph, timeGraph.c());
			double timeTop = timeBounds.ojsB();

			IDataProvider edgeFilter = graph.ijb7(wAnP.nAn9);

			if (!timeGraph.b())
			{
				NqCc offsets = graph.IjbT();
				gqJh nodeCursor = timeGraph.c();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;
					// Offsets are relative to the top of all time nodes, so each limit can
					// subtract the opposite end's offset.
					double offset = graph.Oja1(node).Y - timeTop;
					offsets.SetDouble(node, offset);
					nodeCursor.fj57();
				}

				// One slot per edge in cursor order; a slot stays null when the edge is filtered
				// out or neither end is in nodes, and edgeIndex advances for every edge.
				nVqt[] positions = new nVqt[edges.Count];
				int edgeIndex = 0;
				fqJR edgeCursor = edges.thhs();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					// A null provider lets every edge through.
					if (edgeFilter == null || edgeFilter.GetBool(edge))
					{
						if (nodes.Contains(edge.Source))
						{
							// A lower limit, kind 0.
							double lowerLimit = graph.EjKF(edge.Source) + graph.Cjap(edge.Source) / 2 + this.spacing - offsets.GetDouble(edge.Target);
							positions[edgeIndex] = new nVqt(lowerLimit, 0);
						}
						if (nodes.Contains(edge.Target))
						{
							double sourceSize = graph.Cjap(edge.Source);
							// When both ends are in nodes, this upper limit, kind 1, replaces the
							// lower one just stored in the same slot.
							double upperLimit = graph.EjKF(edge.Target) - graph.Cjap(edge.Target) / 2 - this.spacing - sourceSize - offsets.GetDouble(edge.Source);
							positions[edgeIndex] = new nVqt(upperLimit, 1);
						}
					}
					edgeIndex++;
					edgeCursor.fj57();
				}
				graph.Djb6(offsets);

				// find the position that lies within the most limits
				int bestCount = 0;
				double bestPosition = 0;
				double bestGapAfter = height;
				double bestGapBefore = height;
				// Each candidate counts upper limits at or above it and lower limits at or below
				// it, tracking the nearest of each. For lower 10, upper 50, lower 20: candidate 10
				// scores 2, candidate 50 scores 3 with gapBefore 30 and gapAfter 0, and candidate
				// 20 also scores 3 but loses the tie.
				for (int i = 0; i < positions.Length; i++)
				{
					if (positions[i] == null)
					{
						continue;
					}
					double position = positions[i].b();
					int count = 0;
					double gapAfter = height;
					double gapBefore = height;
					for (int j = 0; j < positions.Length; j++)
					{
						if (positions[j] == null)
						{
							continue;
						}
						if (positions[j].b() >= position && positions[j].a() == 1)
						{
							double distance = positions[j].b() - position;
							if (distance < gapAfter)
							{
								gapAfter = distance;
							}
							count++;
						}
						if (positions[j].b() <= position && positions[j].a() == 0)
						{
							double distance = position - positions[j].b();
							if (distance < gapBefore)
							{
								gapBefore = distance;
							}
							count++;
						}
					}
					// Strict comparison keeps the earliest of tied candidates; with no limits,
					// position 0 and gaps equal to height remain.
					if (count > bestCount)
					{
						bestCount = count;
						bestPosition = position;
						bestGapBefore = gapBefore;
						bestGapAfter = gapAfter;
					}
				}
				// The shift comes before y is derived, so the whole band moves by half of
				// timeBounds.Vj2V.
				bestPosition += timeBounds.Vj2V / 2;

				double x = left - (right - left);
				double width = (right - left) * 3;
				double y = bestPosition - bestGapBefore;
				double rangeHeight = bestGapBefore + bestGapAfter;
				return new UVqD(x, y, width, rangeHeight, new fhpl(anchor.X, bestPosition));
			}

			klQi neighbors = new klQi(graph);
			rAp6 timeNode = timeGraph.f();
			Phhn incoming = neighbors.DYUf(timeNode);
			Phhn outgoing = neighbors.XYUw(timeNode);
			// With no neighbours found, the lists are filled from the node's own edges.
			if ((incoming == null || incoming.Count == 0) && (outgoing == null || outgoing.Count == 0))
			{
				incoming.LqOu(timeNode.mApB(null));
				outgoing.LqOu(timeNode.BApE(null));
			}

			double lowerBound = top;
			bool hasLower = false;
			fqJR cursor = incoming.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				// Keeps the largest EjKF of a filtered incoming source that lies below top's
				// value.
				if ((edgeFilter == null || edgeFilter.GetBool(edge)) && graph.EjKF(edge.Source) > lowerBound)
				{
					lowerBound = graph.EjKF(edge.Source);
					hasLower = true;
				}
				cursor.fj57();
			}

			double upperBound = bottom;
			bool hasUpper = false;
			cursor = outgoing.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				// Keeps the smallest EjKF of a filtered outgoing target that is under bottom.
				if ((edgeFilter == null || edgeFilter.GetBool(edge)) && graph.EjKF(edge.Target) < upperBound)
				{
					upperBound = graph.EjKF(edge.Target);
					hasUpper = true;
				}
				cursor.fj57();
			}

			double neededHeight = 0;
			Bhm5 size = graph.Hja9(timeNode);
			double currentHeight = size.Height;
			// Lower 100, upper 300 and current height 150 give needed 200, so the node grows to
			// 200 and the centre is 200.
			if (hasLower & hasUpper)
			{
				neededHeight = upperBound - lowerBound;
			}
			else
			{
				neededHeight = currentHeight;
			}
			double newHeight = Math.Max(currentHeight, neededHeight);
			Bhm5 newSize = new Bhm5(size.Width, newHeight);
			graph.Mjem(timeNode, newSize);
			graph.Mjem(timeNode, newSize);

			double center = 0;
			Insets insets = gqw7.a(graph.ijb7(LlQv.TlQ2).Get(timeNode));
			// With neither bound the centre stays 0.
			if (hasLower & hasUpper)
			{
				center = (upperBound + lowerBound) / 2;
			}
			else if (hasLower && !hasUpper)
			{
				center = lowerBound + newSize.Height / 2 + this.spacing + insets.Top;
			}
			else if (!hasLower & hasUpper)
			{
				center = upperBound - newSize.Height / 2 - this.spacing - insets.Bottom;
			}

			double boundsX = left - (right - left);
			double boundsWidth = (right - left) * 3;
			neighbors.TjeK();
			// The centre is passed as the y argument, and the anchor sits at the caller's X and
			// that centre.
			return new UVqD(boundsX, center, boundsWidth, newHeight, new fhpl(anchor.X, center));
		}

		/// <summary>
		/// A limit: position b() and kind a(), where ComputeBounds uses 0 for lower and 1 for
		/// upper.
		/// </summary>
		internal class nVqt
		{
			private double position;
			private sbyte kind;
			internal nVqt(double value, sbyte type)
			{
				kind = type;
				position = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual sbyte a()
			{
				return kind;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual void a(sbyte value)
			{
				kind = value;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual double b()
			{
				return position;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual void a(double value)
			{
				position = value;
			}
		}
		/// <summary>
		/// The non-direct path reads this anchor's Y to place its line.
		/// </summary>
		public class UVqD : vAxE
		{
			private fhpl anchor;
			public UVqD(double x, double y, double width, double height, fhpl anchorPoint) : base(x, y, width, height)
			{
				anchor = anchorPoint;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual fhpl a()
			{
				return anchor;
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual void a(fhpl value)
			{
				anchor = value;
			}
		}
	}
}
