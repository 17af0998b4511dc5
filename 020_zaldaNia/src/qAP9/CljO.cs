using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Annotations;
using zaldaNia.Layout;

namespace qAP9 {
	/// <summary>
	/// A layouter for trees that places nodes in layers and draws edges in a bus-like style.
	/// <para>
	/// Two node alignments are supported, centered and justified. In centered alignment, nodes on the same layer
	/// share a common center line and the parent node is aligned relative to its child nodes.
	/// In justified alignment, nodes on the same layer share a common top and bottom line and
	/// the entire drawing thus tries to fill out a rectangular area as much as possible.
	/// </para>
	/// <para>
	/// A bus edge routing style is supported for high-degree nodes. In particular, all edges connecting a common
	/// source node are drawn with an orthogonal bend at equal distance orthogonal to the layer direction.
	/// The bends are aligned with each other, thus forming a bus-like structure for that set of edges.
	/// </para>
	/// </summary>
	public class CljO : bAT6 {
		/// <summary>
		/// A data provider key used to determine the root node of the tree.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> Alj9 = IlmA.slmG;
		private IComparer<object> nodeComparator;
		private int layoutOrientation;
		private int edgeLayoutStyle;
		private double minimumBusSegmentDistance;
		private bool justified;
		private bool straightLineRouting;
		private KAFY.Ql1F portConstraint;
		private sbyte policy = 5;
		private bool busToRoot = true;
		private bool compaction = true;
		private double minimumNodeDistance = 20;
		private double minimumLayerDistance = 20;
		private double busAlignment = 0.5;
		private double verticalAlignment = 0.5;
		private double minimumFirstSegmentLength = 20;
		private double minimumLastSegmentLength = 20;
	
		/// <summary>
		/// Creates an instance with default settings.
		/// </summary>
		public CljO() {
			nodeComparator = new mA08();
			portConstraint = KAFY.Ql1F.Default;
			sjiy(!busToRoot);
			mqZr dpLayouter = this.djig;
			if(dpLayouter is xlQW mirrored) {
				mirrored.eYFA(false);
				mirrored.HYUQ(true);
			}
			zAM9 gochgrouter = new zAM9();
			gochgrouter.sjMO(false);
			DjiW = gochgrouter;
		}
	
		private bool CanLayout(LqyC graph) {
			return IlmA.a(graph, BjZ7(), false) || RequiresEdgeReversal(graph);
		}

		/// <summary>
		/// Gets the minimum segment length setting for bus-descendant edges.
		/// </summary>
		public virtual double YjZv() {
			return minimumBusSegmentDistance;
		}

		/// <summary>
		/// Sets the minimum segment length setting for bus-descendant edges.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown if given value is negative. </exception>
		public virtual void LjZB(double value) {
			if(value < 0) {
				throw new ArgumentException("Minimum bus segment distance must not be negative.");
			}
			this.minimumBusSegmentDistance = value;
		}

		/// <summary>
		/// Gets the compaction setting that specifies whether the layout shall compact
		/// the layers where possible, i.e. of no edges would overlap afterwards.
		/// </summary>
		public virtual bool ojZe() {
			return compaction;
		}

		/// <summary>
		/// Sets the compaction setting that specifies whether the layout shall compact
		/// the layers where possible, i.e. of no edges would overlap afterwards.
		/// </summary>
		public virtual void wjZ2(bool value) {
			compaction = value;
		}

		/// <summary>
		/// Gets the actually configured <see cref="Dl31" />.
		/// </summary>
		public virtual Dl31 GjZi() {
			return (Dl31) policy;
		}

		/// <summary>
		/// Sets the actually configured <see cref="Dl31" />.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown if the given argument is not a recognized policy setting. </exception>
		public virtual void QjZM(Dl31 value) {
			sbyte pol = (sbyte) value;
			if((pol >= 0) && (pol <= 5)) {
				policy = pol;
				return;
			}
			throw new ArgumentException("Invalid policy: " + pol);
		}

		private sbyte GetBusEdgeStyle() {
			return (sbyte)(((int)YjZ5() == 0) ? 3 : 1);
		}

		/// <summary>
		/// Gets the actually configured layout style to use for node-to-root connections.
		/// <para>
		/// The default setting is true.
		/// </para>
		/// </summary>
		public virtual bool BjZ7() {
			return busToRoot;
		}

		/// <summary>
		/// Sets the actually configured layout style to use for node-to-root connections
		/// </summary>
		public virtual void jjZk(bool value) {
			busToRoot = value;
			sjiy(!value);
		}

		public override void Yji9([NotNull] LqyC graph) {
			if(CanLayout(graph)) {
				if(RequiresExtendedLayout(graph)) {
					LayoutWithDescriptors(graph);
				} else {
					LayoutSimple(graph);
					new slR2().ApplyLayout(graph);
				}
			} else {
				throw new InvalidInputException("Graph is not a tree");
			}
		}

		private IComparer<object> GetNodeComparator(LqyC graph) {
			IDataProvider dpKey = graph.ijb7(ElHJ.QlHL);
			IComparer<object> rootScoreComparator = MjLr;
			if(dpKey != null) {
				gqJh nodes = graph.Vjbm();
				while(nodes.vj5N()) {
					if(dpKey.Get(nodes.qjnJ) != null) {
						rootScoreComparator = new lA0P(graph, dpKey, rootScoreComparator);
						break;
					}

					nodes.fj57();
				}
			}

			return rootScoreComparator;
		}

		private bool RequiresExtendedLayout(LqyC graph) {
			if(portConstraint != KAFY.Ql1F.Default) {
				return true;
			}
			return RequiresEdgeReversal(graph)
				|| justified
				|| straightLineRouting
				|| HasConflictingPorts(graph)
				|| verticalAlignment != 0.5
				|| (edgeLayoutStyle == 1 && (busAlignment != 0.5 || YjZv() > 0))
				|| policy == 3
				|| policy == 1
				|| policy == 2
				|| policy == 0
				|| (policy == 5 && !compaction)
				|| policy == 4
				|| minimumFirstSegmentLength > 0
				|| minimumLastSegmentLength > 0
				|| Wlql.nlqh(graph);
		}

		private bool RequiresEdgeReversal(LqyC graph) {
			if(compaction || policy == 4) {
				return false;
			}
			if(IlmA.a(graph, BjZ7(), false)) {
				return false;
			}
			return IlmA.a(graph, BjZ7(), true);
		}

		private bool HasConflictingPorts(LqyC graph) {
			if(BjZ7()) {
				return klQi.LlQM(graph) && !klQi.XlQN(graph);
			}
			return false;
		}

		private void LayoutSimple(LqyC graph) {
			EATG l = new EATG();
			l.a(GetNodeComparator(graph));
			l.b((int)YjZ5());
			l.b(sjXj());
			l.a(ojcJ());
			l.a((int)gjZd());
			l.Yji9(graph);
		}

		private void LayoutWithDescriptors(LqyC graph) {
			NqCc nodeLayoutDescriptors = graph.IjbT();
			graph.ujeh(IlmA.BlmV, nodeLayoutDescriptors);
			NqCc nodeComparators = graph.IjbT();
			graph.ujeh(IlmA.alml, nodeComparators);
			NqCc edgeRoutingPolicies = graph.IjbT();
			graph.ujeh(IlmA.Almq, edgeRoutingPolicies);
			Cl34 busNld = new Cl34(portConstraint, (object)portConstraint);
			double minLayerDistance;
			if(edgeLayoutStyle == 1) {
				minLayerDistance = Math.Max(minimumLayerDistance, minimumFirstSegmentLength + minimumLastSegmentLength);
			} else {
				minLayerDistance = minimumLayerDistance;
			}
			busNld.hjXG(minLayerDistance);
			busNld.Gjij(minimumNodeDistance);
			busNld.vj7R((pluQ)edgeLayoutStyle);
			busNld.VjZJ(busAlignment);
			busNld.BjZK = verticalAlignment;
			busNld.GjyQ(straightLineRouting || justified);
			WlYV bcNld = new WlYV();
			bcNld.MjZQ((mluv)0);
			bcNld.ujyA((clui)3);
			bcNld.Ojww(minimumLayerDistance);
			bcNld.ijwS(minimumNodeDistance);
			bcNld.vj7R((Elug)GetBusEdgeStyle());
			bcNld.BjZK = verticalAlignment;
			bcNld.zjZI(YjZv());
			bcNld.OjNS(ljNy());
			bcNld.IjNQ(ajN4());
			WlYV centerBusNld = new WlYV((mluv)0, (clui)2, (Elug)1, 20, 80);
			centerBusNld.MjZQ((mluv)1);
			centerBusNld.ujyA((clui)7);
			centerBusNld.vj7R((Elug)2);
			centerBusNld.Ojww(minimumLayerDistance);
			centerBusNld.ijwS(minimumLayerDistance);
			centerBusNld.BjZK = verticalAlignment;
			centerBusNld.OjNS(ljNy());
			centerBusNld.IjNQ(ajN4());
			WlYV centerAlignedBusNld = new WlYV((mluv)0, (clui)2, (Elug)1, 20, 80);
			centerAlignedBusNld.MjZQ((mluv)3);
			centerAlignedBusNld.ujyA((clui)7);
			centerAlignedBusNld.vj7R((Elug)2);
			centerAlignedBusNld.Ojww(minimumLayerDistance);
			centerAlignedBusNld.ijwS(minimumLayerDistance);
			centerAlignedBusNld.BjZK = verticalAlignment;
			centerAlignedBusNld.OjNS(ljNy());
			centerAlignedBusNld.IjNQ(ajN4());
			ClOC FbusNld = new ClOC();
			FbusNld.djSR(false);
			FbusNld.ijwS(minimumLayerDistance * 0.5);
			FbusNld.Ojww(minimumLayerDistance);
			FbusNld.kjSV(ljNy());
			FbusNld.AjSq(ajN4());
			Cl34 thinBusNld = new Cl34(portConstraint, (object)portConstraint);
			thinBusNld.hjXG(minLayerDistance);
			thinBusNld.Gjij(minimumNodeDistance);
			thinBusNld.vj7R((pluQ)edgeLayoutStyle);
			thinBusNld.VjZJ(busAlignment);
			thinBusNld.BjZK = verticalAlignment;
			thinBusNld.GjyQ(straightLineRouting || justified);
			thinBusNld.Tjyw(true);
			UAFS dchEdgeRouter = null;
			int edgeRouting = (int)gjZd();
			switch(edgeRouting) {
				case 1:
					dchEdgeRouter = new PortAssignment(0, 0);
					break;
				case 2:
					dchEdgeRouter = new PortAssignment(0, 1);
					break;
				case 3:
					dchEdgeRouter = new GlYB((UluX)1, 0.5);
					break;
			}
			cAUo defaultNld;
			if(ojZe()) {
				defaultNld = busNld;
			} else {
				defaultNld = bcNld;
			}

			bool isTreeEdge = RequiresEdgeReversal(graph);
			Phhn searchEdges;
			if(isTreeEdge) {
				searchEdges = IlmA.a(graph, true);
				fqJR seIter = searchEdges.thhs();
				while(seIter.vj5N()) {
					graph.ReverseEdge(seIter.SjnK);
					seIter.fj57();
				}
			} else {
				rAp6 root = hA0t.a(graph, (object)Alj9);
				if(root == null) {
					root = ahuU.vhui(graph);
				}
				searchEdges = ahuU.ghuN(graph, root);
			}

			Bqwq nodeToLabelMap = new Bqwq();
			sbyte policy = (sbyte)GjZi();
			gqJh nIter = graph.Vjbm();
			while(nIter.vj5N()) {
				rAp6 n = nIter.qjnJ;
				if(policy == 5) {
					nodeLayoutDescriptors.Set(n, defaultNld);
					nodeComparators.Set(n, nodeComparator);
				} else  if((policy == 1) || (policy == 2) || (policy == 3) || (policy == 0)) {
					if(CountLeafChildren(n) > 1) {
						if(policy == 1) {
							nodeLayoutDescriptors.Set(n, centerBusNld);
						} else if(policy == 2) {
							nodeLayoutDescriptors.Set(n, centerAlignedBusNld);
						} else if(policy == 3) {
							if(CountLeafChildren(n) > 2) {
								nodeLayoutDescriptors.Set(n, FbusNld);
							} else {
								nodeLayoutDescriptors.Set(n, centerAlignedBusNld);
							}
						} else if(policy == 0) {
							if((CountLeafChildren(n) > 2) && IsWideComparedToSiblings(n, nodeToLabelMap)) {
								nodeLayoutDescriptors.Set(n, FbusNld);
							} else {
								nodeLayoutDescriptors.Set(n, centerAlignedBusNld);
							}
						}

						nodeComparators.Set(n, null);
					} else {
						nodeLayoutDescriptors.Set(n, defaultNld);
						nodeComparators.Set(n, nodeComparator);
					}
				} else  if(policy == 4) {
					nodeLayoutDescriptors.Set(n, thinBusNld);
					nodeComparators.Set(n, nodeComparator);
				} else {
					nodeLayoutDescriptors.Set(n, defaultNld);
					nodeComparators.Set(n, nodeComparator);
				}

				edgeRoutingPolicies.Set(n, dchEdgeRouter);
				nIter.fj57();
			}

			if((2 == edgeRouting) || (1 == edgeRouting)) {
				UAFS inEdgeRouter = new PortAssignment(2, 0);
				UAFS outEdgeRouter = new PortAssignment(1, 0);
				UAFS bendInEdgeRouter = new PortAssignment(3, 0);
				UAFS bendInOutEdgeRouter = new PortAssignment(0, 2);
				UAFS bendOutEdgeRouter = new PortAssignment(0, 3);

				bool biWayInEdgeRouting = 2 == edgeRouting;

				gqJh bIter = graph.Vjbm();
				while(bIter.vj5N()) {
					rAp6 n = bIter.qjnJ;
					if(n.YAp5() > 0) {
						zaldaNia.Algorithms.Edge e = n.CApn;
						rAp6 t = e.Source;
						bool is_out = HasLabels(e, graph);
						object nodelDescriptor = nodeLayoutDescriptors.Get(t);
						if(nodelDescriptor == centerAlignedBusNld) {
							if(!is_out) {
								edgeRoutingPolicies.Set(n, inEdgeRouter);
							}

							if(biWayInEdgeRouting) {
								edgeRoutingPolicies.Set(t, bendInOutEdgeRouter);
							}
						} else  if(nodelDescriptor == centerBusNld) {
							if(!is_out) {
								edgeRoutingPolicies.Set(n, outEdgeRouter);
							}
						} else  if(nodelDescriptor == FbusNld) {
							if(!is_out) {
								edgeRoutingPolicies.Set(n, bendInEdgeRouter);
							}

							if(biWayInEdgeRouting) {
								edgeRoutingPolicies.Set(t, bendOutEdgeRouter);
							}
						}
					}

					bIter.fj57();
				}
			}

			bool inverted_edges;
			fqJR seIter_0 = searchEdges.thhs();
			while(seIter_0.vj5N()) {
				graph.ReverseEdge(seIter_0.SjnK);
				seIter_0.fj57();
			}

			inverted_edges = false;
			if(isTreeEdge && (graph.ijb7(IlmA.flmR) == null)) {
				Vl1l allInOutNeld = new Vl1l();
				sbyte complianceWithDescriptorOrientation = (sbyte)(GetBusEdgeStyle() == 1 ? 1 : 0);
				allInOutNeld.gjS1((cluz)complianceWithDescriptorOrientation);
				allInOutNeld.BjZK = verticalAlignment;
				allInOutNeld.bjcK(minimumNodeDistance);
				allInOutNeld.rjSu(minimumLayerDistance / 2);
				graph.ujeh(IlmA.flmR, new ConstantDataProvider(allInOutNeld));
				inverted_edges = true;
			}

			IlmA layoutStage = new IlmA();
			layoutStage.Gj4s(isTreeEdge);
			layoutStage.wjkB(straightLineRouting);
			layoutStage.HjMY(justified);
			layoutStage.jjZk(BjZ7());
			layoutStage.djig = djig;
			layoutStage.hjir(false);
			layoutStage.Yji9(graph);
			if(inverted_edges) {
				graph.Ijbk(IlmA.flmR);
			}

			graph.Djb6(nodeLayoutDescriptors);
			graph.Djb6(nodeComparators);
			graph.Djb6(edgeRoutingPolicies);
			graph.Ijbk(IlmA.BlmV);
			graph.Ijbk(IlmA.alml);
			graph.Ijbk(IlmA.Almq);
		}

		private bool HasLabels(zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Graph graph) {
			IDataProvider links = graph.ijb7(DlAc.flAd);
			if(!Ejkv() || links == null) {
				return false;
			}

			YlAN[] linkArr = (YlAN[])links.Get(edge);
			return ((linkArr != null) && (linkArr.Length > 0));
		}

		private bool IsWideComparedToSiblings(rAp6 node, IDictionary<object, object> maxChildCounts) {
			if(node.YAp5() > 1) {
				return false;
			}
			if(node.YAp5() == 0) {
				return true;
			}
			rAp6 n = node.CApn.Source;
			int s = 0;
			if(maxChildCounts.ContainsKey(n)) {
				s = gqw7.b((IConvertible)maxChildCounts[n]);
			} else {
				gqJh i = n.LApb();
				while(i.vj5N()) {
					rAp6 t = i.qjnJ;
					if(CountLeafChildren(t) > s) {
						s = t.XApW();
					}

					i.fj57();
				}

				maxChildCounts[n] = s;
			}
			if(node.XApW() > s / 2) {
				return true;
			}
			return false;
		}

		private int CountLeafChildren(rAp6 node) {
			int layerCount = 0;
			gqJh eIter = node.LApb();
			while(eIter.vj5N()) {
				layerCount++;
				rAp6 t = eIter.qjnJ;
				if(t.XApW() > 0) {
					return -1;
				}

				if(t.YAp5() > 1) {
					return -1;
				}

				eIter.fj57();
			}

			return layerCount;
		}

		/// <summary>
		/// Gets or sets the comparator that defines the preferred order of children attached to a parent node.
		/// </summary>
		[CanBeNull]
		public virtual IComparer<object> MjLr {
			get {
				return nodeComparator;
			}
			set {
				nodeComparator = value;
			}
		}

		/// <summary>
		/// Gets the actually configured layout orientation to use.
		/// </summary>
		public virtual ul3G gjZd() {
			return (ul3G)layoutOrientation;
		}

		/// <summary>
		/// Sets the actually configured layout orientation to use.
		/// </summary>
		public virtual void hjZx(ul3G value) {
			this.layoutOrientation = (int)value;
		}

		/// <summary>
		/// Gets the actually configured layout style to use for tree edges.
		/// </summary>
		public virtual Ol33 YjZ5() {
			return (Ol33)edgeLayoutStyle;
		}

		/// <summary>
		/// Sets the actually configured layout style to use for tree edges.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown if the given argument is not a recognized style setting. </exception>
		public virtual void LjZo(Ol33 value) {
			if((int)value != 0 && value != Ol33.Orthogonal) {
				throw new ArgumentException("Invalid layout style: " + (int)value);
			}
			edgeLayoutStyle = (int)value;
		}

		/// <summary>
		/// Gets the minimum distance between nodes on the same layer.
		/// </summary>
		public virtual double ojcJ() {
			return minimumNodeDistance;
		}

		/// <summary>
		/// Sets the minimum distance between nodes on the same layer.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown if the given value is negative. </exception>
		public virtual void bjcK(double value) {
			if(value < 0) {
				throw new ArgumentException("Negative minimum distance between nodes: " + value);
			}
			this.minimumNodeDistance = value;
		}

		/// <summary>
		/// Gets the minimum distance between layers.
		/// </summary>
		public virtual double sjXj() {
			return minimumLayerDistance;
		}

		/// <summary>
		/// Sets the minimum distance between layers.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown if the given value is negative. </exception>
		public virtual void IjXY(double value) {
			if(value < 0) {
				throw new ArgumentException("Negative minimum layer distance: " + value);
			}
			this.minimumLayerDistance = value;
		}

		/// <summary>
		/// Gets whether nodes on the same layer should be justified, thus forming a rectangular area.
		/// <para>
		/// The default setting is false.
		/// </para>
		/// </summary>
		public virtual bool CjMj() {
			return justified;
		}

		/// <summary>
		/// Sets whether nodes on the same layer should be justified, thus forming a rectangular area.
		/// </summary>
		public virtual void HjMY(bool value) {
			justified = value;
			UpdateStraightLineRouting();
		}

		/// <summary>
		/// Gets whether a global straight-line edge routing style should be used.
		/// </summary>
		public virtual bool Ejkv() {
			return straightLineRouting;
		}

		/// <summary>
		/// Sets whether a global straight-line edge routing style should be used.
		/// </summary>
		public virtual void wjkB(bool value) {
			straightLineRouting = value;
			UpdateStraightLineRouting();
		}

		private void UpdateStraightLineRouting() {
			if(straightLineRouting || justified) {
				FlA5 tailDPRouter = new FlA5();
				mji6 = tailDPRouter;
				tailDPRouter.Xj8L(straightLineRouting);
				tailDPRouter.Wj87(straightLineRouting);
				tailDPRouter.Ij8C(justified);
				Jjif(true);
			} else {
				Jjif(false);
			}
		}

		/// <summary>
		/// Gets the vertical alignment value of edges connecting a node to its parent.
		/// <para>
		/// The default value is 0.5
		/// </para>
		/// </summary>
		public virtual double VjZX() {
			return busAlignment;
		}

		/// <summary>
		/// Sets the vertical alignment value of edges connecting a node to its parent.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown if the given value does not lie within [0,1]. </exception>
		public virtual void VjZJ(double value) {
			if((value < 0) || (value > 1)) {
				throw new ArgumentException("Vertical bus alignment value should lie within [0,1]: " + value);
			}
			busAlignment = value;
		}

		/// <summary>
		/// Gets the minimum length for the first segment along the layer direction from the center of a node to its outgoing
		/// edges.
		/// </summary>
		public virtual double ljNy() {
			return minimumFirstSegmentLength;
		}

		/// <summary>
		/// Sets the minimum length for the first segment along the layer direction from the center of a node to its outgoing
		/// edges.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown if the given value is negative. </exception>
		public virtual void OjNS(double value) {
			if(value < 0) {
				throw new ArgumentException("Minimum first segment length must not be negative");
			}
			minimumFirstSegmentLength = value;
		}

		/// <summary>
		/// Gets the minimum length for the last segment along the layer direction from the center of a node to its outgoing
		/// edges.
		/// </summary>
		public virtual double ajN4() {
			return minimumLastSegmentLength;
		}

		/// <summary>
		/// Sets the minimum length for the last segment along the layer direction from the center of a node to its outgoing
		/// edges.
		/// </summary>
		/// <exception cref="ArgumentException"> Thrown if the given value is negative. </exception>
		public virtual void IjNQ(double value) {
			if(value < 0) {
				throw new ArgumentException("Minimum last segment length must not be negative");
			}
			minimumLastSegmentLength = value;
		}
		/// <summary>
		/// Gets the vertical alignment value of nodes on the same layer.
		/// <para>
		/// The default value is 0.5.
		/// </para>
		/// </summary>
		/// <returns>
		/// A double value representing the configured vertical alignment.
		/// </returns>
		public virtual double BjZK {
			get {
				return verticalAlignment;
			}
			set {
				if((value < 0) || (value > 1)) {
					throw new ArgumentException("Vertical alignment value should lie within [0,1]: " + value);
				}
				verticalAlignment = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="KAFY.Ql1F" /> the layouter places children with respect to.
		/// <para>
		/// The default setting is <see cref="KAFY.Ql1F.Default" />.
		/// </para>
		/// </summary>
		[NotNull]
		public virtual KAFY.Ql1F yjil {
			get {
				return portConstraint;
			}
			set {
				portConstraint = value;
			}
		}

		public override void RjiQ(bool value) {
			base.RjiQ(value);
		}

		public override void VjMA(bool value) {
			base.VjMA(value);
		}

		public override void QjiD(bool value) {
			base.QjiD(value);
		}

		private sealed class ConstantDataProvider : DataProviderBase {
			private readonly Vl1l value;
			public ConstantDataProvider(Vl1l value) {
				this.value = value;
			}

			public override object Get(object key) {
				return value;
			}
		}

		private class PortAssignment : UAFS {
			private readonly sbyte targetMode;
			private readonly sbyte sourceMode;
			internal PortAssignment(sbyte targetMode, sbyte sourceMode) {
				this.targetMode = targetMode;
				this.sourceMode = sourceMode;
			}

			public virtual void njip(LqyC graph, rAp6 node) {
				cAUo nl;
				nl = (cAUo)graph.ijb7(IlmA.BlmV).Get(node);
				KAFY.Ql1F portConstraint = KAFY.Ql1F.Default;
				if (nl is KAFY)
				{
					portConstraint = ((KAFY)nl).yjil;
				}

				cATH nc = new cATH(portConstraint.PuYr(), graph.yj2l(node));
				if(node.YAp5() > 0) {
					AssignTargetPort(node, graph, nc);
				}

				if(node.XApW() > 0) {
					AssignSourcePorts(node, graph, nc);
				}
			}

			protected virtual void AssignTargetPort(rAp6 node, LqyC graph, cATH shape) {
				zaldaNia.Algorithms.Edge inEdge = node.CApn;
				sbyte type = targetMode;
				if(type == 3) {
					bool first = true;
					fqJR e = inEdge.Source.BApE(null);
					while(e.vj5N()) {
						if(e.SjnK.Target == node) {
							break;
						}

						first = !first;
						e.fj57();
					}

					type = (sbyte)(first ? 1 : 2);
				}
				if(type == 1) {
					graph.PjaM(inEdge, new fhpl(shape.d() * 0.5, 0));
				} else if(type == 2) {
					graph.PjaM(inEdge, new fhpl(-shape.d() * 0.5, 0));
				} else {
					graph.PjaM(inEdge, new fhpl(0, -shape.c() * 0.5));
				}
			}
			protected virtual void AssignSourcePorts(rAp6 node, LqyC graph, cATH shape) {
				if(sourceMode == 0) {
					fhpl point;
					double dS = shape.c();
					point = new fhpl(0, dS * 0.5);
					fqJR outIter;
					outIter = node.BApE(null);
					while(outIter.vj5N()) {
						graph.sjai(outIter.SjnK, point);
						outIter.fj57();
					}
				} else if(sourceMode == 3) {
					int outDeg = node.XApW();
					double width = shape.d();
					double left = -width * 0.5;
					double right = width * 0.5;
					double step = width / (outDeg + 1);
					double y = shape.c() * 0.5;
					int orthDist = 0;
					fqJR outIter;
					outIter = node.BApE(null);
					while(outIter.vj5N()) {
						if(orthDist % 2 == 0) {
							int i = orthDist / 2 + 1;
							graph.sjai(outIter.SjnK, new fhpl(left + i * step, y));
						} else {
							int i = (orthDist + 1) / 2;
							graph.sjai(outIter.SjnK, new fhpl(right - i * step, y));
						}
						++orthDist;
						outIter.fj57();
					}
				} else {
					int cnt = node.XApW();
					double dY = shape.d();
					double dI = -dY * 0.5;
					double scaleQ = dY / (cnt + 1);
					if(sourceMode == 2) {
						dI *= -1;
						scaleQ *= -1;
					}
					double sint = shape.c() * 0.5;
					int index = 1;
					fqJR outIter;
					outIter = node.BApE(null);
					while(outIter.vj5N()) {
						graph.sjai(outIter.SjnK, new fhpl(dI + index * scaleQ, sint));
						index++;
						outIter.fj57();
					}
				}
			}
		}
	}
}
