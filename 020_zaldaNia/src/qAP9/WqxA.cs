/*
 * Routes a selected set of edges between the nodes of a circular layout as arcs outside the
 * circle. The overload a(cVfv) chooses the edges according to the bundling policy. It gives each
 * edge a direction flag from the circle positions of its ends, cuts the circle open at a start
 * position, and lets an Xl00 router assign a per-edge result, all stored in a zqxm. The overload
 * a(zqxm, fhpl, oqwb) then optionally spreads the edges at each node by angle. It writes each path
 * as control points, arc points and smoothed corners, and can finish with curve fitting. The
 * layout and center fields are set by these two calls, and the geometry helpers read them.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	///  Produces an exterior routing of given circular edges.
	///  <p>
	///  Exterior routing minimizes crossings amongst circular layout edges by placing the circle edges
	///  on two different sides of the disc imposed by the circular layout.
	///  </summary>
	internal class WqxA
	{
		/// <summary>
		/// Key under which ApplyCurveFitting registers an AffectedEdgesProvider for the duration of
		/// the curve-fitting run; the same key is handed to the curve fitter through PjkK.
		/// </summary>
		private static readonly string AffectedEdgesDpKey = "y.layout.circular.ExteriorEdgeRouter.CURVE_FITTING_AFFECTED_EDGES_DP_KEY";

		private readonly LqyC graph;
		/// <summary>
		/// Values 1, 2 and 3 pick SelectNonCrossingEdges, SelectNonAdjacentEdges and
		/// SelectMarkedEdges; any other value makes SelectExteriorEdges return null, so a(cVfv)
		/// returns null.
		/// </summary>
		private readonly sbyte bundlingPolicy;
		private readonly ExteriorEdgeDescriptor policy;
		/// <summary>
		/// Set by a(zqxm, fhpl, oqwb) before any routing geometry is computed; every arc, control
		/// point and max-angle calculation measures from it.
		/// </summary>
		private fhpl center;
		/// <summary>
		/// Set by a(cVfv); GetMaxAngle reads node sizes from it, so that overload must run before
		/// angles are assigned.
		/// </summary>
		private cVfv layout;

		internal WqxA(LqyC graph, sbyte bundlingPolicy, ExteriorEdgeDescriptor policy)
		{
			this.graph = graph;
			this.bundlingPolicy = bundlingPolicy;
			this.policy = policy;
		}

		private Phhn SelectExteriorEdges(rAp6[] circle)
		{
			// Membership set of the circle nodes, used to tell edges that stay on the circle from
			// edges that leave it.
			oqwb circleNodes = new oqwb(circle.Length);
			oqwb excludedEdges = new oqwb();
			for (int i = 0; i < circle.Length; i++)
			{
				circleNodes.Add(circle[i]);
			}
			// Edges reached from a circle node whose target is not on the circle are excluded, so
			// each selector only considers edges between circle nodes.
			for (int j = 0; j < circle.Length; j++)
			{
				fqJR edges = circle[j].BApE(null);
				while (edges.vj5N())
				{
					if (!circleNodes.Contains(edges.SjnK.Target))
					{
						excludedEdges.Add(edges.SjnK);
					}
					edges.fj57();
				}
			}
			if (bundlingPolicy == 1)
			{
				return SelectNonCrossingEdges(graph, circle, excludedEdges);
			}
			if (bundlingPolicy == 2)
			{
				return SelectNonAdjacentEdges(circle, excludedEdges);
			}
			if (bundlingPolicy == 3)
			{
				return SelectMarkedEdges(graph, circle, excludedEdges);
			}
			return null;
		}

		/// <summary>
		///  Specialized version of shortest path that incorporates the intention to minimize crossings. If
		///  there's an interior circle that is on the shortest path between two adjacent nodes, the
		///  exterior path should make use of that intermediate circle.
		///  </summary>
		private static Phhn SelectNonCrossingEdges(LqyC layoutGraph, rAp6[] circle, oqwb excludedEdges)
		{
			qqOh candidates = new qqOh();
			// Maps each circle node to its position in circle; the map is handed back through Djb6
			// at the end on every path.
			NqCc nodeIndices = layoutGraph.IjbT();
			int n = circle.Length;
			for (int i = 0; i < n; i++)
			{
				nodeIndices.SetInt(circle[i], i);
				// Wraps around the array ends, e.g. with n = 5, position 0 gets previous 4 and
				// next 1.
				rAp6 previousNode = circle[i == 0 ? n - 1 : i - 1];
				rAp6 nextNode = circle[i == n - 1 ? 0 : i + 1];
				fqJR edges = circle[i].BApE(null);
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					// Edges to either circle neighbour are left out, since they need no exterior
					// route.
					if (edge.Target != previousNode && edge.Target != nextNode
						&& (excludedEdges == null || !excludedEdges.Contains(edge)))
					{
						candidates.Add(new WqxA.EdgeInfo(edge, layoutGraph.ajbS(edge), layoutGraph.wjaN(edge)));
					}
					edges.fj57();
				}
			}

			Phhn result = null;
			if (!candidates.kqOp())
			{
				// weights[from][to] and selections[from][to] are only used with from < to;
				// Register orders the pair that way.
				double[][] weights = (double[][])gqw7.a(typeof(double), new int[] { n, n });
				Phhn[][] selections = (Phhn[][])gqw7.a(typeof(Phhn), new int[] { n, n });
				WqxA.CrossingListener listener = new WqxA.CrossingListener(weights, selections, nodeIndices);
				// MAu6 hands pairs of candidates to the listener, which tests for a real crossing
				// itself and fills weights and selections.
				lAu0.MAu6(candidates, listener);
				// With no crossing at all the result stays null, which makes a(cVfv) return null.
				if (listener.HasImproved())
				{
					// Interval dynamic programming over circle positions, shortest spans first.
					// Span-1 intervals keep weight 0 because edges between circle neighbours never
					// become candidates.
					for (int diff = 2; diff < n; diff++)
					{
						for (int from = 0; from + diff < n; from++)
						{
							int to = from + diff;
							Phhn selection = selections[from][to];
							if (selection == null)
							{
								selection = new Phhn();
								selections[from][to] = selection;
							}
							// Picks the split k that maximises the two sub-interval weights, e.g.
							// weights[0][2] = 9.6 and weights[2][5] = 0 beat 0 and 0 for every
							// other k.
							double bestWeight = double.MinValue;
							int split = 0;
							for (int k = from + 1; k < to; k++)
							{
								double weight = weights[from][k] + weights[k][to];
								if (weight > bestWeight)
								{
									bestWeight = weight;
									split = k;
								}
							}
							// Sub-intervals with no crossing edge have no selection and contribute
							// nothing.
							if (selections[from][split] != null)
							{
								selection.WqOY(selections[from][split]);
							}
							if (selections[split][to] != null)
							{
								selection.WqOY(selections[split][to]);
							}
							// Adds to any weight Register already gave this interval, so the
							// interval's own crossing edge and the best split both count.
							weights[from][to] += bestWeight;
						}
					}
					// This interval is created by the loop whenever n >= 3.
					if (selections[0][n - 1] != null)
					{
						result = selections[0][n - 1];
					}
				}
			}
			layoutGraph.Djb6(nodeIndices);
			return result;
		}

		private static Phhn SelectNonAdjacentEdges(rAp6[] circle, oqwb excludedEdges)
		{
			Phhn result = new Phhn();
			for (int i = 0; i < circle.Length; i++)
			{
				rAp6 previousNode = circle[i == 0 ? circle.Length - 1 : i - 1];
				rAp6 nextNode = circle[i == circle.Length - 1 ? 0 : i + 1];
				fqJR edges = circle[i].BApE(null);
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					// Edges to the circle neighbours and excluded edges are skipped; every other
					// edge from a circle node is selected.
					if (edge.Target == previousNode || edge.Target == nextNode)
					{
						edges.fj57();
					}
					else if (excludedEdges != null && excludedEdges.Contains(edge))
					{
						edges.fj57();
					}
					else
					{
						result.Add(edge);
						edges.fj57();
					}
				}
			}
			return result;
		}

		private static Phhn SelectMarkedEdges(LqyC layoutGraph, rAp6[] circle, oqwb excludedEdges)
		{
			// No provider registered under GhA2.whAN means nothing is marked, and null makes the
			// caller give up.
			IDataProvider marker = layoutGraph.ijb7(GhA2.whAN);
			if (marker == null)
			{
				return null;
			}
			Phhn result = new Phhn();
			for (int i = 0; i < circle.Length; i++)
			{
				fqJR edges = circle[i].BApE(null);
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					// An edge is taken only when the provider marks it true and it was not
					// excluded for leaving the circle.
					if (marker.GetBool(edge) && (excludedEdges == null || !excludedEdges.Contains(edge)))
					{
						result.Add(edge);
					}
					edges.fj57();
				}
			}
			return result;
		}

		internal virtual zqxm a(cVfv layout)
		{
			this.layout = layout;
			// The node order of the circle; positions in this array are what all distances and
			// bundles below refer to.
			rAp6[] eulerCircuit = layout.LjKx().Mqs4();
			Phhn eulerPath = SelectExteriorEdges(eulerCircuit);
			// Both null (unknown policy, no provider, no crossing) and an empty selection end
			// routing here.
			if (eulerPath == null || eulerPath.kqOp())
			{
				return null;
			}
			zqxm metrics = new zqxm(eulerPath, policy);
			metrics.Bqx9 = eulerCircuit;
			// Maps node index (mApJ) to circle position; if a node occurs twice in the order, its
			// later position wins.
			int[] hash = new int[graph.yAmf()];
			Lqf3[] sequence = new Lqf3[eulerCircuit.Length];
			double maxNodeRadius = 0;
			for (int i = 0; i < eulerCircuit.Length; i++)
			{
				hash[eulerCircuit[i].mApJ()] = i;
				sequence[i] = new Lqf3();
				// Keeps half of the largest fjCA value, which zqxm.c adds to every bundle offset.
				maxNodeRadius = Math.Max(maxNodeRadius, layout.fjCA(eulerCircuit[i]) * 0.5);
			}
			// Must precede any call to zqxm.c, which reads this radius.
			metrics.a(maxNodeRadius);
			zaldaNia.Algorithms.Edge[] edgeOrder = metrics.a();
			for (int k = 0; k < edgeOrder.Length; k++)
			{
				zaldaNia.Algorithms.Edge edge = edgeOrder[k];
				// E.g. with 10 positions, source at 2 and target at 5: forward 3, backward 7, so
				// flipped is true; a tie also counts as flipped.
				int forwardDistance = ForwardDistance(edge, eulerCircuit, hash);
				int backwardDistance = eulerCircuit.Length - forwardDistance;
				bool flipped = forwardDistance <= backwardDistance;
				metrics.a(k, flipped);
				int sourceIndex = hash[edge.Source.mApJ()];
				int targetIndex = hash[edge.Target.mApJ()];
				// The walk covers the positions strictly between the ends on the shorter side.
				// Source 2, target 5 gives 3 and 4. Source 2, target 9 (not flipped) starts at 10,
				// wraps to 0, and gives 0 and 1.
				int start = (flipped ? sourceIndex : targetIndex) + 1;
				if (start == eulerCircuit.Length)
				{
					start = 0;
				}
				int? eulerEdgeIndex = new int?(k);
				int nextIndex;
				for (int m = start; (flipped && m != targetIndex) || (!flipped && m != sourceIndex); m = nextIndex)
				{
					// sequence[m] collects the indices of all edges whose chosen side passes over
					// position m.
					sequence[m].Add(eulerEdgeIndex);
					if (m == eulerCircuit.Length - 1)
					{
						nextIndex = 0;
					}
					else
					{
						nextIndex = m + 1;
					}
				}
			}
			IList<object>[] bundles = sequence;
			int startIndex = FindStartIndex(edgeOrder, eulerCircuit, hash, bundles);
			// Renumbers positions so startIndex becomes 0, e.g. with 5 positions and startIndex 3,
			// positions 3, 4, 0, 1, 2 become 0 to 4.
			if (startIndex != 0)
			{
				int position = startIndex;
				for (int l = 0; l < eulerCircuit.Length; l++)
				{
					hash[eulerCircuit[position].mApJ()] = l;
					if (position == eulerCircuit.Length - 1)
					{
						position = 0;
					}
					else
					{
						position++;
					}
				}
			}
			// Edges passing over the start position are flipped to their other side, so that no
			// interval has to cross the cut in the circle.
			IIterator iterator = sequence[startIndex].ri();
			while (iterator.HasNext())
			{
				int edgeIndex = gqw7.b((System.IConvertible)iterator.Next());
				metrics.a(edgeIndex, !metrics.a(edgeIndex));
			}
			rAp6 startNode = eulerCircuit[startIndex];
			// Each edge becomes an interval on a line with one slot per circle position.
			Xl00 router = new Xl00(0, (double)(edgeOrder.Length * 10), al6i.Horizontal);
			for (int e = 0; e < edgeOrder.Length; e++)
			{
				zaldaNia.Algorithms.Edge edge = edgeOrder[e];
				bool flipped = metrics.a(e);
				// Ports sit half a slot inside the interval ends, so two edges sharing an end node
				// do not share a coordinate.
				double sourcePortOrder = hash[flipped ? edge.Source.mApJ() : edge.Target.mApJ()];
				double targetPortOrder = hash[flipped ? edge.Target.mApJ() : edge.Source.mApJ()];
				// An edge whose walk ends at the start node closes at position n, the far end of
				// the opened line, instead of at 0.
				if ((edge.Target == startNode && flipped) || (edge.Source == startNode && !flipped))
				{
					targetPortOrder = eulerCircuit.Length;
				}
				router.LYH0(edge, new fhpl(sourcePortOrder + 0.5, 0), new fhpl(targetPortOrder - 0.5, 0));
			}
			router.EYHe();
			for (int i2 = 0; i2 < edgeOrder.Length; i2++)
			{
				// Stores each edge's router result in metrics.
				metrics.a(i2, router.qYHM(edgeOrder[i2]));
			}
			// Undoes the flip from before routing, so edges over the start position return to
			// their shorter-side direction.
			IIterator iterator3 = sequence[startIndex].ri();
			while (iterator3.HasNext())
			{
				int edgeIndex = gqw7.b((System.IConvertible)iterator3.Next());
				metrics.a(edgeIndex, !metrics.a(edgeIndex));
			}
			return metrics;
		}

		private static int ForwardDistance(zaldaNia.Algorithms.Edge edge, rAp6[] circle, int[] positions)
		{
			// E.g. 10 positions, source 7, target 2 gives 10 - 7 + 2 = 5. Equal positions give the
			// full length 10.
			int sourcePosition = positions[edge.Source.mApJ()];
			int targetPosition = positions[edge.Target.mApJ()];
			if (targetPosition <= sourcePosition)
			{
				return circle.Length - sourcePosition + targetPosition;
			}
			return targetPosition - sourcePosition;
		}

		private static int FindStartIndex(zaldaNia.Algorithms.Edge[] edgeOrder, rAp6[] circle, int[] positions, IList<object>[] bundles)
		{
			int bestCost = int.MaxValue;
			int bestIndex = -1;
			for (int i = 0; i < circle.Length; i++)
			{
				// A position for which mqf8.b holds is taken at once, before any cost is summed.
				if (mqf8.b<object>(bundles[i]))
				{
					return i;
				}
				IIterator iterator = mqf8.c<object>(bundles[i]);
				int cost = 0;
				while (iterator.HasNext())
				{
					int index = gqw7.b((System.IConvertible)iterator.Next());
					int forwardDistance = ForwardDistance(edgeOrder[index], circle, positions);
					int backwardDistance = circle.Length - forwardDistance;
					// Each edge over position i costs how unbalanced its two sides are. With 10
					// positions, a forward distance of 3 costs 4 and of 5 costs 0, so cuts under
					// nearly balanced edges are preferred.
					cost += Math.Abs(forwardDistance - backwardDistance);
				}
				if (cost < bestCost)
				{
					bestCost = cost;
					bestIndex = i;
				}
			}
			// Stays -1 only when the circle is empty.
			return bestIndex;
		}

		/// <summary>
		/// Chooses a circular position for all of the affected nodes and calculates an edge route for
		/// the route consisting of a single Bezier curve using the information available in the
		/// metrics.
		/// </summary>
		/// <param name="metrics">metrics for calculation purpose.</param>
		/// <param name="center">Offset of the exterior route.</param>
		/// <param name="affectedEdges">affected edges</param>
		internal virtual void a(zqxm metrics, fhpl center, oqwb affectedEdges)
		{
			if (metrics == null)
			{
				return;
			}
			this.center = center;
			// A fresh set is created only when curve fitting will need to know which edges were
			// routed here.
			if (affectedEdges == null && policy.Wj7u())
			{
				affectedEdges = new oqwb();
			}
			// Without a positive preferred angle, every angle stays 0 and control points lie
			// straight out from each node.
			if (policy.GetPreferredAngle() > 0)
			{
				AssignBundleAngles(metrics);
			}
			zaldaNia.Algorithms.Edge[] edgeOrder = metrics.a();
			for (int i = 0; i < edgeOrder.Length; i++)
			{
				zaldaNia.Algorithms.Edge edge = edgeOrder[i];
				bool flipped = metrics.a(i);
				int bundle = metrics.b(i);
				// The bundle index sets how far beyond the circle this edge runs.
				double offset = metrics.c(bundle);
				double angleA = metrics.d(i);
				double angleB = metrics.e(i);
				RouteEdge(edge, flipped, offset, angleA, angleB);
				if (affectedEdges != null)
				{
					affectedEdges.Add(edge);
				}
			}
			if (policy.Wj7u())
			{
				ApplyCurveFitting(graph, affectedEdges);
			}
		}

		private void AssignBundleAngles(zqxm metrics)
		{
			zaldaNia.Algorithms.Edge[] edgeOrder = metrics.a();
			// Per node, one list of edges leaving on the flipped side and one for the other side.
			// An edge counts as forward at its source and backward at its target when flipped, and
			// the reverse otherwise.
			NqCc forwardBundles = graph.IjbT();
			NqCc backwardBundles = graph.IjbT();
			XqXT edgeIndices = graph.Cjb0();
			for (int j = 0; j < edgeOrder.Length; j++)
			{
				zaldaNia.Algorithms.Edge edge = edgeOrder[j];
				edgeIndices.SetInt(edge, j);
				bool flipped = metrics.a(j);
				AddToBundle(edge, edge.Source, flipped ? forwardBundles : backwardBundles);
				AddToBundle(edge, edge.Target, flipped ? backwardBundles : forwardBundles);
			}
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				Phhn list = (Phhn)forwardBundles.Get(node);
				Phhn list2 = (Phhn)backwardBundles.Get(node);
				int edgeCount = (list == null ? 0 : list.Count) + (list2 == null ? 0 : list2.Count);
				// A node with a single routed edge keeps angle 0.
				if (edgeCount > 1)
				{
					int maxBundle = GetMaxBundle(metrics, edgeIndices, list, list2);
					double minAngle = ih1s.kh1w(policy.GetPreferredAngle());
					double angleStep;
					bool skipFirst;
					bool skipFirst2;
					// Only one side is used, so that side starts at angle 0 and the step is sized
					// for all its edges.
					if (list == null || list.kqOp())
					{
						angleStep = GetAngleStep(node, metrics, maxBundle, minAngle, list2.Count);
						skipFirst = false;
						skipFirst2 = true;
					}
					else if (list2 == null || list2.kqOp())
					{
						angleStep = GetAngleStep(node, metrics, maxBundle, minAngle, list.Count);
						skipFirst = true;
						skipFirst2 = false;
					}
					else
					{
						// With exactly one edge on each side, both start at one step; otherwise
						// the larger side puts its first edge at 0 and sizes its step for one edge
						// fewer.
						bool shared = !(edgeCount == 2);
						double step;
						double step2;
						if (list.Count >= list2.Count)
						{
							skipFirst = shared;
							skipFirst2 = false;
							step = GetAngleStep(node, metrics, maxBundle, minAngle, list.Count - (shared ? 1 : 0));
							step2 = GetAngleStep(node, metrics, maxBundle, minAngle, list2.Count);
						}
						else
						{
							skipFirst = false;
							skipFirst2 = shared;
							step = GetAngleStep(node, metrics, maxBundle, minAngle, list2.Count - (shared ? 1 : 0));
							step2 = GetAngleStep(node, metrics, maxBundle, minAngle, list.Count);
						}
						// Both sides use the smaller step, so neither side exceeds its available
						// angle.
						angleStep = Math.Min(step, step2);
					}
					ApplyAngles(node, list, metrics, edgeIndices, angleStep, skipFirst);
					ApplyAngles(node, list2, metrics, edgeIndices, angleStep, skipFirst2);
				}
				nodeCursor.fj57();
			}
			// All three maps are handed back to the graph once the angles are in metrics.
			graph.Djb6(forwardBundles);
			graph.Djb6(backwardBundles);
			graph.Fjbv(edgeIndices);
		}

		private void ApplyCurveFitting(LqyC layoutGraph, oqwb affectedEdges)
		{
			vqSY curveFitting = new vqSY(null);
			curveFitting.sjaJ(0);
			curveFitting.PjkK = AffectedEdgesDpKey;
			// The provider must be registered before ApplyLayout so that only the affected edges
			// are fitted, and it is removed again right after.
			layoutGraph.ujeh(AffectedEdgesDpKey, new WqxA.AffectedEdgesProvider(affectedEdges));
			curveFitting.ApplyLayout(layoutGraph);
			layoutGraph.Ijbk(AffectedEdgesDpKey);
		}

		/// <summary>
		/// Returns the highest bundle index among the given edges.
		/// </summary>
		private int GetMaxBundle(zqxm metrics, XqXT edgeIndices, Phhn first, Phhn second)
		{
			Phhn edges = new Phhn();
			if (first != null)
			{
				edges.WqOY(first);
			}
			if (second != null)
			{
				edges.WqOY(second);
			}
			// Bundle indices below 0 would be reported as 0.
			int maxBundle = 0;
			fqJR iterator = edges.thhs();
			while (iterator.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = iterator.SjnK;
				int index = edgeIndices.GetInt(edge);
				maxBundle = Math.Max(maxBundle, metrics.b(index));
				iterator.fj57();
			}
			return maxBundle;
		}

		/// <summary>
		/// Determines the maximum angle from node to the lines used to fix the edges.
		/// </summary>
		private double GetAngleStep(rAp6 node, zqxm metrics, int maxBundle, double minAngle, int count)
		{
			double maxAngle = GetMaxAngle(node, metrics, maxBundle);
			// E.g. minAngle 0.2, count 5 and maxAngle 0.6: 1.0 exceeds 0.6, so the step shrinks to
			// 0.12.
			if (minAngle * count > maxAngle)
			{
				return maxAngle / count;
			}
			return minAngle;
		}

		/// <summary>
		/// Determines the maximum angle from node to the lines used to fix the edges.
		/// </summary>
		private double GetMaxAngle(rAp6 node, zqxm metrics, int maxBundle)
		{
			double bundleOffset = metrics.c(maxBundle);
			fhpl location = graph.JjK9(node);
			// Radius of the routing circle for the outermost bundle at this node.
			double radius = location.XhpR(center) + bundleOffset + a(policy.GetPreferredCurveLength());
			nhpx direction = new nhpx(location, center);
			direction.tYvc();
			direction.EjfS(radius * 4);
			double nodeRadius = layout.fjCA(node) * 0.5;
			// A vector perpendicular to the center-to-node direction; it is used to offset to one
			// side of the node and then the other.
			nhpx orthogonal = nhpx.whpo(direction);
			orthogonal.EjfS(nodeRadius);
			fhpl first = ProjectToRadius(location, orthogonal, radius);
			orthogonal.EjfS(-1);
			fhpl second = ProjectToRadius(location, orthogonal, radius);
			nhpx secondDirection = new nhpx(second, location);
			nhpx firstDirection = new nhpx(first, location);
			// Half the angle the two projected side points subtend at the node, never more than 45
			// degrees.
			return Math.Min(nhpx.Angle(secondDirection, firstDirection) * 0.5, Math.PI / 4);
		}

		private fhpl ProjectToRadius(fhpl location, nhpx offset, double radius)
		{
			// Moves location + offset radially onto the circle of the given radius around center.
			nhpx direction = new nhpx(nhpx.Add(location, offset), center);
			direction.tYvc();
			direction.EjfS(radius);
			return nhpx.Add(center, direction);
		}

		/// <summary>
		/// Applies the settings in angle to the bundle while making certain all edges share at least a
		/// common point with the bundle's main control line.
		/// </summary>
		private void ApplyAngles(rAp6 node, Phhn bundle, zqxm metrics, XqXT edgeIndices, double angleStep, bool skipFirst)
		{
			if (bundle == null || bundle.kqOp())
			{
				return;
			}
			// The edge in the highest bundle comes first and gets the smallest angle.
			bundle.iqOg(new WqxA.BundleComparer(metrics, edgeIndices));
			double angle = 0;
			if (skipFirst)
			{
				angle = 0;
			}
			else
			{
				angle = angleStep;
			}
			fqJR iterator = bundle.thhs();
			while (iterator.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = iterator.SjnK;
				// The node's end of the edge decides which angle it fills; a self-loop only ever
				// sets angleA.
				if (edge.Source == node)
				{
					metrics.a(edgeIndices.GetInt(edge), angle);
				}
				else
				{
					metrics.b(edgeIndices.GetInt(edge), angle);
				}
				angle += angleStep;
				iterator.fj57();
			}
		}

		private static void AddToBundle(zaldaNia.Algorithms.Edge edge, rAp6 node, NqCc bundles)
		{
			Phhn bundle = (Phhn)bundles.Get(node);
			if (bundle == null)
			{
				bundle = new Phhn();
				bundles.Set(node, bundle);
			}
			bundle.Add(edge);
		}

		private void RouteEdge(zaldaNia.Algorithms.Edge edge, bool flipped, double offset, double angleA, double angleB)
		{
			// Both corners are rounded over this length; 0 keeps the sharp polyline.
			double smoothing = a(policy.GetPreferredCurveLength());
			fhpl sourceLocation = graph.JjK9(edge.Source);
			fhpl sourcePoint = GetControlPoint(sourceLocation, offset, flipped, angleA);
			fhpl targetLocation = graph.JjK9(edge.Target);
			// The target end uses the opposite inward sense, so both ends tilt consistently along
			// the arc.
			fhpl targetPoint = GetControlPoint(targetLocation, offset, !flipped, angleB);
			qqOh points = new qqOh();
			points.Add(sourcePoint);
			AddArcPoints(smoothing, sourcePoint, targetPoint, points, flipped);
			points.Add(targetPoint);
			if (smoothing > 0)
			{
				// Drops the source control point; the curve built next replaces that corner.
				points.WqO9();
				fhpl firstArcPoint = (fhpl)points.HqOL;
				nhpx sourceDirection = new nhpx(sourceLocation, sourcePoint);
				sourceDirection.tYvc();
				sourceDirection.EjfS(smoothing);
				// Point this far from the control point towards the source node, where the rounded
				// corner begins.
				fhpl sourceStart = nhpx.Add(sourcePoint, sourceDirection);
				HhGx sourceCell = points.bqOR(sourceStart);
				// Quadratic curve from sourceStart around the dropped control point to the first
				// arc point, added at sourceCell.
				qqOh sourceCurve = ApproximateCurve(sourceStart, sourcePoint, firstArcPoint);
				while (!sourceCurve.kqOp())
				{
					points.WqOm(sourceCurve.NqOT(), sourceCell);
				}

				// Drops the target control point and rounds that corner the same way, ending near
				// the target node.
				points.NqOT();
				fhpl lastArcPoint = (fhpl)points.AqOs;
				nhpx targetDirection = new nhpx(targetLocation, targetPoint);
				targetDirection.tYvc();
				targetDirection.EjfS(smoothing);
				fhpl targetEnd = nhpx.Add(targetPoint, targetDirection);
				HhGx targetCell = points.XqOG(targetEnd);
				qqOh targetCurve = ApproximateCurve(lastArcPoint, targetPoint, targetEnd);
				while (!targetCurve.kqOp())
				{
					points.qqO3(targetCurve.WqO9(), targetCell);
				}
			}
			graph.hjaE(edge, points);
		}

		internal static double a(double value)
		{
			// E.g. 20 gives about 14.14.
			return value / Math.Sqrt(2);
		}

		private void AddArcPoints(double minDistance, fhpl start, fhpl end, qqOh points, bool clockwise)
		{
			nhpx startVector = new nhpx(start, center);
			nhpx endVector = new nhpx(end, center);
			double totalAngle;
			if (clockwise)
			{
				// The non-clockwise case takes the remaining part of the full turn.
				totalAngle = nhpx.Angle(startVector, endVector);
			}
			else
			{
				totalAngle = (Math.PI * 2) - nhpx.Angle(startVector, endVector);
			}
			double radius = center.XhpR(start);
			// Angle whose chord has the arc step's length. E.g. radius 100 and step 3 gives about
			// 0.03 rad. A radius below half the step makes Asin return NaN, and the loop adds
			// nothing.
			double angleStep = Math.Asin(GetArcStep() / (radius * 2)) * 2;
			for (double angle = angleStep; angle < totalAngle; angle += angleStep)
			{
				fhpl point = nhpx.Add(center, startVector.lYTS(clockwise ? angle : -angle));
				if (minDistance > 0)
				{
					// Arc points closer than minDistance to either end are left out, so the
					// rounded corners have room; reaching the end zone stops the walk.
					if (point.XhpR(end) < minDistance)
					{
						break;
					}
					if (point.XhpR(start) < minDistance)
					{
						continue;
					}
				}
				points.Add(point);
			}
		}

		private double GetArcStep()
		{
			if (policy.GetSmoothness() == 1)
			{
				return 3d;
			}
			// Smoothness 0.5 gives a 26.5 step and 0 gives 50; smoother means denser arc points.
			return 3 + 47 * (1 - policy.GetSmoothness());
		}

		/// <summary>
		/// Intersects the circle with the given center and radius with the segment between the two points.
		/// </summary>
		private static fhpl IntersectCircle(fhpl circleCenter, double radius, fhpl p1, fhpl p2)
		{
			double dx = p2.X - p1.X;
			double dy = p2.Y - p1.Y;
			// Quadratic in t for p1 + t * (p2 - p1) meeting the circle.
			double qa = dx * dx + dy * dy;
			double qb = 2 * (dx * (p1.X - circleCenter.X) + dy * (p1.Y - circleCenter.Y));
			double qc = (p1.X - circleCenter.X) * (p1.X - circleCenter.X) + (p1.Y - circleCenter.Y) * (p1.Y - circleCenter.Y) - radius * radius;
			double discriminant = qb * qb - 4 * qa * qc;
			// A segment of near-zero length has no direction to intersect along.
			if (qa <= 1e-06)
			{
				throw new InvalidOperationException("Should find two line circle intersections");
			}
			if (discriminant > 0)
			{
				double t1 = (-qb + Math.Sqrt(discriminant)) / (2 * qa);
				fhpl first = new fhpl(p1.X + t1 * dx, p1.Y + t1 * dy);
				double t2 = (-qb - Math.Sqrt(discriminant)) / (2 * qa);
				fhpl second = new fhpl(p1.X + t2 * dx, p1.Y + t2 * dy);
				// The root lying on the segment wins, checked first root first.
				if (IsOnSegment(p1, p2, first))
				{
					return first;
				}
				if (IsOnSegment(p1, p2, second))
				{
					return second;
				}
				throw new InvalidOperationException("Illegal intersection (not contained on original segment)");
			}
			// A tangent (zero discriminant) or a miss also throws.
			throw new InvalidOperationException("Should find two line circle intersections");
		}

		private static bool IsOnSegment(fhpl start, fhpl end, fhpl point)
		{
			double tolerance = 0.1;
			double x = point.rhp3 - tolerance;
			double y = point.LhpO - tolerance;
			// Passes a 0.2 by 0.2 box around the point and the segment ends to AA4F.DA4B.
			return AA4F.DA4B(x, y, x + 2 * tolerance, y + 2 * tolerance, start.rhp3, start.LhpO, end.rhp3, end.LhpO);
		}

		/// <summary>
		/// Determines the intersection of a line with the tangent to the circular layout.
		/// </summary>
		/// <param name="location"> represents the node on the circular layout circle.</param>
		/// <param name="offset">restriction angle amount</param>
		/// <param name="inward"> is inward direction ?</param>
		/// <param name="angle">restriction angle direction</param>
		private fhpl GetControlPoint(fhpl location, double offset, bool inward, double angle)
		{
			nhpx direction = new nhpx(location, center);
			double distance = direction.bjxM();
			double radius = distance + offset + a(policy.GetPreferredCurveLength());
			direction.tYvc();
			fhpl result;
			// Angle 0 places the point straight out from the node on the routing circle.
			if (angle == 0)
			{
				direction.EjfS(radius);
				result = nhpx.Add(center, direction);
			}
			else
			{
				direction.EjfS(offset + distance);
				nhpx toLocation = new nhpx(nhpx.Add(center, direction), location);
				// The base vector points from the node outward by offset and is turned by the
				// angle; the inward flag picks the turn direction.
				nhpx rotated = toLocation.lYTS(inward ? angle : -angle);
				fhpl lineStart = nhpx.Add(location, rotated);
				rotated.tYvc();
				rotated.EjfS(radius * 4);
				fhpl lineEnd = nhpx.Add(location, rotated);
				// The turned ray is extended far enough (radius * 4) to reach the routing circle,
				// and the crossing point becomes the control point.
				result = IntersectCircle(center, radius, lineStart, lineEnd);
			}
			return result;
		}

		/// <summary>
		/// Subdivides the curve into segments of a polyline that’s located approximately on the Bezier
		/// curve.
		/// </summary>
		private qqOh ApproximateCurve(fhpl start, fhpl control, fhpl end)
		{
			// Converts the quadratic curve to a cubic by placing the cubic's inner points two
			// thirds of the way towards the control point.
			double c1x = start.X * 0.3333333333333333 + control.X * 0.6666666666666666;
			double c1y = start.Y * 0.3333333333333333 + control.Y * 0.6666666666666666;
			double c2x = end.X * 0.3333333333333333 + control.X * 0.6666666666666666;
			double c2y = end.Y * 0.3333333333333333 + control.Y * 0.6666666666666666;
			qqOh points = new qqOh();
			// Smoothness 1 gives tolerance 1 and 0.5 gives 6; a lower tolerance yields more
			// points.
			double flatness = 1 + 10 * (1 - policy.GetSmoothness());
			Subdivide(start.X, start.Y, c1x, c1y, c2x, c2y, end.X, end.Y, flatness, 10, points);
			return points;
		}

		/// <summary>
		/// Recursively subdivides the cubic Bezier curve and adds the midpoints of sufficiently flat
		/// parts to the result.
		/// </summary>
		private static void Subdivide(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3, double flatness, int depth, qqOh points)
		{
			// Depth 10 allows 11 levels; an exhausted level adds no point for its piece.
			if (depth-- >= 0)
			{
				double midX12 = (x1 + x2) * 0.5;
				double midY12 = (y1 + y2) * 0.5;
				double leftX = ((x0 + x1) * 0.5 + midX12) * 0.5;
				double leftY = ((y0 + y1) * 0.5 + midY12) * 0.5;
				double rightX = (midX12 + (x2 + x3) * 0.5) * 0.5;
				double rightY = (midY12 + (y2 + y3) * 0.5) * 0.5;
				double midX = (leftX + rightX) * 0.5;
				double midY = (leftY + rightY) * 0.5;
				double dx = x3 - x0;
				double dy = y3 - y0;
				// Both values are a control point's distance from the chord times the chord
				// length.
				double d1 = Math.Abs((x1 - x3) * dy - (y1 - y3) * dx);
				double d2 = Math.Abs((x2 - x3) * dy - (y2 - y3) * dx);
				// Dividing out the chord length, this tests whether the summed control-point
				// distances squared stay under flatness, e.g. under about 2.45 for flatness 6.
				if ((d1 + d2) * (d1 + d2) < flatness * (dx * dx + dy * dy))
				{
					points.Add(new fhpl(midX, midY));
					return;
				}
				// The left half recurses first, so points come out in order from start to end; the
				// endpoints themselves are never added.
				Subdivide(x0, y0, (x0 + x1) * 0.5, (y0 + y1) * 0.5, leftX, leftY, midX, midY, flatness, depth, points);
				Subdivide(midX, midY, rightX, rightY, (x2 + x3) * 0.5, (y2 + y3) * 0.5, x3, y3, flatness, depth, points);
			}
		}

		/// <summary>
		///  Metrics for outer edge processing.
		///  </summary>
		internal class zqxm
		{
			private readonly ExteriorEdgeDescriptor policy;
			/// <summary>
			/// Circle order set by a(cVfv) and returned by b().
			/// </summary>
			internal rAp6[] Bqx9;
			private zaldaNia.Algorithms.Edge[] edgeOrder;
			/// <summary>
			/// All per-edge arrays are indexed by the edge's position in edgeOrder.
			/// </summary>
			private int[] bundles;
			private bool[] flipped;
			private double[] anglesA;
			private double[] anglesB;
			private double maxNodeRadius;
			/// <summary>
			/// Only grows as bundles are set; b(double) uses it for the widest bundle.
			/// </summary>
			private int maxBundle;
			private double groupWidth;

			internal zqxm(Phhn edges, ExteriorEdgeDescriptor policy)
			{
				edgeOrder = edges.QhhI();
				bundles = new int[edges.Count];
				flipped = new bool[edges.Count];
				anglesA = new double[edges.Count];
				anglesB = new double[edges.Count];
				this.policy = policy;
			}

			/// <returns>
			/// edgeOrder ordering of the edges based on the Euler cycle. The edgeOrder is not
			/// necessarily equal to the Euler cycle order.
			/// </returns>
			internal virtual zaldaNia.Algorithms.Edge[] a()
			{
				return edgeOrder;
			}

			/// <param name="radius">
			/// maximum node radius of all nodes of the circle layout instance
			/// </param>
			internal virtual void a(double radius)
			{
				maxNodeRadius = radius;
			}

			/// <returns>
			/// eulerCircuit a euler cycle. An euler cycle is a cycle that visits all edges of a graph exactly
			/// once. Euler cycles exist for all graphs in which each node has an even degree. The last node
			/// of the segment is connected with the first.
			/// </returns>
			internal virtual rAp6[] b()
			{
				return Bqx9;
			}

			/// <param name="edge">the edge index</param>
			/// <param name="value">the flipped to set</param>
			internal virtual void a(int edge, bool value)
			{
				flipped[edge] = value;
			}

			/// <param name="edge">the edge index</param>
			/// <returns>the flipped</returns>
			internal virtual bool a(int edge)
			{
				return flipped[edge];
			}

			/// <param name="edge">the edge index</param>
			/// <returns>the edge bundle index for the given edge</returns>
			internal virtual int b(int edge)
			{
				return bundles[edge];
			}

			/// <param name="edge">the edge index</param>
			/// <param name="bundle">edge bundle index for the given edge</param>
			internal virtual void a(int edge, int bundle)
			{
				bundles[edge] = bundle;
				// Any bundle index below 0 leaves maxBundle unchanged.
				maxBundle = Math.Max(maxBundle, bundle);
			}

			/// <param name="width">
			/// the base width used for the width of the edge bundles for curve fitting.
			/// </param>
			internal virtual void b(double width)
			{
				double bundleOffset = c(maxBundle);
				double smoothing = WqxA.a(policy.GetPreferredCurveLength());
				groupWidth = (width + bundleOffset + smoothing) * 2;
			}

			/// <returns>the groupWidth</returns>
			internal virtual double c()
			{
				return groupWidth;
			}

			/// <param name="bundle">edge bundle index</param>
			/// <returns>the bundle offset</returns>
			internal virtual double c(int bundle)
			{
				double smoothing = WqxA.a(policy.GetPreferredCurveLength());
				double bundleDistance = policy.QY3K();
				double minDistance = policy.GetCircleDistance();
				// E.g. maxNodeRadius 15, circle distance 30, curve length 20 (smoothing 14.14),
				// bundle 2 and QY3K 10 give 15 + 15.86 + 20 = 50.86.
				return maxNodeRadius + Math.Max(0, minDistance - smoothing) + bundle * bundleDistance;
			}

			/// <param name="edge">the edge index</param>
			/// <param name="angle">the angleA to set</param>
			internal virtual void a(int edge, double angle)
			{
				anglesA[edge] = angle;
			}

			/// <param name="edge">the edge index</param>
			/// <returns>the angleA</returns>
			internal virtual double d(int edge)
			{
				return anglesA[edge];
			}

			/// <param name="edge">the edge index</param>
			/// <param name="angle">the angleB to set</param>
			internal virtual void b(int edge, double angle)
			{
				anglesB[edge] = angle;
			}

			/// <param name="edge">the edge index</param>
			/// <returns>the angleB</returns>
			internal virtual double e(int edge)
			{
				return anglesB[edge];
			}
		}

		private sealed class AffectedEdgesProvider : DataProviderBase
		{
			private readonly oqwb edges;

			public AffectedEdgesProvider(oqwb edges)
			{
				this.edges = edges;
			}

			public override bool GetBool(object item)
			{
				// Curve fitting treats an edge as affected exactly when it is in the set given at
				// construction.
				return edges.Contains(item);
			}
		}

		/// <summary>
		///  Represents edge information for comparisons.
		///  Stores edge instance and source/target point information.
		/// </summary>
		private class EdgeInfo : pAuO
		{
			private zaldaNia.Algorithms.Edge edge;
			private fhpl source;
			private fhpl target;
			private vAxE bounds;

			internal EdgeInfo(zaldaNia.Algorithms.Edge edge, fhpl source, fhpl target)
			{
				this.edge = edge;
				this.source = source;
				this.target = target;
				double minX = Math.Min(source.rhp3, target.rhp3);
				double maxX = Math.Max(source.rhp3, target.rhp3);
				double minY = Math.Min(source.LhpO, target.LhpO);
				double maxY = Math.Max(source.LhpO, target.LhpO);
				// Axis-aligned box around the straight segment between the two end points,
				// returned by sjev.
				bounds = new vAxE(minX, minY, maxX - minX, maxY - minY);
			}

			internal virtual zaldaNia.Algorithms.Edge GetEdge()
			{
				return edge;
			}

			internal virtual fhpl GetSource()
			{
				return source;
			}

			internal virtual fhpl GetTarget()
			{
				return target;
			}

			public virtual vAxE sjev()
			{
				return bounds;
			}
		}

		/// <summary>
		///  Records crossing edge pairs and weights the node intervals spanned by the crossing edges.
		/// </summary>
		private class CrossingListener : lAu0.wAuB
		{
			private double[][] weights;
			private Phhn[][] selections;
			private NqCc nodeIndices;
			/// <summary>
			/// Set on the first real crossing; SelectNonCrossingEdges only runs the interval search
			/// when it is true.
			/// </summary>
			private bool improved;

			internal CrossingListener(double[][] weights, Phhn[][] selections, NqCc nodeIndices)
			{
				this.weights = weights;
				this.selections = selections;
				this.nodeIndices = nodeIndices;
			}

			/// <returns>true if an improvement was found</returns>
			internal virtual bool HasImproved()
			{
				return improved;
			}

			public virtual void Ej2q(object first, object second)
			{
				WqxA.EdgeInfo info = (WqxA.EdgeInfo)first;
				WqxA.EdgeInfo info2 = (WqxA.EdgeInfo)second;
				zaldaNia.Algorithms.Edge edge = info.GetEdge();
				zaldaNia.Algorithms.Edge edge2 = info2.GetEdge();
				// Pairs sharing any end node are ignored, since touching at a node is not counted
				// as a crossing.
				if (edge.Source != edge2.Source)
				{
					if (edge.Target != edge2.Source)
					{
						if (edge.Source != edge2.Target)
						{
							if (edge.Target != edge2.Target)
							{
								fhpl source = info.GetSource();
								fhpl target = info.GetTarget();
								fhpl source2 = info2.GetSource();
								fhpl target2 = info2.GetTarget();
								// Tests the straight segments between the stored end points for
								// intersection.
								if (ih1s.Xh1Q(source.X, source.Y, target.X, target.Y, source2.X, source2.Y, target2.X, target2.Y))
								{
									improved = true;
									Register(edge);
									Register(edge2);
								}
							}
						}
					}
				}
			}

			private void Register(zaldaNia.Algorithms.Edge edge)
			{
				int sourceIndex = nodeIndices.GetInt(edge.Source);
				int targetIndex = nodeIndices.GetInt(edge.Target);
				// Orders the circle positions so weights and selections are always addressed with
				// from < to.
				if (sourceIndex < targetIndex)
				{
					Register(edge, sourceIndex, targetIndex);
				}
				else
				{
					Register(edge, targetIndex, sourceIndex);
				}
			}

			private void Register(zaldaNia.Algorithms.Edge edge, int from, int to)
			{
				if (weights[from][to] == 0)
				{
					int distance = to - from;
					int complement = weights.Length - (to - from);
					// First registration: e.g. 8 positions and span 1 to 4 gives min(3, 5) / 8 =
					// 0.375, so the weight starts at -0.375 and becomes 9.625. Each further
					// crossing adds 10, so longer spans lose slightly.
					double ratio = (double)(Math.Min(distance, complement)) / weights.Length;
					weights[from][to] = -ratio;
				}
				weights[from][to] += 10;
				// Replaces any earlier selection, so the interval keeps only the last edge
				// registered for it.
				selections[from][to] = new Phhn(edge);
			}
		}

		/// <summary>
		/// Compares edges by their bundle index in descending order.
		/// </summary>
		private class BundleComparer : IComparer<object>
		{
			private readonly WqxA.zqxm metrics;
			private readonly XqXT edgeIndices;

			internal BundleComparer(WqxA.zqxm metrics, XqXT edgeIndices)
			{
				this.metrics = metrics;
				this.edgeIndices = edgeIndices;
			}

			public virtual int Compare(object first, object second)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)first;
				zaldaNia.Algorithms.Edge edge2 = (zaldaNia.Algorithms.Edge)second;
				// Negates aA0I.a applied to the two bundle indices, reversing that order.
				return -aA0I.a(metrics.b(edgeIndices.GetInt(edge)), metrics.b(edgeIndices.GetInt(edge2)));
			}
		}
	}
}
