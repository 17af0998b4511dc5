/*
 * Draws a chosen set of edges over a tree as bundled curves. ApplyLayout takes the edges flagged
 * by the bundled-edges provider, hands them to a chOO, directs the remaining tree from a root and
 * records each node's parent. It then adds dummy nodes, one for the root and left, center and
 * right ones around every other node, linked into three parallel chains toward the root. Each
 * bundled edge runs up the chains to a common ancestor and back down; those points are blended
 * toward a straight line, turned into a curve whose inner points become bends, and the dummies are
 * then removed.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class TreeEdgeBundler : jAYF
	{
		/// <summary>
		/// Kind 0 marks a dummy and kind 1 an original node. An original node's counterpart is its
		/// left dummy, or its single dummy for the root; each dummy's counterpart is its original
		/// node. Opposite pairs left with right and maps center and root dummies to themselves.
		/// </summary>
		internal class NodeInfo
		{
			private int kind;

			private int index;

			private rAp6 counterpart;

			private rAp6 opposite;

			private rAp6 center;

			private rAp6 leftParent;

			private rAp6 rightParent;

			private rAp6 centerParent;

			private rAp6 parent;

			private readonly TreeEdgeBundler owner;

			public NodeInfo(TreeEdgeBundler owner, int kind)
			{
				this.owner = owner;
				this.kind = kind;
			}

			internal virtual rAp6 GetOpposite()
			{
				return this.opposite;
			}

			internal virtual void SetOpposite(rAp6 node)
			{
				this.opposite = node;
			}

			internal virtual void SetCenter(rAp6 node)
			{
				this.center = node;
			}

			internal virtual rAp6 GetCenter()
			{
				return this.center;
			}

			internal virtual rAp6 GetCenterParent()
			{
				return this.centerParent;
			}

			internal virtual void SetCenterParent(rAp6 node)
			{
				this.centerParent = node;
			}

			internal virtual rAp6 GetRightParent()
			{
				return this.rightParent;
			}

			internal virtual void SetRightParent(rAp6 node)
			{
				this.rightParent = node;
			}

			internal virtual rAp6 GetLeftParent()
			{
				return this.leftParent;
			}

			internal virtual void SetLeftParent(rAp6 node)
			{
				this.leftParent = node;
			}

			internal virtual rAp6 GetParent()
			{
				return this.parent;
			}

			internal virtual void SetParent(rAp6 node)
			{
				this.parent = node;
			}

			internal virtual rAp6 GetCounterpart()
			{
				return this.counterpart;
			}

			internal virtual void SetCounterpart(rAp6 node)
			{
				this.counterpart = node;
			}

			internal virtual int GetIndex()
			{
				return this.index;
			}

			internal virtual void SetIndex(int value)
			{
				this.index = value;
			}

			internal virtual int GetKind()
			{
				return this.kind;
			}
		}

		/// <summary>
		/// ApplyLayout needs a provider under this key whose value for the graph itself is an iq4j,
		/// otherwise it throws InvalidOperationException.
		/// </summary>
		internal static readonly object EdgeBundlingDpKey = "y.layout.tree.EDGE_BUNDLING_DPKEY";

		/// <summary>
		/// Maps both original and dummy nodes to their NodeInfo; obtained from IjbT once bundled
		/// edges exist and handed to Djb6 at the end of the run.
		/// </summary>
		private NqCc nodeInfos;

		private LqyC graph;

		private rAp6 root;

		protected iq4j edgeBundling;

		private Cqsf dummyNodes;

		/// <summary>
		/// Edges returned by ahuU.ghuN while directing the tree; CalculateControlPoints switches
		/// its routing mode for them.
		/// </summary>
		private oqwb reversedEdges;

		/// <summary>
		/// While unset, GetBundledEdges returns null and ApplyLayout stops right after fetching the
		/// iq4j.
		/// </summary>
		private IDataProvider bundledEdgesProvider;

		public virtual void ApplyLayout(LqyC layoutGraph)
		{
			this.graph = layoutGraph;
			IDataProvider provider = this.graph.ijb7(EdgeBundlingDpKey);
			if (provider == null || !(provider.Get(layoutGraph) is iq4j))
			{
				throw new InvalidOperationException("No DataProvider holding EdgeBundling instance registered");
			}
			this.edgeBundling = (iq4j)provider.Get(layoutGraph);
			Phhn bundledEdges = this.GetBundledEdges(layoutGraph);
			if (bundledEdges == null || bundledEdges.kqOp())
			{
				return;
			}
			this.nodeInfos = layoutGraph.IjbT();
			chOO hider = new chOO(layoutGraph);
			fqJR edges = bundledEdges.thhs();
			while (edges.vj5N())
			{
				hider.xjbP(edges.SjnK);
				edges.fj57();
			}
			// The order matters: AssignParents reads the directed edges, CreateDummyNodes tells
			// the root by its null parent, ConnectDummyNodes needs the dummies, and RouteEdges
			// reads dummy positions and chains, so the dummies are removed only after routing.
			this.reversedEdges = this.DirectTree(this.graph);
			this.CreateNodeInfos();
			this.AssignParents();
			this.CreateDummyNodes();
			this.ConnectDummyNodes();
			hider.xY6i();
			this.RouteEdges(layoutGraph, bundledEdges);
			this.RemoveDummyNodes();
			this.SmoothEdges(this.graph, bundledEdges.thhs(), 4.0);
			layoutGraph.Djb6(this.nodeInfos);
		}

		private Phhn GetBundledEdges(Graph sourceGraph)
		{
			if (this.bundledEdgesProvider != null)
			{
				Phhn result = new Phhn();
				fqJR edges = sourceGraph.Cjbp();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					if (this.bundledEdgesProvider.GetBool(edge))
					{
						result.Add(edge);
					}
					edges.fj57();
				}
				return result;
			}
			return null;
		}

		private oqwb DirectTree(Graph sourceGraph)
		{
			this.root = ahuU.vhui(sourceGraph);
			Phhn reversed = ahuU.ghuN(sourceGraph, this.root);
			this.reversedEdges = new oqwb(reversed);
			return this.reversedEdges;
		}

		private void RemoveDummyNodes()
		{
			for (int i = 0; i < this.dummyNodes.Count; i++)
			{
				this.graph.ejbq((rAp6)this.dummyNodes[i]);
			}
		}

		private void RouteEdges(LqyC layoutGraph, Phhn edges)
		{
			fqJR iterator = edges.thhs();
			while (iterator.vj5N())
			{
				Edge edge = iterator.SjnK;
				if (!edge.gAy7())
				{
					Lq4h descriptor = this.GetDescriptor(layoutGraph, edge);
					RAY7 layout = layoutGraph.OjLx(edge);
					// The old path is reset and both end points set to (0,0) before bends are
					// added. With fewer than three control points CreateCurve returns an empty
					// list, so the edge gets no bends at all.
					layout.tjeT();
					layoutGraph.sjai(edge, new fhpl(0.0, 0.0));
					layoutGraph.PjaM(edge, new fhpl(0.0, 0.0));
					Lqf3 curve = TreeEdgeBundler.CreateCurve(this.CalculateControlPoints(edge, this.edgeBundling.zjDp(), descriptor.GjDl()));
					for (int i = 1; i < curve.Count - 1; i++)
					{
						fhpl point = (fhpl)curve[i];
						layout.ojeF(point.rhp3, point.LhpO);
					}
				}
				iterator.fj57();
			}
		}

		private fhpl[] CalculateControlPoints(Edge edge, double strength, bool primaryDirection)
		{
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			rAp6 sourceDummy = this.GetInfo(source).GetCounterpart();
			rAp6 targetDummy = this.GetInfo(target).GetCounterpart();
			// Mode 0 goes up the source's left chain and down the target's right chain; a reversed
			// edge turns mode 0 into 1, which puts the right dummy at the source end instead; mode
			// 2 uses the center chains at both ends.
			sbyte mode = (sbyte)(primaryDirection ? 0 : 2);
			if (this.reversedEdges.Contains(edge))
			{
				if (mode == 0)
				{
					mode = 1;
				}
				else
				{
					mode = 2;
				}
			}
			if (mode == 0)
			{
				targetDummy = this.GetInfo(targetDummy).GetOpposite();
			}
			else if (mode == 1)
			{
				sourceDummy = this.GetInfo(sourceDummy).GetOpposite();
			}
			else
			{
				targetDummy = this.GetInfo(targetDummy).GetCenter();
				sourceDummy = this.GetInfo(sourceDummy).GetCenter();
			}
			rAp6 ancestor = this.FindCommonAncestor(sourceDummy, targetDummy, mode);
			Cqsf path = this.CollectPath(sourceDummy, ancestor, (sbyte)((mode == 0) ? 0 : 2));
			// In mode 0 the target side climbs the right chain, so it stops at the ancestor's
			// opposite; the root dummy is its own opposite, and this.root is that dummy since
			// CreateDummyNodes reassigned it.
			Cqsf otherPath = this.CollectPath(targetDummy, (mode == 0 && ancestor != this.root) ? this.GetInfo(ancestor).GetOpposite() : ancestor, (sbyte)((mode == 0) ? 1 : 2));
			oqwb pathNodes = new oqwb(path);
			rAp6[] otherNodes = otherPath.Mqs4();
			// The target side is appended from the ancestor end back toward the target, so the
			// points run source, ancestor, target.
			for (int i = otherNodes.Length - 1; i >= 0; i--)
			{
				rAp6 node = otherNodes[i];
				NodeInfo info = this.GetInfo(node);
				if (!pathNodes.Contains(info) && !pathNodes.Contains(info.GetOpposite()))
				{
					path.Add(node);
				}
			}
			Lqf3 points = new Lqf3();
			for (int i = 0; i < path.Count; i++)
			{
				rAp6 node = (rAp6)path[i];
				points.Add(this.graph.JjK9(node));
			}
			return TreeEdgeBundler.BlendWithStraightLine(points, strength);
		}

		private void CreateNodeInfos()
		{
			gqJh nodes = this.graph.Vjbm();
			while (nodes.vj5N())
			{
				NodeInfo info = new NodeInfo(this, 1);
				this.nodeInfos.Set(nodes.qjnJ, info);
				nodes.fj57();
			}
		}

		private NodeInfo GetInfo(rAp6 node)
		{
			return (NodeInfo)this.nodeInfos.Get(node);
		}

		private void SetInfo(rAp6 node, NodeInfo info)
		{
			this.nodeInfos.Set(node, info);
		}

		private static Lqf3 CreateCurve(fhpl[] points)
		{
			return TreeEdgeBundler.CreateCurve(points, true);
		}

		internal static Lqf3 CreateCurve(fhpl[] points, bool requireThreePoints)
		{
			Lqf3 curve = new Lqf3();
			int count = points.Length;
			if (requireThreePoints && points.Length < 3)
			{
				return curve;
			}
			// Three points give a quadratic Bézier sampled from t = 0 in steps of 0.01; any other
			// count gives a uniform cubic B-spline.
			if (count == 3)
			{
				fhpl point = TreeEdgeBundler.EvaluateQuadratic(points, 0.0);
				curve.Add(point);
				for (double t = 0.01; t <= 1.0; t += 0.01)
				{
					point = TreeEdgeBundler.EvaluateQuadratic(points, t);
					curve.Add(point);
				}
			}
			else
			{
				// The window starts as three copies of the first point and ends with the last
				// point repeated, so the spline starts and ends exactly on them: with P0 = P1 =
				// P2, t = 0 gives (P0 + 4·P0 + P0)/6 = P0. The loop runs count + 1 windows of 10
				// samples each.
				fhpl[] segment = new fhpl[4];
				for (int i = 0; i < segment.Length - 1; i++)
				{
					segment[i] = points[0];
				}
				fhpl start = segment[0];
				fhpl end = null;
				for (int n = 1; n < points.Length + 2; n++)
				{
					if (n >= count)
					{
						segment[3] = points[count - 1];
					}
					else
					{
						segment[3] = points[n];
					}
					curve.Add(start);
					for (double step = 1.0; step <= 10.0; step += 1.0)
					{
						end = TreeEdgeBundler.EvaluateBSpline(segment, step / 10.0);
						curve.Add(end);
					}
					// Each window starts from the previous window's last sample, so consecutive
					// pieces join.
					start = end;
					segment[0] = segment[1];
					segment[1] = segment[2];
					segment[2] = segment[3];
				}
			}
			// Points within 5 of either end are trimmed, then Douglas-Peucker with tolerance 1
			// drops nearly straight runs.
			TreeEdgeBundler.RemoveClosePoints(curve, 5.0);
			return TreeEdgeBundler.Simplify(curve, 0, curve.Count - 1, 1f);
		}

		private static fhpl EvaluateBSpline(fhpl[] points, double t)
		{
			// The point is [t³ t² t 1] times the uniform cubic B-spline basis times the four
			// coordinates, divided by 6; at t = 0 the row is [1 4 1 0], giving (P0 + 4·P1 + P2)/6.
			double[][] powers = new double[1][]
			{
				new double[4]
				{
					Math.Pow(t, 3.0),
					Math.Pow(t, 2.0),
					t,
					1.0
				}
			};
			double[][] basis = new double[4][]
			{
				new double[4]
				{
					-1.0,
					3.0,
					-3.0,
					1.0
				},
				new double[4]
				{
					3.0,
					-6.0,
					3.0,
					0.0
				},
				new double[4]
				{
					-3.0,
					0.0,
					3.0,
					0.0
				},
				new double[4]
				{
					1.0,
					4.0,
					1.0,
					0.0
				}
			};
			basis = TreeEdgeBundler.Multiply(powers, basis);
			double[][] xValues = new double[4][]
			{
				new double[1]
				{
					points[0].X
				},
				new double[1]
				{
					points[1].X
				},
				new double[1]
				{
					points[2].X
				},
				new double[1]
				{
					points[3].X
				}
			};
			double[][] yValues = new double[4][]
			{
				new double[1]
				{
					points[0].Y
				},
				new double[1]
				{
					points[1].Y
				},
				new double[1]
				{
					points[2].Y
				},
				new double[1]
				{
					points[3].Y
				}
			};
			double x = TreeEdgeBundler.Multiply(basis, xValues)[0][0] / 6.0;
			double y = TreeEdgeBundler.Multiply(basis, yValues)[0][0] / 6.0;
			return new fhpl((double)gqw7.a(x), (double)gqw7.a(y));
		}

		private static fhpl EvaluateQuadratic(fhpl[] points, double t)
		{
			double x = Math.Pow(1.0 - t, 2.0) * points[0].X + 2.0 * (1.0 - t) * t * points[1].X + Math.Pow(t, 2.0) * points[2].X;
			double y = Math.Pow(1.0 - t, 2.0) * points[0].Y + 2.0 * (1.0 - t) * t * points[1].Y + Math.Pow(t, 2.0) * points[2].Y;
			return new fhpl(x, y);
		}

		private static double[][] Multiply(double[][] left, double[][] right)
		{
			// Left needs as many columns as right has rows; the result is left.Length rows by
			// right[0].Length columns.
			double[][] result = (double[][])gqw7.a(typeof(double), left.Length, right[0].Length);
			for (int i = 0; i < left.Length; i++)
			{
				for (int j = 0; j < right[0].Length; j++)
				{
					result[i][j] = 0.0;
					for (int k = 0; k < left[0].Length; k++)
					{
						result[i][j] += left[i][k] * right[k][j];
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Douglas-Peucker: finds the inner point with the largest ih1s.ThmH value against the
		/// first and last points; above tolerance the range is split there and both halves
		/// simplified, otherwise only the two ends are kept.
		/// </summary>
		private static Lqf3 Simplify(Lqf3 points, int first, int last, float tolerance)
		{
			float maxDistance = 0f;
			int farthest = first;
			Lqf3 result = new Lqf3();
			for (int i = farthest + 1; i < last; i++)
			{
				fhpl point = (fhpl)points[i];
				fhpl start = (fhpl)points[first];
				fhpl end = (fhpl)points[last];
				float distance = (float)ih1s.ThmH(point.rhp3, point.LhpO, start.rhp3, start.LhpO, end.rhp3, end.LhpO);
				if (!(distance > maxDistance))
				{
					continue;
				}
				farthest = i;
				maxDistance = distance;
			}
			if (maxDistance > tolerance)
			{
				Lqf3 firstPart = TreeEdgeBundler.Simplify(points, first, farthest, tolerance);
				Lqf3 secondPart = TreeEdgeBundler.Simplify(points, farthest, last, tolerance);
				result.ro(firstPart);
				result.ro(secondPart);
			}
			else
			{
				result.Add(points[first]);
				result.Add(points[last]);
			}
			return result;
		}

		private static void RemoveClosePoints(Lqf3 points, double minDistance)
		{
			// After the first point, points are dropped while their XhpR value from it is below
			// minDistance, then likewise walking back from the last point; each scan stops at the
			// first point at or past the limit, and lists under three points are left alone.
			if (points.Count < 3)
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
			if (points.Count < 3)
			{
				return;
			}
			hqIn backward = points.c(points.Count);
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

		private void CreateDummyNodes()
		{
			this.dummyNodes = new Cqsf();
			// The array is taken before any dummy is created, so new dummies are not visited.
			rAp6[] nodes = this.graph.DAmL();
			for (int i = 0; i < nodes.Length; i++)
			{
				rAp6 node = nodes[i];
				double x = this.graph.ajKU(node);
				double y = this.graph.EjKF(node);
				NodeInfo info = this.GetInfo(node);
				if (info.GetParent() == null)
				{
					// The node with no parent gets one dummy that is its own opposite and center,
					// and this.root moves from the original root to that dummy.
					this.root = this.graph.tjbA();
					this.dummyNodes.Add(this.root);
					NodeInfo rootInfo = new NodeInfo(this, 0);
					rootInfo.SetOpposite(this.root);
					rootInfo.SetCenter(this.root);
					rootInfo.SetCounterpart(node);
					info.SetCounterpart(this.root);
					this.SetInfo(this.root, rootInfo);
					this.graph.djKu(this.root, new fhpl(x, y));
				}
				else
				{
					rAp6 left = this.graph.tjbA();
					rAp6 right = this.graph.tjbA();
					rAp6 center = this.graph.tjbA();
					this.dummyNodes.Add(left);
					this.dummyNodes.Add(right);
					this.dummyNodes.Add(center);
					NodeInfo leftInfo = new NodeInfo(this, 0);
					leftInfo.SetOpposite(right);
					leftInfo.SetCenter(center);
					leftInfo.SetCounterpart(node);
					info.SetCounterpart(left);
					NodeInfo rightInfo = new NodeInfo(this, 0);
					rightInfo.SetOpposite(left);
					rightInfo.SetCenter(center);
					rightInfo.SetCounterpart(node);
					NodeInfo centerInfo = new NodeInfo(this, 0);
					centerInfo.SetOpposite(center);
					centerInfo.SetCenter(center);
					centerInfo.SetCounterpart(node);
					this.SetInfo(left, leftInfo);
					this.SetInfo(right, rightInfo);
					this.SetInfo(center, centerInfo);
					// Left and right dummies sit 5 units up-left and down-right of the node; a
					// node at (100, 50) gets left (95, 45), center (100, 50) and right (105, 55).
					double offset = 5.0;
					this.graph.djKu(center, new fhpl(x, y));
					this.graph.djKu(left, new fhpl(x - offset, y - offset));
					this.graph.djKu(right, new fhpl(x + offset, y + offset));
				}
			}
		}

		private void AssignParents()
		{
			fqJR edges = this.graph.Cjbp();
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				rAp6 source = edge.Source;
				rAp6 target = edge.Target;
				// Each target takes its edge's source as parent, so edges must already point away
				// from the root; the root's entry is then cleared.
				this.GetInfo(target).SetParent(source);
				edges.fj57();
			}
			this.GetInfo(this.root).SetParent(null);
		}

		private void ConnectDummyNodes()
		{
			gqJh nodes = this.graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (!this.IsDummy(node))
				{
					NodeInfo info = this.GetInfo(node);
					rAp6 parent = info.GetParent();
					if (parent != null)
					{
						rAp6 parentLeft = this.GetInfo(parent).GetCounterpart();
						rAp6 parentRight = this.GetInfo(parentLeft).GetOpposite();
						rAp6 parentCenter = this.GetInfo(parentLeft).GetCenter();
						rAp6 nodeLeft = info.GetCounterpart();
						NodeInfo leftInfo = this.GetInfo(nodeLeft);
						rAp6 nodeRight = leftInfo.GetOpposite();
						rAp6 nodeCenter = leftInfo.GetCenter();
						leftInfo.SetLeftParent(parentLeft);
						this.GetInfo(nodeRight).SetRightParent(parentRight);
						this.GetInfo(nodeCenter).SetCenterParent(parentCenter);
						// Left and center chains get edges from child to parent and the right
						// chain from parent to child, while all stored parent links point toward
						// the root.
						this.graph.fjbV(nodeLeft, parentLeft);
						this.graph.fjbV(parentRight, nodeRight);
						this.graph.fjbV(nodeCenter, parentCenter);
					}
				}
				nodes.fj57();
			}
		}

		private rAp6 FindCommonAncestor(rAp6 first, rAp6 second, sbyte mode)
		{
			rAp6 result = null;
			Cqsf firstChain;
			Cqsf secondChain;
			if (mode != 0)
			{
				firstChain = this.CollectChain(first, 2);
				secondChain = this.CollectChain(second, 2);
			}
			else
			{
				firstChain = this.CollectChain(first, 0);
				secondChain = this.CollectChain(second, 1);
			}
			oqwb secondNodes = new oqwb(secondChain);
			// A chain of one node means that start has no parent link, so it is taken as the
			// ancestor. Otherwise the first node of the first chain found in the second wins; in
			// mode 0 it also counts when its opposite is there, since one chain runs on left
			// dummies and the other on right ones. Without a match the result is null.
			if (firstChain.Count == 1)
			{
				result = first;
			}
			else if (secondChain.Count == 1)
			{
				result = second;
			}
			else
			{
				IIterator iterator = firstChain.b();
				while (iterator.HasNext())
				{
					rAp6 node = (rAp6)iterator.Next();
					if (mode != 0)
					{
						if (secondNodes.Contains(node))
						{
							result = node;
							break;
						}
					}
					else if (secondNodes.Contains(node) || secondNodes.Contains(this.GetInfo(node).GetOpposite()))
					{
						result = node;
						break;
					}
				}
			}
			return result;
		}

		private Cqsf CollectChain(rAp6 start, sbyte linkType)
		{
			Cqsf chain = new Cqsf();
			chain.Add(start);
			for (rAp6 node = this.GetLink(start, linkType); node != null; node = this.GetLink(node, linkType))
			{
				chain.Add(node);
			}
			return chain;
		}

		private rAp6 GetLink(rAp6 node, sbyte linkType)
		{
			NodeInfo info = this.GetInfo(node);
			// Link type 0 follows left parents, 1 right parents and any other value center
			// parents.
			if (linkType != 0)
			{
				if (linkType != 1)
				{
					return info.GetCenterParent();
				}
				return info.GetRightParent();
			}
			return info.GetLeftParent();
		}

		private Cqsf CollectPath(rAp6 start, rAp6 end, sbyte linkType)
		{
			Cqsf path = new Cqsf();
			bool done = false;
			// Reaching end is the only stop, so end must lie on start's chain for that link type;
			// both start and end are included.
			for (rAp6 node = start; !done; node = this.GetLink(node, linkType))
			{
				path.Add(node);
				if (node.Equals(end))
				{
					done = true;
				}
			}
			return path;
		}

		protected virtual void SmoothEdges(LqyC layoutGraph, fqJR edges, double distance)
		{
			vqSY smoother = new vqSY(null);
			smoother.sjaJ(distance);
			// The selected edges are marked in a map registered with ujeh under the smoother's own
			// key before its run and passed to Ijbk after it; if no edge's descriptor answers
			// YjDY() true, the smoother is not run.
			object selectionKey = smoother.PjkK;
			XqXT selection = uhOT.ahOd();
			bool hasEdges = false;
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (!this.GetDescriptor(layoutGraph, edge).YjDY())
				{
					edges.fj57();
					continue;
				}
				selection.SetBool(edge, true);
				hasEdges = true;
				edges.fj57();
			}
			if (hasEdges)
			{
				layoutGraph.ujeh(selectionKey, selection);
				smoother.ApplyLayout(layoutGraph);
				layoutGraph.Ijbk(selectionKey);
			}
		}

		private Lq4h GetDescriptor(LqyC layoutGraph, Edge edge)
		{
			IDataProvider provider = layoutGraph.ijb7(iq4j.Yq4Y);
			if (provider != null)
			{
				object descriptor = provider.Get(edge);
				if (descriptor != null)
				{
					return (Lq4h)descriptor;
				}
			}
			// Without a per-edge descriptor, a new Lq4h is built from the iq4j's XjDU on every
			// call.
			return new Lq4h(this.edgeBundling.XjDU);
		}

		internal static fhpl[] BlendWithStraightLine(Lqf3 points, double strength)
		{
			// Ends are kept; each inner point i moves toward the straight line at i/last by 1 −
			// strength. With (0,0), (10,20), (20,0) and strength 0.5, i = 1 has line point (10,0),
			// so it becomes (10,10).
			fhpl[] result = new fhpl[points.Count];
			int last = points.Count - 1;
			result[0] = (fhpl)points[0];
			result[last] = (fhpl)points[last];
			for (int i = 1; i < last; i++)
			{
				fhpl point = (fhpl)points[i];
				double x = strength * point.rhp3 + (1.0 - strength) * (result[0].rhp3 + (double)i / (double)last * (result[last].rhp3 - result[0].rhp3));
				double y = strength * point.LhpO + (1.0 - strength) * (result[0].LhpO + (double)i / (double)last * (result[last].LhpO - result[0].LhpO));
				result[i] = new fhpl(x, y);
			}
			return result;
		}

		private bool IsDummy(rAp6 node)
		{
			if (this.GetInfo(node) != null)
			{
				return this.GetInfo(node).GetKind() == 0;
			}
			return false;
		}

		internal virtual void SetBundledEdgesProvider(IDataProvider provider)
		{
			this.bundledEdgesProvider = provider;
		}
	}
}
