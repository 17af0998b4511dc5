/*
 * Abstract base for edge-bundling layouts. It keeps a map from each graph node to a NodeInfo
 * record, which subclasses fill with node types, parents and partners. It walks those parent links
 * to build ancestor chains, paths and common ancestors. For each edge it takes the subclass's
 * control points, samples them into a smooth polyline, trims and simplifies it, and writes the
 * interior points as bends. The graph, nodeInfoMap and settings fields must be assigned before
 * InitializeNodeInfos, ApplyBundledPaths or GetEdgeBundleDescriptor run, because each of them
 * reads those fields directly.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	internal abstract class EdgeBundlingLayoutBase : jAYF
	{
		internal static readonly mhh5<iq4j> EdgeBundlingDpKey = new mhh5<iq4j>(typeof(EdgeBundlingLayoutBase), "BundleLayout", "EdgeBundlingDpKey");

		protected NqCc nodeInfoMap;

		protected LqyC graph;

		protected iq4j settings;

		/// <summary>
		/// Subclasses return the control points that CreateCurvePoints turns into the edge's path;
		/// ApplyBundledPaths passes settings.zjDp() as bundlingStrength and the edge descriptor's
		/// GjDl() as isBundled.
		/// </summary>
		protected abstract fhpl[] CalculateControlPoints(Edge edge, double bundlingStrength, bool isBundled);

		public abstract void ApplyLayout(LqyC graph);

		protected virtual bool IsRootEdge(Edge edge)
		{
			return this.IsRootNode(edge.Source);
		}

		/// <summary>
		/// Only an explicitly stored NodeInfo of type 0 counts as a root; the type-1 records from
		/// InitializeNodeInfos are never roots.
		/// </summary>
		protected virtual bool IsRootNode(rAp6 node)
		{
			return this.GetNodeInfo(node) != null && this.GetNodeInfo(node).GetNodeType() == 0;
		}

		/// <summary>
		/// For a nonzero direction both chains follow common parents. For direction 0 the first
		/// chain follows first parents and the second follows second parents. The result is the
		/// node on first's chain nearest to first that is found on second's chain, or null when the
		/// chains never meet.
		/// </summary>
		protected virtual rAp6 FindCommonAncestor(rAp6 first, rAp6 second, sbyte direction)
		{
			Cqsf firstChain;
			Cqsf secondChain;
			if (direction != 0)
			{
				firstChain = this.GetAncestorChain(first, 2);
				secondChain = this.GetAncestorChain(second, 2);
			}
			else
			{
				firstChain = this.GetAncestorChain(first, 0);
				secondChain = this.GetAncestorChain(second, 1);
			}
			oqwb secondSet = new oqwb(secondChain);
			// A chain of length one means that node has no parent in the chosen direction, so the
			// node itself is returned as the ancestor.
			if (firstChain.Count == 1)
			{
				return first;
			}
			if (secondChain.Count == 1)
			{
				return second;
			}
			IIterator cursor = firstChain.b();
			while (cursor.HasNext())
			{
				rAp6 node = (rAp6)cursor.Next();
				// In direction 0 a node also matches when its partner lies on the second chain,
				// which links the first-parent and second-parent hierarchies.
				if (direction == 0 && secondSet.Contains(this.GetNodeInfo(node).GetPartner()))
				{
					return node;
				}
				if (secondSet.Contains(node))
				{
					return node;
				}
			}
			return null;
		}

		protected virtual void InitializeNodeInfos()
		{
			gqJh nodes = this.graph.Vjbm();
			while (nodes.vj5N())
			{
				// Every node starts with type 1; a later SetNodeInfo on the same node overwrites
				// this record.
				EdgeBundlingLayoutBase.NodeInfo info = new EdgeBundlingLayoutBase.NodeInfo(1);
				this.nodeInfoMap.Set(nodes.qjnJ, info);
				nodes.fj57();
			}
		}

		/// <summary>
		/// The chain starts with the node itself and then follows parents until one is null, so A
		/// with parent B and grandparent C yields [A, B, C].
		/// </summary>
		protected virtual Cqsf GetAncestorChain(rAp6 node, sbyte direction)
		{
			Cqsf chain = new Cqsf();
			chain.Add(node);
			for (rAp6 parent = this.GetParent(node, direction); parent != null; parent = this.GetParent(parent, direction))
			{
				chain.Add(parent);
			}
			return chain;
		}

		/// <summary>
		/// Collects from, its parents in the given direction, and finally to, inclusive at both
		/// ends; to must lie on from's ancestor chain.
		/// </summary>
		protected virtual Cqsf GetPath(rAp6 from, rAp6 to, sbyte direction)
		{
			Cqsf path = new Cqsf();
			bool reached = false;
			rAp6 current = from;
			while (!reached)
			{
				path.Add(current);
				if (current.Equals(to))
				{
					reached = true;
				}
				else
				{
					current = this.GetParent(current, direction);
				}
			}
			return path;
		}

		protected virtual EdgeBundlingLayoutBase.NodeInfo GetNodeInfo(rAp6 node)
		{
			return (EdgeBundlingLayoutBase.NodeInfo)this.nodeInfoMap.Get(node);
		}

		protected virtual void SetNodeInfo(rAp6 node, EdgeBundlingLayoutBase.NodeInfo info)
		{
			this.nodeInfoMap.Set(node, info);
		}

		/// <summary>
		/// Consumes the edges cursor. Edges whose descriptor reports YjDY() true are flagged in a
		/// temporary boolean provider. The router runs only if at least one edge was flagged, and
		/// it receives distance through sjaJ.
		/// </summary>
		protected virtual void RouteMarkedEdges(LqyC graph, fqJR edges, double distance)
		{
			vqSY router = new vqSY(null);
			router.sjaJ(distance);
			object selectionKey = router.PjkK;
			XqXT selection = uhOT.ahOd();
			bool hasMarkedEdges = false;
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (!this.GetEdgeBundleDescriptor(graph, edge).YjDY())
				{
					edges.fj57();
				}
				else
				{
					selection.SetBool(edge, true);
					hasMarkedEdges = true;
					edges.fj57();
				}
			}
			if (hasMarkedEdges)
			{
				// The selection is registered under the router's own key PjkK so the router can
				// find the flagged edges; it is removed right after the layout so it does not stay
				// on the graph.
				graph.ujeh(selectionKey, selection);
				router.ApplyLayout(graph);
				graph.Ijbk(selectionKey);
			}
		}

		/// <summary>
		/// Does nothing when edges is null or kqOp() is true.
		/// </summary>
		protected virtual void ApplyBundledPaths(LqyC graph, Phhn edges)
		{
			if (edges != null && !edges.kqOp())
			{
				fqJR cursor = edges.thhs();
				while (cursor.vj5N())
				{
					Edge edge = cursor.SjnK;
					Lq4h descriptor = this.GetEdgeBundleDescriptor(graph, edge);
					fhpl[] controlPoints = this.CalculateControlPoints(edge, this.settings.zjDp(), descriptor.GjDl());
					RAY7 edgeLayout = graph.OjLx(edge);
					edgeLayout.tjeT();
					Lqf3 curve = EdgeBundlingLayoutBase.CreateCurvePoints(controlPoints);
					// The first and last curve points are skipped, so only interior points become
					// bends.
					for (int i = 1; i < curve.get_Count() - 1; i++)
					{
						fhpl point = (fhpl)curve.get_Item(i);
						edgeLayout.ojeF(point.rhp3, point.LhpO);
					}
					cursor.fj57();
				}
			}
		}

		/// <summary>
		/// Direction 0 selects the first parent, 1 the second parent, and any other value the
		/// common parent.
		/// </summary>
		private rAp6 GetParent(rAp6 node, sbyte direction)
		{
			EdgeBundlingLayoutBase.NodeInfo info = this.GetNodeInfo(node);
			if (direction == 0)
			{
				return info.GetFirstParent();
			}
			if (direction == 1)
			{
				return info.GetSecondParent();
			}
			return info.GetCommonParent();
		}

		/// <summary>
		/// Evaluates one uniform cubic B-spline segment as [t³ t² t 1]·M·P/6. At t = 0 this gives
		/// (P0 + 4P1 + P2)/6, and at t = 1 it gives (P1 + 4P2 + P3)/6.
		/// </summary>
		private static fhpl EvaluateBSpline(fhpl[] points, double t)
		{
			double[][] powers = new double[][] { new double[] { Math.Pow(t, 3), Math.Pow(t, 2), t, 1 } };
			double[][] basis = new double[][] { new double[] { -1, 3, -3, 1 }, new double[] { 3, -6, 3, 0 }, new double[] { -3, 0, 3, 0 }, new double[] { 1, 4, 1, 0 } };
			basis = EdgeBundlingLayoutBase.Multiply(powers, basis);
			double[][] xs = new double[][] { new double[] { points[0].rhp3 }, new double[] { points[1].rhp3 }, new double[] { points[2].rhp3 }, new double[] { points[3].rhp3 } };
			double[][] ys = new double[][] { new double[] { points[0].LhpO }, new double[] { points[1].LhpO }, new double[] { points[2].LhpO }, new double[] { points[3].LhpO } };
			double x = EdgeBundlingLayoutBase.Multiply(basis, xs)[0][0] / 6;
			return new fhpl(x, EdgeBundlingLayoutBase.Multiply(basis, ys)[0][0] / 6);
		}

		/// <summary>
		/// Evaluates a quadratic Bézier: t = 0 gives P0, t = 1 gives P2, and t = 0.5 gives P0/4 +
		/// P1/2 + P2/4.
		/// </summary>
		private static fhpl EvaluateQuadraticBezier(fhpl[] points, double t)
		{
			double x = (1 - t) * (1 - t) * points[0].rhp3 + (double)2 * (1 - t) * t * points[1].rhp3 + t * t * points[2].rhp3;
			double y = (1 - t) * (1 - t) * points[0].LhpO + (double)2 * (1 - t) * t * points[1].LhpO + t * t * points[2].LhpO;
			return new fhpl(x, y);
		}

		/// <summary>
		/// Plain matrix product, where left's column count must equal right's row count. In
		/// EvaluateBSpline a 1×4 times a 4×4 gives 1×4, and that times a 4×1 gives the 1×1
		/// coordinate.
		/// </summary>
		private static double[][] Multiply(double[][] left, double[][] right)
		{
			double[][] product = (double[][])gqw7.a(typeof(double), left.Length, right[0].Length);
			for (int i = 0; i < left.Length; i++)
			{
				for (int j = 0; j < right[0].Length; j++)
				{
					product[i][j] = 0;
					for (int k = 0; k < left[0].Length; k++)
					{
						double sum = product[i][j];
						double factor = left[i][k];
						double[] row = right[k];
						product[i][j] = sum + factor * row[j];
					}
				}
			}
			return product;
		}

		/// <summary>
		/// Restarts the scan after every removal. When XhpR between neighbours i and i+1 is below
		/// minDistance, the later point is dropped, so the first point is always kept.
		/// </summary>
		private static Lqf3 RemoveClosePoints(Lqf3 points, double minDistance)
		{
			bool done = false;
			while (!done)
			{
				bool removed = false;
				for (int i = 0; i < points.get_Count() - 1 && !removed; i++)
				{
					if (((fhpl)points.get_Item(i)).XhpR((fhpl)points.get_Item(i + 1)) < minDistance)
					{
						points.rm(i + 1);
						removed = true;
					}
				}
				if (!removed)
				{
					done = true;
				}
			}
			return points;
		}

		/// <summary>
		/// Lists with fewer than 3 points are left alone. Points right after the first are removed
		/// while their XhpR to the first point, not to their neighbour, stays below minDistance;
		/// the same is then done backwards from the last point. The first and last points are never
		/// removed.
		/// </summary>
		private static void TrimEndPoints(Lqf3 points, double minDistance)
		{
			if (points.get_Count() < 3)
			{
				return;
			}
			IIterator forward = points.ri();
			fhpl first = (fhpl)forward.Next();
			while (forward.HasNext())
			{
				fhpl next = (fhpl)forward.Next();
				if (!(first.XhpR(next) < minDistance))
				{
					break;
				}
				forward.Remove();
			}
			if (points.get_Count() < 3)
			{
				return;
			}
			hqIn backward = points.c(points.get_Count());
			fhpl last = (fhpl)backward.Gjsg();
			while (backward.q4())
			{
				fhpl previous = (fhpl)backward.Gjsg();
				if (!(last.XhpR(previous) < minDistance))
				{
					break;
				}
				backward.Remove();
			}
		}

		/// <summary>
		/// Ramer–Douglas–Peucker simplification between indices start and end. The result always
		/// contains both end points; with end = start + 1 the loop does not run and just those two
		/// points are returned.
		/// </summary>
		private static Lqf3 Simplify(Lqf3 points, int start, int end, float tolerance)
		{
			float maxDistance = 0f;
			int splitIndex = start;
			Lqf3 result = new Lqf3();
			for (int i = splitIndex + 1; i < end; i++)
			{
				fhpl point = (fhpl)points.get_Item(i);
				fhpl startPoint = (fhpl)points.get_Item(start);
				fhpl endPoint = (fhpl)points.get_Item(end);
				float distance = (float)ih1s.ThmH(point.rhp3, point.LhpO, startPoint.rhp3, startPoint.LhpO, endPoint.rhp3, endPoint.LhpO);
				if (distance > maxDistance)
				{
					splitIndex = i;
					maxDistance = distance;
				}
			}
			// The farthest interior point lies beyond tolerance, so the range is split there and
			// each half is simplified recursively.
			if (maxDistance > tolerance)
			{
				Lqf3 firstPart = EdgeBundlingLayoutBase.Simplify(points, start, splitIndex, tolerance);
				Lqf3 secondPart = EdgeBundlingLayoutBase.Simplify(points, splitIndex, end, tolerance);
				// Drops the split point from the first half because the second half begins with
				// it.
				firstPart.rm(firstPart.get_Count() - 1);
				result.ro(firstPart);
				result.ro(secondPart);
			}
			else
			{
				result.Add((fhpl)points.get_Item(start));
				result.Add((fhpl)points.get_Item(end));
			}
			return result;
		}

		/// <summary>
		/// Uses the descriptor stored for the edge under iq4j.Yq4Y. When there is no provider or no
		/// entry, a fresh one is built from settings.XjDU.
		/// </summary>
		private Lq4h GetEdgeBundleDescriptor(LqyC graph, Edge edge)
		{
			IDataProvider descriptors = graph.ijb7(iq4j.Yq4Y);
			if (descriptors != null)
			{
				object descriptor = descriptors.Get(edge);
				if (descriptor != null)
				{
					return (Lq4h)descriptor;
				}
			}
			return new Lq4h(this.settings.XjDU);
		}

		/// <summary>
		/// With fewer than 3 control points the result is empty, so ApplyBundledPaths adds no
		/// bends. With exactly 3 it samples a quadratic Bézier at steps of 0.01. With more it
		/// samples a clamped cubic B-spline. Either result is trimmed within 5 of each end and
		/// simplified with tolerance 1.
		/// </summary>
		internal static Lqf3 CreateCurvePoints(fhpl[] controlPoints)
		{
			Lqf3 curve = new Lqf3();
			int count = controlPoints.Length;
			if (controlPoints.Length < 3)
			{
				return curve;
			}
			if (count == 3)
			{
				fhpl point = EdgeBundlingLayoutBase.EvaluateQuadraticBezier(controlPoints, 0);
				curve.Add(point);
				for (double t = 0.01; t <= 1; t += 0.01)
				{
					point = EdgeBundlingLayoutBase.EvaluateQuadraticBezier(controlPoints, t);
					curve.Add(point);
				}
			}
			else
			{
				// The window starts as P0, P0, P0 and shifts in one control point per step, so the
				// curve begins exactly at P0. For 4 control points the windows are [P0,P0,P0,P1],
				// [P0,P0,P1,P2], [P0,P1,P2,P3], [P1,P2,P3,P3] and [P2,P3,P3,P3].
				fhpl[] segment = new fhpl[4];
				for (int j = 0; j < segment.Length - 1; j++)
				{
					segment[j] = controlPoints[0];
				}
				fhpl segmentStart = segment[0];
				fhpl segmentEnd = null;
				// k runs to count + 1, so the last control point is shifted in three times and the
				// final sample lands exactly on it.
				for (int k = 1; k < controlPoints.Length + 2; k++)
				{
					if (k >= count)
					{
						segment[3] = controlPoints[count - 1];
					}
					else
					{
						segment[3] = controlPoints[k];
					}
					// Each window re-adds the previous window's last sample, which creates
					// duplicate points; Simplify later discards them because they are at zero
					// distance.
					curve.Add(segmentStart);
					for (double step = 1; step <= 10; step++)
					{
						segmentEnd = EdgeBundlingLayoutBase.EvaluateBSpline(segment, step / 10);
						curve.Add(segmentEnd);
					}
					segmentStart = segmentEnd;
					segment[0] = segment[1];
					segment[1] = segment[2];
					segment[2] = segment[3];
				}
			}
			EdgeBundlingLayoutBase.TrimEndPoints(curve, 5);
			return EdgeBundlingLayoutBase.Simplify(curve, 0, curve.get_Count() - 1, 1f);
		}

		/// <summary>
		/// Blends each interior point with the point at the same index fraction on the straight
		/// line between the end points. Strength 1 keeps the points, and 0 spaces them evenly on
		/// the line. For ends (0,0) and (10,0), a middle point (5,4) and strength 0.5, the result
		/// is (5,2).
		/// </summary>
		internal static fhpl[] StraightenPoints(Lqf3 points, double strength)
		{
			fhpl[] result = new fhpl[points.get_Count()];
			int last = points.get_Count() - 1;
			result[0] = (fhpl)points.get_Item(0);
			result[last] = (fhpl)points.get_Item(last);
			for (int i = 1; i < last; i++)
			{
				fhpl point = (fhpl)points.get_Item(i);
				double x = strength * point.rhp3 + (1 - strength) * (result[0].rhp3 + (double)i / last * (result[last].rhp3 - result[0].rhp3));
				double y = strength * point.LhpO + (1 - strength) * (result[0].LhpO + (double)i / last * (result[last].LhpO - result[0].LhpO));
				result[i] = new fhpl(x, y);
			}
			return result;
		}

		internal static nhpx GetBisector(nhpx first, nhpx second, double angleOffset)
		{
			double angle;
			nhpx reference;
			// When the angle from first to second exceeds π, it is measured from second instead.
			// The chosen reference vector is rotated by half that angle plus
			// ih1s.kh1w(angleOffset).
			if (nhpx.Angle(first, second) > 3.1415926535897931)
			{
				angle = nhpx.Angle(second, first);
				reference = second;
			}
			else
			{
				angle = nhpx.Angle(first, second);
				reference = first;
			}
			nhpx bisector = reference.lYTS(angle / (double)2 + ih1s.kh1w(angleOffset));
			bisector.tYvc();
			return bisector;
		}

		/// <summary>
		/// Advances the caller's nodes cursor and reads only the first three nodes. It returns null
		/// for fewer than two nodes and WhpP of the two centers for exactly two.
		/// </summary>
		internal static fhpl GetCenter(gqJh nodes, LqyC graph)
		{
			if (nodes.lj5o < 2)
			{
				return null;
			}
			if (nodes.lj5o == 2)
			{
				fhpl first = graph.JjK9(nodes.qjnJ);
				nodes.fj57();
				fhpl second = graph.JjK9(nodes.qjnJ);
				return fhpl.WhpP(first, second);
			}
			fhpl p1 = graph.JjK9(nodes.qjnJ);
			nodes.fj57();
			fhpl p2 = graph.JjK9(nodes.qjnJ);
			nodes.fj57();
			fhpl p3 = graph.JjK9(nodes.qjnJ);
			return ih1s.Xh1y(fhpl.WhpP(p1, p2), nhpx.whpo(new nhpx(p1, p2)), fhpl.WhpP(p2, p3), nhpx.whpo(new nhpx(p2, p3)));
		}

		/// <summary>
		/// Builds a horizontal reference vector at the source center and rotates it by its angle to
		/// the target vector. It then applies tYvc and EjfS(distance) and offsets the source center
		/// by the result.
		/// </summary>
		internal static fhpl GetPointTowards(LqyC graph, rAp6 source, rAp6 target, double width, double height, double distance)
		{
			fhpl sourceCenter = graph.JjK9(source);
			fhpl targetCenter = graph.JjK9(target);
			double halfSize = Math.Min(width, height) / 2;
			fhpl reference = new fhpl(sourceCenter.rhp3 + halfSize, sourceCenter.LhpO);
			nhpx referenceVector = new nhpx(reference, sourceCenter);
			nhpx targetVector = new nhpx(targetCenter, sourceCenter);
			double angle = nhpx.Angle(referenceVector, targetVector);
			nhpx direction = referenceVector.lYTS(angle);
			direction.tYvc();
			direction.EjfS(distance);
			return new fhpl(sourceCenter.rhp3 + direction.X, sourceCenter.LhpO + direction.Y);
		}

		protected EdgeBundlingLayoutBase()
		{
		}

		/// <summary>
		/// Per-node record. Only nodeType is fixed at construction, and everything else is set
		/// later through setters. GetParent reads firstParent, secondParent and commonParent, and
		/// FindCommonAncestor reads partner.
		/// </summary>
		protected class NodeInfo
		{
			private int nodeType;

			private int level;

			private rAp6 anchor;

			private rAp6 partner;

			private rAp6 origin;

			private rAp6 firstParent;

			private rAp6 secondParent;

			private rAp6 commonParent;

			private rAp6 cluster;

			public NodeInfo(int nodeType)
			{
				this.nodeType = nodeType;
			}

			internal virtual rAp6 GetPartner()
			{
				return this.partner;
			}

			internal virtual void SetPartner(rAp6 value)
			{
				this.partner = value;
			}

			internal virtual void SetOrigin(rAp6 value)
			{
				this.origin = value;
			}

			internal virtual rAp6 GetOrigin()
			{
				return this.origin;
			}

			internal virtual rAp6 GetCommonParent()
			{
				return this.commonParent;
			}

			internal virtual void SetCommonParent(rAp6 value)
			{
				this.commonParent = value;
			}

			internal virtual rAp6 GetSecondParent()
			{
				return this.secondParent;
			}

			internal virtual void SetSecondParent(rAp6 value)
			{
				this.secondParent = value;
			}

			internal virtual rAp6 GetFirstParent()
			{
				return this.firstParent;
			}

			internal virtual void SetFirstParent(rAp6 value)
			{
				this.firstParent = value;
			}

			internal virtual rAp6 GetCluster()
			{
				return this.cluster;
			}

			internal virtual void SetCluster(rAp6 value)
			{
				this.cluster = value;
			}

			internal virtual int GetNodeType()
			{
				return this.nodeType;
			}

			internal virtual rAp6 GetAnchor()
			{
				return this.anchor;
			}

			internal virtual void SetAnchor(rAp6 value)
			{
				this.anchor = value;
			}

			internal virtual int GetLevel()
			{
				return this.level;
			}

			internal virtual void SetLevel(int value)
			{
				this.level = value;
			}
		}
	}
}
