/*
 * Places children of a tree layout in two ways. Wl3D forwards placement to a group placer. Its
 * stage's Tji1 inserts a 1x1 node under the local root for each run of child edges with the same
 * key and moves those edges under it, and its ojim moves them back and deletes the inserted nodes.
 * Cl34 puts nodes into horizontal layers. Its stage (zlO9 or tlOY) fills the graph map keyed by
 * el3Q with one WlOk per node and grows each layer's extents. njbw then reads that map to set each
 * child's vertical offset and build its connector, and throws if the map is missing, so the
 * stage's Tji1 must run first.
 */
using System;

using System.Collections.Generic;

using zaldaNia.Algorithms;

namespace qAP9
{
	public class Wl3D : cAUo
	{
		/// <summary>
		/// Required. Every placement call is forwarded to it.
		/// </summary>
		private readonly cAUo groupPlacer;

		/// <summary>
		/// May be null. Tji1 assigns it through a() to each inserted group node.
		/// </summary>
		private readonly cAUo childPlacer;

		public Wl3D([NotNull] cAUo groupPlacer, [CanBeNull] cAUo childPlacer)
		{
			// Only the group placer is checked. A null child placer is stored as it is.
			if (groupPlacer == null)
			{
				throw new ArgumentException("Group placer must not be null!");
			}
			this.groupPlacer = groupPlacer;
			this.childPlacer = childPlacer;
		}

		public virtual void Mjbf([NotNull] rAp6 localRoot, [NotNull] CAMh connectorMap)
		{
			this.groupPlacer.Mjbf(localRoot, connectorMap);
		}

		[NotNull]
		public virtual IlmA.nlpX njbw([NotNull] IDataProvider nodeShapeProvider, [NotNull] IDataProvider subtreeShapeProvider, [NotNull] LqyC graph, [NotNull] rAp6 localRoot, hl3A b)
		{
			return this.groupPlacer.njbw(nodeShapeProvider, subtreeShapeProvider, graph, localRoot, b);
		}

		[CanBeNull]
		public virtual SAFK ajbZ([NotNull] IlmA layouter, [NotNull] LqyC graph, [NotNull] rAp6 currentRoot)
		{
			// Each call returns a new stage bound to this placer and to the given layouter, graph
			// and root.
			return new Wl3D.GroupingStage(this, layouter, graph, currentRoot);
		}

		internal cAUo a()
		{
			return this.childPlacer;
		}

		private class GroupingStage : SAFK
		{
			readonly IlmA layouter;
			readonly LqyC graph;
			readonly rAp6 localRoot;
			readonly Wl3D owner;

			public GroupingStage(Wl3D owner, IlmA layouter, LqyC graph, rAp6 localRoot)
			{
				this.owner = owner;
				this.layouter = layouter;
				this.graph = graph;
				this.localRoot = localRoot;
			}

			/// <summary>
			/// Splits the local root's children into groups. Each group is a new node linked to the
			/// root, and it gets the child placer in b and a GlYB value in c.
			/// </summary>
			public virtual void Tji1(CAMh b, CAMh c, CAMh d)
			{
				rAp6 localRootNode = this.localRoot;
				// With no children there is nothing to group, and no node is added.
				if (localRootNode.XApW() <= 0)
				{
					return;
				}
				IDataProvider childNodeShapeProvider = this.graph.ijb7(Ulh1.ylh9);
				Phhn childNodes = GlYB.a(localRootNode, childNodeShapeProvider);
				object previousGroup = null;
				rAp6 currentGroupNode = null;
				fqJR enumChildNodes = childNodes.thhs();
				while (enumChildNodes.vj5N())
				{
					Edge edge = enumChildNodes.SjnK;
					object currentGroup = GlYB.a(edge, childNodeShapeProvider);
					// Only consecutive edges with equal keys share a node. Keys A, A, B, A give
					// three group nodes, and each null key gets a node of its own, since null
					// never matches the previous key.
					if (currentGroup == null || !currentGroup.Equals(previousGroup))
					{
						previousGroup = currentGroup;
						currentGroupNode = this.graph.tjbA();
						// The new connecting edge takes the Fja2 value of the first edge in its
						// run, and its nj42 entry comes from that edge as well.
						Edge connecting = this.graph.fjbV(localRootNode, currentGroupNode);
						this.graph.sjai(connecting, this.graph.Fja2(edge));
						this.layouter.nj42.Set(connecting, Jlly.zllz(this.graph, edge));
						this.graph.Mjem(currentGroupNode, new Bhm5(1.0, 1.0));
						b.Set(currentGroupNode, this.owner.a());
						c.Set(currentGroupNode, new GlYB((UluX) 0, 0.5));
					}
					// The child edge now starts at the group node and keeps its target and its
					// cAyg end.
					this.graph.xjbG(edge, currentGroupNode, currentGroupNode.LApa, (WhRH) 0, edge.Target, edge.cAyg, (WhRH) 1);
					this.graph.Ija7(edge, fhpl.qhp1);
					enumChildNodes.fj57();
				}
			}

			/// <summary>
			/// Undoes Tji1. Every current child of the local root has its outgoing edges moved back
			/// onto the local root and is then deleted.
			/// </summary>
			public virtual void ojim()
			{
				rAp6 groupingGraphRoot = this.localRoot;
				// The children are gathered into a list first, because the loop deletes each child
				// as it goes.
				Cqsf group = new Cqsf(this.localRoot.LApb());
				gqJh listIt = group.iqsw();
				while (listIt.vj5N())
				{
					rAp6 currentChild = listIt.qjnJ;
					// Each moved edge gets the group edge's Fja2 value, so all edges from one
					// group keep the same value.
					fhpl childsListPos = this.graph.Fja2(currentChild.CApn);
					// Each moved edge's list is built in order: the group edge's tja0 list, then
					// the group node's JjK9 value, then the edge's own tja0 list.
					qqOh newChildsList = this.graph.tja0(currentChild.CApn);
					fhpl originalChildPos = this.graph.JjK9(currentChild);
					newChildsList.Add(originalChildPos);
					for (Edge originalEdge = currentChild.GApt; originalEdge != null;)
					{
						// The successor is read before the edge is moved, so the walk follows the
						// group node's edges.
						Edge removed = originalEdge;
						originalEdge = originalEdge.gAyd;
						this.graph.xjbG(removed, groupingGraphRoot, this.localRoot.LApa, (WhRH) 0, removed.Target, removed.cAyg, (WhRH) 1);
						this.graph.sjai(removed, childsListPos);
						qqOh reverseList = new qqOh(newChildsList);
						reverseList.LqOu(this.graph.tja0(removed).Cursor());
						this.graph.hjaE(removed, reverseList);
					}
					// The group node is deleted only once all its edges have been moved off it.
					this.graph.ejbq(currentChild);
					listIt.fj57();
				}
			}
		}
	}

	public class Cl34 : KAFY
	{
		private KAFY.kl3C rootAlignment;
		private bool considerEdgeLabels;
		private bool dendrogramStyle;
		private object id;
		private int routingStyle;
		/// <summary>
		/// Fraction of a node's c() added to h() to find the line through which nodes of a layer
		/// are aligned. It must lie in [0,1].
		/// </summary>
		private double verticalAlignment = 0.5d;
		/// <summary>
		/// Fraction of the layer spacing at which the bus lies below the root layer. It must lie in
		/// [0,1].
		/// </summary>
		private double busAlignment = 0.5d;
		private double layerSpacing = 40.0d;
		/// <summary>
		/// Key of the graph-wide map from node to its WlOk layer. The stages fill this map and njbw
		/// reads it.
		/// </summary>
		[NotNull]
		internal static readonly ThhK<Cl34.WlOk> el3Q = new ThhK<Cl34.WlOk>(typeof(Cl34), "LayeredNodePlacer", "DistanceToParentMapDpKey");

		public Cl34([NotNull] KAFY.Ql1F modificationMatrix, [NotNull] object id) : base(modificationMatrix)
		{
			this.rootAlignment = KAFY.kl3C.Bl3s;
			// The id may not be null. tlOY compares ids with Equals to decide whether child
			// subtrees share the layering.
			if (id == null)
			{
				throw new ArgumentException("LayeredNodePlacer id must not be null!");
			}
			this.id = id;
		}

		public Cl34() : this(KAFY.Ql1F.Default, "TheDefaultKey")
		{ }

		public virtual bool ojyf()
		{
			return this.dendrogramStyle;
		}

		public virtual void Tjyw(bool c)
		{
			this.dendrogramStyle = c;
		}

		protected override hl3A bjby([NotNull] rAp6 child)
		{
			// Gives 0 for every child.
			return 0;
		}

		[NotNull]
		protected override jl1W njbw([NotNull] rAp6 localRoot, hl3A c)
		{
			jl1W thisLoc = this.Tjbz(localRoot);
			// A leaf only gets port constraints.
			if (localRoot.XApW() == 0)
			{
				this.ApplyPortConstraints(localRoot, (sbyte) c, thisLoc);
				return thisLoc;
			}
			IDataProvider distances = this.iAFO.ijb7(Cl34.el3Q);
			if (distances == null)
			{
				throw new InvalidOperationException("distances not set!");
			}
			Cl34.WlOk rootLayer = (Cl34.WlOk) distances.Get(localRoot);
			cATH rootSize = new cATH(yjil.PuYr(), this.iAFO.OjLx(localRoot));
			double rootCenter = rootSize.h() + rootSize.c() * this.verticalAlignment;
			double spacing = this.GetLayerSpacing();
			// The bus lies below the root layer by its lower extent plus a share of the spacing.
			// With rootCenter 15, lower extent 10, spacing 40 and busAlignment 0.5, the bus y is
			// 15 + 10 + 20 = 45.
			double busBase = rootCenter + rootLayer.a();
			fhpl busPoint = new fhpl(0.0d, busBase + spacing * this.busAlignment);
			tA9R.rA91 busPosition = new tA9R.rA91(busPoint);
			jl1W mergedLoc = null;
			bool previousSkipsLayer = false;
			double previousX = 0.0d;
			for (Edge edge = localRoot.GApt; edge != null; edge = edge.gAyd)
			{
				rAp6 child = edge.Target;
				jl1W childLoc = this.SjiH(child);
				Cl34.WlOk childLayer = (Cl34.WlOk) distances.Get(child);
				// The distance covers every layer between root and child, so a child two layers
				// down is placed lower than one directly below.
				double childDistance = this.GetDistance(rootLayer, childLayer);
				double childLayerCenter = rootCenter + childDistance;
				cATH childSize = new cATH(yjil.PuYr(), this.iAFO.OjLx(child));
				double childCenter = childSize.h() + childSize.c() * this.verticalAlignment;
				childLoc.AjSo(childLayerCenter - childCenter);
				double childX = childLoc.hjS2();
				childLoc.BjST(childX, busPoint.LhpO, childX, childLoc.rjS7());
				// True when the child's layer index exceeds the root's by more than one, for
				// example root 0 and child 2.
				bool skipsLayer = childLayer.c() - rootLayer.c() > 1;
				if (mergedLoc != null)
				{
					zh1E border = mergedLoc.VjS6(1);
					// When this child or the previous one skips a layer, the merged border is
					// rebuilt. If thisLoc.PjSi() is below the border's start, it is widened with a
					// segment from there at previousX before the translation is computed.
					if (previousSkipsLayer | skipsLayer)
					{
						border = new zh1E(border.fYlu(), border.BYlO(), border.BY6y());
						if (thisLoc.PjSi() < border.fYlu())
						{
							border.KY6z(new zh1E(thisLoc.PjSi(), border.fYlu(), previousX));
						}
					}
					zh1E translator = border.YjbH(false, false);
					translator.CYvj(this.BAF3, this.BAF3, true);
					childLoc.bjSn(translator, this.BAF3);
				}
				childLoc.ljSd();
				childLoc.WjSr();
				if (mergedLoc != null)
				{
					mergedLoc.ojSx(childLoc);
				}
				else
				{
					mergedLoc = childLoc;
				}
				previousSkipsLayer = skipsLayer;
				previousX = childLoc.hjS2();
			}
			// Where IlmA.b holds, the fixed kl3C.sl3a alignment is used instead of the configured
			// root alignment.
			if (IlmA.b(localRoot, this.iAFO))
			{
				KAFY.kl3C.sl3a.a(thisLoc, this.rAF9, this.BAF3);
			}
			else
			{
				this.rootAlignment.a(thisLoc, this.rAF9, this.BAF3, this.fjiu(), this.iAFO);
			}
			thisLoc.WjSr();
			tA9R.rA91 busStart = null;
			// Orthogonal routing and dendrogram style start every connector at the bus. With edge
			// labels considered and sized labels present, connectors start at a point built from
			// the bus and the smallest EjSb of the children. Otherwise busStart stays null.
			if (this.IsOrthogonalRouting() || this.ojyf())
			{
				busStart = busPosition;
			}
			else if (this.Sjy4() && Cl34.HasSizedLabels(localRoot, this.iAFO))
			{
				double minX = double.MaxValue;
				for (Edge labelEdge = localRoot.GApt; labelEdge != null; labelEdge = labelEdge.gAyd)
				{
					rAp6 currentTarget = labelEdge.Target;
					jl1W currentTargetLoc = this.SjiH(currentTarget);
					minX = Math.Min(minX, currentTargetLoc.EjSb());
				}
				busStart = new tA9R.rA91(new fhpl(busPoint.rhp3, minX));
			}
			for (Edge edge = localRoot.GApt; edge != null; edge = edge.gAyd)
			{
				rAp6 child = edge.Target;
				// Without orthogonal routing, label handling or dendrogram style, each edge's path
				// is reset and a straight segment is set from the root to the child.
				if (this.IsOrthogonalRouting() || this.Sjy4() || this.ojyf())
				{
					jl1W childLoc = this.SjiH(child);
					tA9R.pA9U connector = this.njb4(edge, childLoc);
					if (busStart != null)
					{
						connector.c(busStart);
						connector.f(1);
						if (this.IsOrthogonalRouting())
						{
							connector.e(0);
						}
					}
					connector.d();
				}
				else
				{
					this.iAFO.Pj2h(edge).tjeT();
					jl1W childLoc = this.SjiH(child);
					double rootX = thisLoc.hjS2();
					double rootY = thisLoc.EjSb();
					double childX = childLoc.hjS2();
					double childY = childLoc.EjSb();
					childLoc.BjST(rootX, rootY, childX, childY);
				}
			}
			// The root's shape now takes in the merged children.
			thisLoc.ojSx(this.rAF9);
			this.ApplyPortConstraints(localRoot, (sbyte) c, thisLoc);
			return thisLoc;
		}

		private static bool HasSizedLabels(rAp6 node, LqyC graph)
		{
			IDataProvider labelProvider = graph.ijb7(DlAc.flAd);
			if (labelProvider == null)
			{
				return false;
			}
			for (Edge edge = node.GApt; edge != null; edge = edge.gAyd)
			{
				YlAN[] labels = (YlAN[]) labelProvider.Get(edge);
				if (labels != null)
				{
					for (int i = 0; i < labels.Length; i++)
					{
						nhmK box = labels[i].zj8T;
						if (box.Aj2A > 0.0d && box.Vj2V > 0.0d)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Vertical distance between the alignment lines of two layers. It adds the lower extent of
		/// the start layer, the upper extent of the end layer, one spacing per index step, and both
		/// extents of every layer in between. From 0 (lower 10) to 2 (upper 8) with spacing 40 and
		/// layer 1 extents 5 and 7, it gives 10 + 8 + 80 + 12 = 110.
		/// </summary>
		private double GetDistance(Cl34.WlOk from, Cl34.WlOk to)
		{
			double drop = ((from.a() + to.b()) + ((to.c() - from.c()) * this.GetLayerSpacing()));
			Cl34.JlOb layers = from.d();
			for (int r = from.c() + 1; r < to.c(); r++)
			{
				Cl34.WlOk middle = layers.b(r);
				drop += middle.a() + middle.b();
			}
			return drop;
		}

		private bool IsOrthogonalRouting()
		{
			return this.routingStyle == 1;
		}

		private void ApplyPortConstraints(rAp6 node, sbyte direction, jl1W nodeLoc)
		{
			// Nothing is done when routingStyle is 0 or when the node has no incoming CApn edge.
			if (this.routingStyle == 0 || node.CApn == null)
			{
				return;
			}
			Jlly parentDirection = this.NjiA(node);
			tA9R.VA96 connector = this.WjbQ(node, nodeLoc);
			sbyte parentKind = (sbyte) parentDirection.BjIn();
			// Port settings depend on both the passed direction and the parent's BjIn kind. Pairs
			// not listed leave the connector unchanged, except direction 2, whose default case
			// still applies c(1, true).
			switch (direction)
			{
				case 3:
					switch (parentKind)
					{
						case 1:
							connector.d(0, true);
							break;
						case 2:
							connector.e(0, true);
							break;
						case 4:
							connector.b(0, true);
							connector.d(1, true);
							break;
					}
					break;
				case 1:
					switch (parentKind)
					{
						case 1:
							connector.d(1, true);
							break;
						case 2:
							connector.e(0, true);
							break;
						case 8:
							connector.c(0, true);
							connector.d(1, true);
							break;
					}
					break;
				case 0:
					switch (parentKind)
					{
						case 2:
							connector.e(0, true);
							connector.c(0, true);
							break;
						case 4:
							connector.b(0, true);
							break;
						case 8:
							connector.c(0, true);
							break;
					}
					break;
				case 2:
					switch (parentKind)
					{
						case 1:
							connector.d(0, true);
							connector.c(1, true);
							break;
						case 2:
							connector.e(0, true);
							connector.c(1, true);
							break;
						case 4:
							connector.b(1, true);
							break;
						default:
							connector.c(1, true);
							break;
					}
					break;
				default:
					break;
			}
			nodeLoc.ljSd();
		}

		[CanBeNull]
		public override SAFK ajbZ([NotNull] IlmA layouter, [NotNull] LqyC graph, [NotNull] rAp6 currentRoot)
		{
			// Dendrogram style selects the zlO9 stage, and otherwise tlOY is used. Both receive
			// BAF3 as their spacing.
			SAFK result;
			if (this.dendrogramStyle)
			{
				result = new Cl34.zlO9( this, layouter, graph, currentRoot);
				((Cl34.zlO9) result).a(this.BAF3);
			}
			else
			{
				result = new Cl34.tlOY( this, layouter, graph, currentRoot);
				((Cl34.tlOY) result).a(this.BAF3);
			}
			return result;
		}

		internal static jl1W a(rAp6 node, LqyC graph, IlmA layouter, KAFY.Ql1F matrix)
		{
			IlmA.nlpX loc = layouter.Pj4B(node);
			if (layouter.Ejkv())
			{
				wATn labelHandler = new wATn(node, graph);
				sbyte direction = (sbyte) layouter.hj4O().GetInt(node);
				labelHandler.a(loc, direction, 2.0d, 5.0d, layouter.vj41(), layouter.vj4m(), layouter.Yj49());
			}
			return new jl1W(matrix, loc);
		}

		[NotNull]
		public virtual KAFY.kl3C cjZz
		{
			get
			{
				return this.rootAlignment;
			}
			set
			{
				// A null root alignment is rejected.
				if (value == null)
				{
					throw new ArgumentException("Root alignment must not be null!");
				}
				this.rootAlignment = value;
			}
		}

		public virtual double BjZK
		{
			get
			{
				return this.verticalAlignment;
			}
			set
			{
				// Values outside [0,1] are rejected. The WlOk layers copy this value when JlOb
				// creates them.
				if (value < 0.0d || value > 1.0d)
				{
					throw new ArgumentException("Vertical alignment must be within [0,1]");
				}
				this.verticalAlignment = value;
			}
		}

		[NotNull]
		public virtual object fjyZ
		{
			get
			{
				return this.id;
			}
		}

		public virtual double xjXR()
		{
			return this.layerSpacing;
		}

		public virtual void hjXG(double c)
		{
			// Zero is accepted and negative values are rejected.
			if (c < 0.0d)
			{
				throw new ArgumentException("Negative layer spacing value: " + c);
			}
			this.layerSpacing = c;
		}

		public virtual pluQ Wj7h()
		{
			return (pluQ) this.routingStyle;
		}

		public virtual void vj7R(pluQ c)
		{
			int style = (int) c;
			// Only styles 0 and 1 are kept, and 1 is what IsOrthogonalRouting tests.
			if (style == 0 || style == 1)
			{
				this.routingStyle = style;
				return;
			}
			throw new ArgumentException("Unknown edge routing style: " + ((int) c));
		}

		public virtual double VjZX()
		{
			return this.busAlignment;
		}

		public virtual void VjZJ(double c)
		{
			if (c < 0.0d || c > 1.0d)
			{
				throw new ArgumentException();
			}
			this.busAlignment = c;
		}

		public virtual bool Sjy4()
		{
			return this.considerEdgeLabels;
		}

		public virtual void GjyQ(bool c)
		{
			this.considerEdgeLabels = c;
		}

		private double GetLayerSpacing()
		{
			// Only orthogonal routing changes the spacing. When layerSpacing times busAlignment
			// minus BAF3 lies in [0, 0.5), one unit is added. With 40, 0.5 and BAF3 20, res is 0
			// and the result is 41. With BAF3 10, the result stays 40.
			if (this.routingStyle != 1)
			{
				return this.layerSpacing;
			}
			double res = (this.layerSpacing * this.busAlignment) - this.BAF3;
			return res >= 0.0d ? (res >= 0.5d ? this.layerSpacing : this.layerSpacing + 1) : this.layerSpacing;
		}

		/// <summary>
		/// One horizontal layer of nodes. Its extents are the largest distances, over all nodes
		/// added, from a node's alignment line to the limits of its location.
		/// </summary>
		internal class WlOk
		{
			private int index;
			private Cl34.JlOb layerList;
			private Cqsf nodes;
			/// <summary>
			/// Starts at 0 and only grows, so an extent never goes negative.
			/// </summary>
			private double upperExtent;
			private double lowerExtent;
			private double verticalAlignment;

			internal WlOk(int index, Cl34.JlOb layerList)
			{
				this.nodes = new Cqsf();
				this.layerList = layerList;
				this.index = index;
			}

			internal virtual void a(rAp6 node, jl1W nodeLoc, KAFY.Ql1F matrix)
			{
				this.nodes.Add(node);
				this.UpdateExtents(node, nodeLoc, matrix, 0.0d, 0.0d);
			}

			/// <summary>
			/// For h() 0, c() 30 and alignment 0.5, middle is 15. A location with rjS7() -5 and
			/// PjSi() 35 then gives above 20 and below 20, before any extras are added.
			/// </summary>
			private void UpdateExtents(rAp6 node, jl1W nodeLoc, KAFY.Ql1F matrix, double extraAbove, double extraBelow)
			{
				LqyC graph = this.layerList.a();
				cATH size = new cATH(matrix.PuYr(), graph.yj2l(node));
				double middle = size.h() + size.c() * this.verticalAlignment;
				double above = ((middle - nodeLoc.rjS7()) + extraAbove);
				double below = ((nodeLoc.PjSi() - middle) + extraBelow);
				if (above > this.upperExtent)
				{
					this.upperExtent = above;
				}
				if (below > this.lowerExtent)
				{
					this.lowerExtent = below;
				}
			}

			/// <summary>
			/// Unlike the other a overload, this one does not add the node to the nodes list. It
			/// only widens the extents, using a location built by Cl34.a.
			/// </summary>
			internal virtual void a(rAp6 node, IlmA layouter, KAFY.Ql1F matrix, double extraAbove, double extraBelow)
			{
				LqyC graph = this.layerList.a();
				jl1W rotatedTranslator = Cl34.a(node, graph, layouter, matrix);
				this.UpdateExtents(node, rotatedTranslator, matrix, extraAbove, extraBelow);
			}

			public virtual double a()
			{
				return this.lowerExtent;
			}

			public virtual double b()
			{
				return this.upperExtent;
			}

			internal virtual int c()
			{
				return this.index;
			}

			internal virtual Cl34.JlOb d()
			{
				return this.layerList;
			}

			public virtual double e()
			{
				return this.verticalAlignment;
			}

			public virtual void a(double value)
			{
				this.verticalAlignment = value;
			}

			/// <summary>
			/// Gets the layer with the next index, creating it when it does not exist yet.
			/// </summary>
			internal virtual Cl34.WlOk f()
			{
				Cl34.WlOk next = this.d().c(this.index + 1);
				return next;
			}
		}

		/// <summary>
		/// Ordered list of layers for one layering run. A layer's index always equals its position
		/// in the list.
		/// </summary>
		internal class JlOb
		{
			private IList<object> layers;
			private LqyC graph;
			private double spacing;
			private readonly Cl34 placer;

			internal JlOb(Cl34 placer, LqyC graph)
			{
				this.placer = placer;
				this.layers = new Lqf3();
				this.graph = graph;
			}

			/// <summary>
			/// Layers must be created in order. Asking for an index other than the current count
			/// throws.
			/// </summary>
			internal virtual Cl34.WlOk a(int index)
			{
				if (this.layers.Count != index)
				{
					throw new InvalidOperationException("Cannot try to create layer with index " + index + ". First create layer " + layers.Count);
				}
				Cl34.WlOk layer = new Cl34.WlOk(index, this);
				layer.a(this.placer.verticalAlignment);
				layers.Add(layer);
				return layer;
			}

			/// <summary>
			/// Gives null for an index past the end, rather than creating a layer.
			/// </summary>
			internal virtual Cl34.WlOk b(int index)
			{
				if (layers.Count > index)
				{
					return (Cl34.WlOk) layers[index];
				}
				return null;
			}

			/// <summary>
			/// Gives an existing layer, or creates it when the index equals the count. A larger
			/// index throws in a.
			/// </summary>
			internal Cl34.WlOk c(int index)
			{
				if (this.layers.Count > index)
				{
					return (Cl34.WlOk) layers[index];
				}
				return this.a(index);
			}

			internal virtual LqyC a()
			{
				return this.graph;
			}

			internal virtual double b()
			{
				return this.spacing;
			}

			internal virtual void a(double value)
			{
				this.spacing = value;
			}
		}

		internal class vlOW
		{
			internal NqCc vlOX;
			internal rAp6 clOJ;

			internal vlOW(LqyC graph)
			{
				// Builds a node map with uhOT.chOk and stores clOJ from ahuU.vhui before ahuU.Phuc
				// fills the map. zlO9 then reads its layer count from the map at clOJ.
				this.vlOX = uhOT.chOk();
				this.clOJ = ahuU.vhui(graph);
				ahuU.Phuc(graph, this.vlOX);
			}
		}

		internal class zlO9 : SAFK
		{
			private IlmA layouter;
			private LqyC graph;
			private rAp6 helperRoot;
			private rAp6 root;
			private NqCc layerMap;
			private int layerCount;
			private double spacing;
			readonly Cl34 placer;

			internal zlO9(Cl34 placer, IlmA layouter, LqyC graph, rAp6 root)
			{
				this.placer = placer;
				this.layouter = layouter;
				this.graph = graph;
				this.root = root;
				// The vlOW is computed once and stored on the layouter. When olmB is already set,
				// helperRoot stays null and layerCount stays 0.
				if (layouter.olmB == null)
				{
					Cl34.vlOW ordering = new Cl34.vlOW(graph);
					this.layouter.olmB = ordering;
					this.helperRoot = ordering.clOJ;
					this.layerCount = ordering.vlOX.GetInt(this.helperRoot);
				}
			}

			/// <summary>
			/// Does nothing when the root already has a layer. A map this stage creates is
			/// registered under el3Q and recorded in layerMap, so ojim removes only maps it
			/// created.
			/// </summary>
			public virtual void Tji1(CAMh c, CAMh d, CAMh e)
			{
				IDataProvider distances = this.graph.ijb7(Cl34.el3Q);
				if (distances != null && distances.Get(this.root) != null)
				{
					return;
				}
				if (distances == null)
				{
					this.layerMap = this.graph.IjbT();
					distances = this.layerMap;
					this.graph.ujeh(Cl34.el3Q, this.layerMap);
				}
				this.a(distances);
			}

			internal virtual Cl34.JlOb a(IDataProvider layerProvider)
			{
				Cl34.JlOb layers = new Cl34.JlOb(this.placer, this.graph);
				layers.a(this.spacing);
				Cl34.WlOk[] layerArray = new Cl34.WlOk[this.layerCount];
				for (int r = 0; r < layerCount; r++)
				{
					layerArray[r] = layers.a(r);
				}
				Cqsf orderedNodes = new Cqsf();
				// For an empty graph no search is run, and the node list stays empty.
				if (!this.graph.fAm4())
				{
					rAp6 startNode = this.root;
					Cl34.zlO9.IlOe search = new Cl34.zlO9.IlOe( orderedNodes);
					search.CjNK(true);
					search.Start((Graph) this.graph, startNode);
				}
				orderedNodes.LqOx();
				gqJh listIter = orderedNodes.iqsw();
				while (listIter.vj5N())
				{
					rAp6 currentNode = listIter.qjnJ;
					Cl34.WlOk compactNodeLayer;
					if (currentNode == this.helperRoot)
					{
						compactNodeLayer = layerArray[0];
					}
					else if (currentNode.XApW() == 0)
					{
						compactNodeLayer = layerArray[layerCount - 1];
					}
					else
					{
						// Every child must already have a layer in the provider, so each child
						// must come before its parent in the order. Children in layers 3 and 5 put
						// the node in layer 2, and a child in layer 0 clamps the node to layer 0.
						int minLayer = int.MaxValue;
						for (gqJh childIter = currentNode.LApb(); childIter.vj5N();)
						{
							rAp6 child = childIter.qjnJ;
							Cl34.WlOk layer = (Cl34.WlOk) layerProvider.Get(child);
							if (layer.c() < minLayer)
							{
								minLayer = layer.c();
							}
							childIter.fj57();
						}
						compactNodeLayer = ((minLayer - 1) >= 0) ? layerArray[minLayer - 1] : layerArray[0];
					}
					jl1W loc = Cl34.a(currentNode, this.graph, this.layouter, this.placer.zAF1);
					compactNodeLayer.a(currentNode, loc, this.placer.zAF1);
					((IDataAcceptor) layerProvider).Set(currentNode, compactNodeLayer);
					listIter.fj57();
				}
				return layers;
			}

			/// <summary>
			/// Removes the layer map only when this stage created it.
			/// </summary>
			public virtual void ojim()
			{
				if (this.layerMap != null)
				{
					this.graph.Djb6(this.layerMap);
					this.graph.Ijbk(Cl34.el3Q);
					this.layerMap = null;
				}
			}

			public virtual double a()
			{
				return spacing;
			}

			public virtual void a(double value)
			{
				this.spacing = value;
			}

			private sealed class IlOe : VAWB
			{
				private readonly Cqsf nodes;

				public IlOe(Cqsf c)
				{
					this.nodes = c;
				}

				/// <summary>
				/// Appends each node the search reports, in the order it is reported.
				/// </summary>
				protected override void JjNW(rAp6 c, int d, int e)
				{
					this.nodes.bqOR(c);
				}
			}
		}

		internal class tlOY : SAFK
		{
			private IlmA layouter;
			readonly LqyC graph;
			readonly rAp6 root;
			private double spacing;

			private NqCc layerMap;
			readonly Cl34 placer;

			internal tlOY(Cl34 placer, IlmA layouter, LqyC graph, rAp6 root)
			{
				this.placer = placer;
				this.layouter = layouter;
				this.graph = graph;
				this.root = root;
			}

			/// <summary>
			/// Same rule as in zlO9: layering is skipped when the root already has a layer, and a
			/// map is created only when none exists.
			/// </summary>
			public virtual void Tji1(CAMh c, CAMh d, CAMh e)
			{
				IDataProvider distances = this.graph.ijb7(Cl34.el3Q);
				if (distances != null && distances.Get(this.root) != null)
				{
					return;
				}
				if (distances == null)
				{
					this.layerMap = this.graph.IjbT();
					distances = this.layerMap;
					this.graph.ujeh(Cl34.el3Q, distances);
				}
				this.a(distances, c);
			}

			internal virtual Cl34.JlOb a(IDataProvider layerProvider, CAMh placerMap)
			{
				Cl34.JlOb layers = new Cl34.JlOb(this.placer, this.graph);
				layers.a(this.spacing);
				Cqsf queue = new Cqsf();
				queue.Add(this.root);
				while (queue.Count > 0)
				{
					rAp6 node = queue.GqsS();
					Cl34.WlOk nodeLayer = (node == root || node.CApn == null) ? layers.a(0) : ((Cl34.WlOk) layerProvider.Get(node.CApn.Source)).f();
					jl1W translator = Cl34.a(node, this.graph, this.layouter, this.placer.zAF1);
					nodeLayer.a(node, translator, placer.zAF1);
					((IDataAcceptor) layerProvider).Set(node, nodeLayer);
					cAUo nodePlacer = this.GetPlacer((IDataProvider) placerMap, node);
					// Children join the queue only when the node's placer is a Cl34 with an equal
					// id. Other subtrees keep their root in a layer but are not layered further
					// here.
					if (nodePlacer is Cl34 && this.placer.fjyZ.Equals(((Cl34) nodePlacer).fjyZ))
					{
						for (Edge edge = node.GApt; edge != null; edge = edge.gAyd)
						{
							rAp6 target = edge.Target;
							queue.Add(target);
						}
					}
				}
				return layers;
			}

			private cAUo GetPlacer(IDataProvider placerMap, rAp6 node)
			{
				object placer = placerMap.Get(node);
				if (!(placer is cAUo))
				{
					return this.layouter.zj4d;
				}
				return (cAUo) placer;
			}

			/// <summary>
			/// Removes the layer map and its el3Q registration only when this stage created them.
			/// </summary>
			public virtual void ojim()
			{
				if (this.layerMap != null)
				{
					this.graph.Djb6(this.layerMap);
					this.graph.Ijbk(Cl34.el3Q);
					this.layerMap = null;
				}
			}

			public virtual double a()
			{
				return this.spacing;
			}

			public virtual void a(double value)
			{
				this.spacing = value;
			}
		}
	}
}
