using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9
{
	/// <summary>
	/// Bundles edges by routing them along auxiliary tree paths that are created for every node and smoothing the resulting routes into curves.
	/// </summary>
	internal class BundledEdgesStage : jAYF
	{
		private NqCc nodeTags;
		private LqyC graph;
		private rAp6 rootNode;
		private iq4j bundling;
		private Cqsf virtualNodes;
		/// <summary>
		/// Creates a new BundledEdgesStage instance.
		/// </summary>
		public BundledEdgesStage() : base()
		{
		}
		/// <summary>
		/// Does the edge bundling.
		/// </summary>
		/// <param name="g"> the graph to layout
		/// </param>
		/// <exception cref="InvalidOperationException"> if there exists no correct EdgeBundling instance in the context of this graph </exception>
		public virtual void ApplyLayout(LqyC g)
		{
			graph = g;
			IDataProvider bundlingDataProvider = graph.ijb7(EdgeBundlingDpKey);
			if (bundlingDataProvider == null)
			{
				throw new InvalidOperationException("No DataProvider holding EdgeBundling instance registered");
			}
			if (!(bundlingDataProvider.Get(g) is iq4j))
			{
				throw new InvalidOperationException("No DataProvider holding EdgeBundling instance registered");
			}
			bundling = (iq4j)bundlingDataProvider.Get(g);
			nodeTags = g.IjbT();
			chOO orientationSetter = new chOO(g);
			this.makeTreeComponents();
			this.setTreeParents();
			createModifyableVirtuals();
			connectVirtuals();
			orientationSetter.xY6i();
			routeEdges(g, getEdgesIn());

			deleteVirtualNodes();
			contractEdges(graph, g.Cjbp(), 4d);
			g.Djb6(nodeTags);
		}

		/// <summary>
		/// Looks up all edges whose source is not an auxiliary node.
		/// </summary>
		/// <returns> the edges of the original graph </returns>
		private Phhn getEdgesIn()
		{
			Phhn edgesIn = new Phhn();
			fqJR ec = graph.Cjbp();
			while (ec.vj5N())
			{
				Edge edge = ec.SjnK;
				if (!isVirtualEdge(edge))
				{
					edgesIn.Add(edge);
				}
				ec.fj57();
			}
			return edgesIn;
		}

		private bool isVirtualEdge(Edge e)
		{
			return isVirtual(e.Source);
		}

		/// <summary>
		/// Removes the auxiliary nodes. </summary>
		private void deleteVirtualNodes()
		{
			for (int i = 0; i < virtualNodes.Count; i++)
			{
				graph.ejbq((rAp6)virtualNodes[i]);
			}
		}

		/// <summary>
		/// Applies an additional layout stage, configured with the given factor, to all edges whose data object asks for it.
		/// </summary>
		/// <param name="gc"> the layout graph </param>
		/// <param name="edges"> the edges to be treated </param>
		/// <param name="factor"> the factor the additional stage is configured with </param>
		private void contractEdges(LqyC gc, fqJR edges, double factor)
		{
			vqSY stage = new vqSY(null);
			stage.sjaJ(factor);
			object stageKey = stage.PjkK;
			XqXT selection = uhOT.ahOd();
			bool hasSelection = false;
			while (edges.vj5N())
			{
				Edge edge = edges.SjnK;
				if (getBundleDescriptor(gc, edge).YjDY())
				{
					selection.SetBool(edge, true);
					hasSelection = true;
				}
				edges.fj57();
			}
			if (hasSelection)
			{
				gc.ujeh(stageKey, selection);
				stage.ApplyLayout(gc);
				gc.Ijbk(stageKey);
			}
		}

		/// <summary>
		/// Replaces the path of every given edge by a curve through the auxiliary nodes.
		/// </summary>
		/// <param name="gc"> the layout graph </param>
		/// <param name="edges"> the edges to route </param>
		private void routeEdges(LqyC gc, Phhn edges)
		{
			fqJR ec = edges.thhs();
			while (ec.vj5N())
			{
				Edge edge = ec.SjnK;
				Lq4h descriptor = getBundleDescriptor(gc, edge);
				RAY7 path = gc.OjLx(edge);
				path.tjeT();
				gc.sjai(edge, new fhpl(0d, 0d));
				gc.PjaM(edge, new fhpl(0d, 0d));
				Lqf3 l = transformToControlPointList(getPointsOf(edge, bundling.zjDp(), descriptor.GjDl()));
				for (int i = 1; i < l.Count - 1; i++)
				{
					fhpl point = (fhpl)l[i];
					path.ojeF(point.rhp3, point.LhpO);
				}
				ec.fj57();
			}
		}

		private static Lqf3 transformToControlPointList(fhpl[] points)
		{
			Lqf3 cpList = new Lqf3();
			fhpl point1;

			int i = points.Length;

			// only 2 points
			if (points.Length < 3)
			{
				return cpList;
			}
			else if (i == 3)
			{
				// add first point
				point1 = getPointOnQuadraticBezierCurve(points, 0.0d);
				cpList.Add(point1);
				double u = 0.01d;
				while (u <= 1.0d)
				{
					point1 = getPointOnQuadraticBezierCurve(points, u);
					cpList.Add(point1);
					u += 0.01d;
				}
			}
			else
			{
				fhpl[] segment = new fhpl[4];
				for (int n = 0; n < segment.Length - 1; n++)
				{
					segment[n] = points[0];
				}
				fhpl last = segment[0];
				fhpl current = null;
				for (int m = 1; m < points.Length + 2; m++)
				{
					if (m >= i)
					{
						segment[3] = points[i - 1];
					}
					else
					{
						segment[3] = points[m];
					}
					cpList.Add(last);
					for (double k = 1d; k <= 10d; k++)
					{
						current = getPointOnCubicBezier(segment, k / 10d);
						cpList.Add(current);
					}
					last = current;
					segment[0] = segment[1];
					segment[1] = segment[2];
					segment[2] = segment[3];
				}
			}
			mergeControlPoints(cpList, 5d);
			return mergeCP(cpList, 0, cpList.Count - 1, 1f);
		}

		/// <summary>
		/// Calculates the point at parameter u on the uniform cubic B-spline segment defined by the four given points.
		/// </summary>
		private static fhpl getPointOnCubicBezier(fhpl[] points, double u)
		{
			double[][] vectorU1 = new double[][] {new double[] {Math.Pow(u, 3), Math.Pow(u, 2), u, 1}};

			double[][] matrixBs = new double[][] {new double[] {-1, 3, -3, 1}, new double[] {3, -6, 3, 0}, new double[] {-3, 0, 3, 0}, new double[] {1, 4, 1, 0}};

			matrixBs = matrixMultiplication(vectorU1, matrixBs);

			double[][] vectorP1 = new double[][] {new double[] {points[0].X}, new double[] {points[1].X}, new double[] {points[2].X}, new double[] {points[3].X}};
			double[][] vectorP2 = new double[][] {new double[] {points[0].Y}, new double[] {points[1].Y}, new double[] {points[2].Y}, new double[] {points[3].Y}};

			double x = matrixMultiplication(matrixBs, vectorP1)[0][0] / 6;
			double y = matrixMultiplication(matrixBs, vectorP2)[0][0] / 6;

			x = (double)gqw7.a(x);
			y = (double)gqw7.a(y);

			return new fhpl(x, y);
		}
		/// <summary>
		/// Calculates a Point on the visual bezier from the hull vertices. Draws a line from P_1 to P_2 and P_2 to P_3 and then at t*|P_1-P_2|
		/// and respectively t*|P_2-P_3| draws a second line from those points. Finally a line between those points is drawn and is intersected at t*|B1-B2|.
		/// </summary>
		/// <param name="qpPara"> the points through which the bezier line is to be drawn </param>
		/// <param name="t"> value between 0 and 1 </param>
		/// <returns> point on bezier curve formed by qpPara hull vertices with parameter t </returns>
		private static fhpl getPointOnQuadraticBezierCurve(fhpl[] qpPara, double t)
		{
			double x = Math.Pow((1 - t), 2) * qpPara[0].X + 2 * (1 - t) * t * qpPara[1].X + Math.Pow(t, 2) * qpPara[2].X;

			double y = Math.Pow((1 - t), 2) * qpPara[0].Y + 2 * (1 - t) * t * qpPara[1].Y + Math.Pow(t, 2) * qpPara[2].Y;
			return new fhpl(x, y);
		}

		/// <summary>
		/// Multiplies two matrices together. </summary>
		/// <param name="a"> first matrix </param>
		/// <param name="b"> second matrix </param>
		/// <returns> the resulting product </returns>
		private static double[][] matrixMultiplication(double[][] a, double[][] b)
		{
			int I = a.Length;
			double[][] result = (double[][])gqw7.a(typeof(double), I, b[0].Length);

			for (int i = 0; i < a.Length; i++)
			{
				for (int l = 0; l < b[0].Length; l++)
				{
					result[i][l] = 0;

					for (int j = 0; j < a[0].Length; j++)
					{
						result[i][l] = result[i][l] + a[i][j] * b[j][l];
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reduces the points between start and end recursively to those at which the curvature exceeds the given maximum.
		/// </summary>
		/// <param name="pointList">the points to reduce</param>
		/// <param name="start">the index of the first point</param>
		/// <param name="end">the index of the last point</param>
		/// <param name="maxCurvature">the maximum curvature</param>
		private static Lqf3 mergeCP(Lqf3 pointList, int start, int end, float maxCurvature)
		{
			float maxCurv = 0;
			int middle = start;
			Lqf3 mergedPoints = new Lqf3();
			for (int i = start + 1; i < end; ++i)
			{
				fhpl p = ((fhpl)pointList[i]);
				fhpl pb = ((fhpl)pointList[start]);
				fhpl pe = ((fhpl)pointList[end]);
				float curvature = (float)ih1s.ThmH(p.rhp3, p.LhpO, pb.rhp3, pb.LhpO, pe.rhp3, pe.LhpO);
				if (curvature > maxCurv)
				{
					middle = i;
					maxCurv = curvature;
				}
			}
			if (maxCurv > maxCurvature)
			{
				Lqf3 pm1 = mergeCP(pointList, start, middle, maxCurvature);
				Lqf3 pm2 = mergeCP(pointList, middle, end, maxCurvature);
				mergedPoints.ro(pm1);
				mergedPoints.ro(pm2);
				return mergedPoints;
			}
			mergedPoints.Add(pointList[start]);
			mergedPoints.Add(pointList[end]);
			return mergedPoints;
		}

		/// <summary>
		/// Removes the points that lie closer than mindist to the first point, then those that lie closer than mindist to the last point.
		/// </summary>
		private static void mergeControlPoints(Lqf3 pointList, double mindist)
		{
			if (pointList.Count < 3)
			{
				return;
			}
			IIterator it = pointList.ri();
			fhpl p1 = (fhpl)it.Next();
			while (it.HasNext())
			{
				fhpl p2 = (fhpl)it.Next();
				if (!(p1.XhpR(p2) < mindist))
				{
					break;
				}
				it.Remove();
			}
			if (pointList.Count < 3)
			{
				return;
			}
			hqIn npi = pointList.c(pointList.Count);
			p1 = (fhpl)npi.Gjsg();
			while (npi.q4())
			{
				fhpl p2 = (fhpl)npi.Gjsg();
				if (!(p1.XhpR(p2) < mindist))
				{
					break;
				}
				npi.Remove();
			}
		}

		/// <summary>
		/// Looks up the path of auxiliary nodes for an edge of the original graph and returns their locations.
		/// </summary>
		/// <returns> an array of points representing <i>bend points</i> of an edge </returns>
		private fhpl[] getPointsOf(Edge edge, double factor, bool inEdge)
		{
			rAp6 node1 = edge.Source;
			rAp6 node2 = edge.Target;

			rAp6 source = get(node1).getCounterpart();
			rAp6 target = get(node2).getCounterpart();

			//0:inEdge
			//2:outEdge
			sbyte direction = inEdge ? (sbyte)0 : (sbyte)2;
			if (direction == 0)
			{
				target = this.get(target).getOpposite();
			}
			else
			{
				target = this.get(target).getCenter();
				source = this.get(source).getCenter();
			}
			rAp6 commonAncestor = this.findCommonAncestor(source, target, direction);
			Cqsf path = null;

			if (commonAncestor == null)
			{
				path = this.getPathTowardsRootNode(source, direction == 0 ? (sbyte)0 : (sbyte)2);
				rAp6[] pathL = this.getPathTowardsRootNode(target, direction == 0 ? (sbyte)1 : (sbyte)2).Mqs4();
				for (int i = pathL.Length - 1; i >= 0; i--)
				{
					path.Add(pathL[i]);
				}
			}
			else
			{
				if (!ReferenceEquals(commonAncestor, target) && !ReferenceEquals(commonAncestor, this.get(target).getOpposite()))
				{
					path = this.getPathToAncestor(source, commonAncestor, direction == 0 ? (sbyte)0 : (sbyte)2);
				}

				if (!ReferenceEquals(commonAncestor, source) && !ReferenceEquals(commonAncestor, this.get(source).getOpposite()))
				{
					rAp6 commonNode = (direction == 0 && !ReferenceEquals(commonAncestor, rootNode)) ? get(commonAncestor).getOpposite() : commonAncestor;
					Cqsf path2;
					path2 = this.getPathToAncestor(target, commonNode, direction == 0 ? (sbyte)1 : (sbyte)2);

					if (path == null)
					{
						path = new Cqsf();
					}
					oqwb contained = new oqwb((ICollection<object>)path);
					rAp6[] path2L = path2.Mqs4();
					for (int k = path2L.Length - 1; k >= 0; k--)
					{
						rAp6 curNode = path2L[k];
						NodeTag curTag = this.get(curNode);
						if (!contained.Contains(curNode) && !contained.Contains(curTag.getOpposite()))
						{
							path.Add(curNode);
						}
					}
				}
			}

			Lqf3 points = new Lqf3();
			for (int i = 0; i < path.Count; i++)
			{
				rAp6 node = (rAp6)path[i];
				points.Add(graph.JjK9(node));
			}

			return calcPoints(points, factor);
		}

		/// <summary>
		/// Tries to find the closest common ancestor of the auxiliary nodes <code>a</code> and <code>b</code>.
		/// </summary>
		/// <returns> the closest ancestor of both nodes. </returns>
		private rAp6 findCommonAncestor(rAp6 a, rAp6 b, sbyte direction)
		{
			rAp6 commonAncestor = null;
			Cqsf pathA;
			Cqsf pathB;
			if (direction == 0)
			{
				pathA = this.getPathTowardsRootNode(a, (sbyte)0);
				pathB = this.getPathTowardsRootNode(b, (sbyte)1);
			}
			else
			{
				pathA = this.getPathTowardsRootNode(a, (sbyte)2);
				pathB = this.getPathTowardsRootNode(b, (sbyte)2);
			}
			oqwb pathB2 = new oqwb((ICollection<object>)pathB);
			if (pathA.Count == 1)
			{
				commonAncestor = a;
			}
			else if (pathB.Count == 1)
			{
				commonAncestor = b;
			}
			else
			{
				IIterator it = pathA.b();
				while (it.HasNext())
				{
					rAp6 aB = (rAp6)it.Next();
					if (direction == 0 && pathB2.Contains(this.get(aB).getOpposite()))
					{
						commonAncestor = aB;
						break;
					}
					if (pathB2.Contains(aB))
					{
						commonAncestor = aB;
						break;
					}
				}
			}
			return commonAncestor;
		}

		/// <summary>
		/// The path from an aux node up the tree to the root. </summary>
		/// <param name="target"> the node the path is being created from. </param>
		/// <param name="direction"> the value of the direction in which the edge leads </param>
		/// <returns> the path to the root node starting from this node </returns>
		private Cqsf getPathTowardsRootNode(rAp6 target, sbyte direction)
		{
			Cqsf path = new Cqsf();
			path.Add(target);
			rAp6 currentNode = this.getNextNodeInPath(target, direction);
			while (currentNode != null)
			{
				path.Add(currentNode);
				currentNode = this.getNextNodeInPath(currentNode, direction);
			}
			return path;
		}

		/// <summary>
		/// Path from aux node a up to the ancestor b. </summary>
		/// <param name="a"> the node the path starts from </param>
		/// <param name="b"> the node the path ends at; it is part of the path. </param>
		/// <param name="direction"> this parameter specifies which path has to be taken </param>
		/// <returns> the sequence of nodes starting from a up to b </returns>
		private Cqsf getPathToAncestor(rAp6 a, rAp6 b, sbyte direction)
		{
			Cqsf path = new Cqsf();
			bool found = false;

			rAp6 cur = a;
			while (!found)
			{
				path.Add(cur);
				if (cur.Equals(b))
				{
					found = true;
				}
				else
				{
					cur = this.getNextNodeInPath(cur, direction);
				}
			}
			return path;
		}

		/// <summary>
		/// Auxiliary method for <code>getPathTowardsRootNode</code> and <code>getPathToAncestor</code>. </summary>
		/// <param name="node"> the node whose successor at distance 1 shall be looked up. </param>
		/// <param name="direction"> the direction. </param>
		/// <returns> the successor of a node at distance 1. </returns>
		private rAp6 getNextNodeInPath(rAp6 node, sbyte direction)
		{
			NodeTag tag = this.get(node);
			if (direction == 0)
			{
				return tag.getInnerParent();
			}
			else if (direction == 1)
			{
				return tag.getOuterParent();
			}
			else
			{
				return tag.getCenterParent();
			}
		}

		/// <summary>
		/// Gets the per-edge data object. If no such data can be found, a new one created from the default value of the edge bundling is returned. </summary>
		private Lq4h getBundleDescriptor(LqyC lg, Edge edge)
		{
			IDataProvider provider = lg.ijb7(iq4j.Yq4Y);
			if (provider != null)
			{
				object so = provider.Get(edge);
				if (so != null)
				{
					return (Lq4h)so;
				}
			}
			return new Lq4h(bundling.XjDU);
		}

		/// <summary>
		/// Moves the inner points towards the straight line between the first and the last point.
		/// </summary>
		/// <param name="points"> the points of the edge path </param>
		/// <param name="factor"> 1 keeps the points where they are, 0 moves them onto the straight line </param>
		private static fhpl[] calcPoints(Lqf3 points, double factor)
		{
			fhpl[] retPoints = new fhpl[points.Count];
			int n = points.Count - 1;
			retPoints[0] = (fhpl)points[0];
			retPoints[n] = (fhpl)points[n];

			for (int i = 1; i < n; i++)
			{
				fhpl qp = (fhpl)points[i];
				double val1 = factor * qp.rhp3 + (1 - factor) * (retPoints[0].rhp3 + (double)i / n * (retPoints[n].rhp3 - retPoints[0].rhp3));
				double val2 = factor * qp.LhpO + (1 - factor) * (retPoints[0].LhpO + (double)i / n * (retPoints[n].LhpO - retPoints[0].LhpO));
				retPoints[i] = new fhpl(val1, val2);
			}
			return retPoints;
		}

		private bool isVirtual(rAp6 node)
		{
			return get(node) != null && get(node).getType() == 0;
		}

		/// <summary>
		/// Links the auxiliary nodes of every node with those of its tree parent and creates the auxiliary edges between them.
		/// </summary>
		private void connectVirtuals()
		{
			gqJh nc = graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				if (!isVirtual(node))
				{
					NodeTag tag = get(node);
					rAp6 treeParent = tag.getTreeParent();
					if (treeParent != null)
					{
						rAp6 parentInner = get(treeParent).getCounterpart();
						rAp6 parentOuter = get(parentInner).getOpposite();
						rAp6 parentCenter = get(parentInner).getCenter();
						rAp6 inner = tag.getCounterpart();
						NodeTag innerTag = get(inner);
						rAp6 outer = innerTag.getOpposite();
						rAp6 center = innerTag.getCenter();
						innerTag.setInnerParent(parentInner);
						get(outer).setOuterParent(parentOuter);
						get(center).setCenterParent(parentCenter);
						graph.fjbV(inner, parentInner);
						graph.fjbV(parentOuter, outer);
						graph.fjbV(center, parentCenter);
					}
				}
				nc.fj57();
			}
		}

		/// <summary>
		/// Creates the auxiliary nodes: a single one for every node without tree parent, and an inner, an outer and a center node for all other nodes.
		/// </summary>
		private void createModifyableVirtuals()
		{
			virtualNodes = new Cqsf();
			rAp6[] nodes = graph.DAmL();
			for (int i = 0; i < nodes.Length; i++)
			{
				rAp6 realNode = nodes[i];
				double x = graph.ajKU(realNode);
				double y = graph.EjKF(realNode);
				NodeTag o = get(realNode);
				if (o.getTreeParent() == null)
				{
					rootNode = graph.tjbA();
					virtualNodes.Add(rootNode);
					NodeTag rootTag = new NodeTag(this, 0);
					rootTag.setOpposite(rootNode);
					rootTag.setCenter(rootNode);
					rootTag.setCounterpart(realNode);
					o.setCounterpart(rootNode);
					set(rootNode, rootTag);
					graph.djKu(rootNode, new fhpl(x, y));
					continue;
				}

				rAp6 l1 = graph.tjbA();
				rAp6 l2 = graph.tjbA();
				rAp6 l0 = graph.tjbA();
				virtualNodes.Add(l1);
				virtualNodes.Add(l2);
				virtualNodes.Add(l0);

				NodeTag l1r = new NodeTag(this, 0); //inner node
				l1r.setOpposite(l2);
				l1r.setCenter(l0);
				l1r.setCounterpart(realNode);

				o.setCounterpart(l1);
				NodeTag l2r = new NodeTag(this, 0); //outer node
				l2r.setOpposite(l1);
				l2r.setCenter(l0);
				l2r.setCounterpart(realNode);

				NodeTag l0r = new NodeTag(this, 0); //center node
				l0r.setOpposite(l0);
				l0r.setCenter(l0);
				l0r.setCounterpart(realNode);

				set(l1, l1r);
				set(l2, l2r);
				set(l0, l0r);

				double an = 5d;

				graph.djKu(l0, new fhpl(x, y));
				graph.djKu(l1, new fhpl(x - an, y - an));
				graph.djKu(l2, new fhpl(x + an, y + an));
			}
		}

		/// <summary>
		/// Creates a tag for every node of the graph.
		/// </summary>
		private void makeTreeComponents()
		{
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				NodeTag t = new NodeTag(this, 1);
				nodeTags.Set(nodes.qjnJ, t);
				nodes.fj57();
			}
		}

		/// <summary>
		/// Stores the tree parent of every node as provided by the graph's data provider.
		/// </summary>
		private void setTreeParents()
		{
			IDataProvider parentDP = graph.ijb7(qVn3.lVn4);
			gqJh nc = graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				get(node).setTreeParent((rAp6)parentDP.Get(node));
				nc.fj57();
			}
		}

		private NodeTag get(rAp6 node)
		{
			return (NodeTag)nodeTags.Get(node);
		}

		private void set(rAp6 node, NodeTag tag)
		{
			nodeTags.Set(node, tag);
		}

		/// <summary>
		/// The data provider key under which the edge bundling settings are registered.
		/// </summary>
		internal static readonly object EdgeBundlingDpKey = "y.layout.radial.EDGE_BUNDLING_DPKEY";

		/// <summary>
		/// Manages tags for tree nodes.
		/// </summary>
		internal class NodeTag
		{
			private int type;
			private int level;
			private rAp6 counterpart;
			private rAp6 opposite;
			private rAp6 center;
			private rAp6 innerParent;
			private rAp6 outerParent;
			private rAp6 centerParent;
			private rAp6 treeParent;
			private readonly BundledEdgesStage owner;

			public NodeTag(BundledEdgesStage owner, int type)
			{
				this.owner = owner;
				this.type = type;
			}

			internal virtual rAp6 getOpposite()
			{
				return opposite;
			}

			internal virtual void setOpposite(rAp6 node)
			{
				opposite = node;
			}

			internal virtual void setCenter(rAp6 node)
			{
				center = node;
			}

			internal virtual rAp6 getCenter()
			{
				return center;
			}

			internal virtual rAp6 getCenterParent()
			{
				return centerParent;
			}

			internal virtual void setCenterParent(rAp6 node)
			{
				centerParent = node;
			}

			internal virtual rAp6 getOuterParent()
			{
				return outerParent;
			}

			internal virtual void setOuterParent(rAp6 node)
			{
				outerParent = node;
			}

			internal virtual rAp6 getInnerParent()
			{
				return innerParent;
			}

			internal virtual void setInnerParent(rAp6 node)
			{
				innerParent = node;
			}

			internal virtual rAp6 getTreeParent()
			{
				return treeParent;
			}

			internal virtual void setTreeParent(rAp6 node)
			{
				treeParent = node;
			}

			internal virtual rAp6 getCounterpart()
			{
				return counterpart;
			}

			internal virtual void setCounterpart(rAp6 node)
			{
				counterpart = node;
			}

			internal virtual int getLevel()
			{
				return level;
			}

			internal virtual void setLevel(int value)
			{
				level = value;
			}

			internal virtual int getType()
			{
				return type;
			}
		}
	}
}
