namespace qAP9 {
	using zaldaNia.Algorithms;
	using System;
	using System.Linq;
	
	/// <summary>
	/// A layout graph which holds a copy of another graph and its layout.
	/// Data providers of the original graph are made available for the copied elements,
	/// and the layout of the copy can be written back to the original graph.
	/// </summary>
	public class rqyb : LqyC {
		#region private

		/// <summary>
		/// Stores the layout of each copied node.
		/// </summary>
		private NqCc nodeLayoutDpKey;
		/// <summary>
		/// Stores the layout of each copied edge.
		/// </summary>
		private XqXT edgeLayoutDpKey;

		/// <summary>
		/// Stores the label layouts of each copied node.
		/// </summary>
		internal NqCc nodeToNodeLayoutDpKey;
		/// <summary>
		/// Stores the label layouts of each copied edge.
		/// </summary>
		internal XqXT edgeToEdgeLayoutDpKey;

		/// <summary>
		/// Maps the label layouts of copied nodes to their owner nodes.
		/// </summary>
		internal Vqa3 nodeLayoutToNodeMap = new Vqa3();
		/// <summary>
		/// Maps the label layouts of copied edges to their owner edges.
		/// </summary>
		internal Vqa3 edgeLayoutToEdgeMap = new Vqa3();

		/// <summary>
		/// Maps the label layouts of copied nodes to the label layouts of the original nodes.
		/// </summary>
		internal Vqa3 originalNodeLayoutMapping;
		/// <summary>
		/// Maps the label layouts of copied edges to the label layouts of the original edges.
		/// </summary>
		internal Vqa3 originalEdgeLayoutMapping;


		/// <summary>
		/// Dp key to store the original node of a copied node.
		/// </summary>
		private NqCc origNodeDpKey;
		/// <summary>
		/// Dp key to store the original edge of a copied edge.
		/// </summary>
		private XqXT origEdgeDpKey;

		/// <summary>
		/// Maps the original nodes and edges to their copies.
		/// </summary>
		private Vqa3 originalToNewMapping;

		/// <summary>
		/// The original graph.
		/// </summary>
		private ti originalGraph;

		/// <summary>
		/// The original layout.
		/// </summary>
		internal hAuk originalLayout;

		/// <summary>
		/// The runtime type of the node maps created by a graph.
		/// </summary>
		private static readonly object nodeMapType;

		/// <summary>
		/// The runtime type of the edge maps created by a graph.
		/// </summary>
		private static readonly object edgeMapType;

		/// <summary>
		/// Used internally to get the original graph.
		/// </summary>
		/// <value>The original graph.</value>
		[NotNull]
		internal virtual ti OriginalGraph {
			get {
				return originalGraph;
			}
		}

		/// <summary>
		/// Used internally to get the original layout.
		/// </summary>
		/// <value>The original layout.</value>
		[NotNull]
		internal virtual hAuk OriginalLayout {
			get {
				return originalLayout;
			}
		}

		/// <summary>
		/// Determines the runtime types of the node and edge maps created by a graph.
		/// </summary>
		static rqyb() {
			zaldaNia.Algorithms.Graph graph = new zaldaNia.Algorithms.Graph();
			NqCc dn = graph.IjbT();
			nodeMapType = dn.GetType();
			graph.Djb6(dn);
			XqXT de = graph.Cjb0();
			edgeMapType = de.GetType();
			graph.Fjbv(de);
		}

		/// <summary>
		/// Initializes a new instance of the rqyb class.
		/// </summary>
		/// <param name="graph">original graph.</param>
		public rqyb([NotNull] LqyC graph) : this((ti)graph, (hAuk)graph) {
		}

		/// <summary>
		/// Initializes a new instance of the rqyb class.
		/// </summary>
		/// <param name="graph">original graph.</param>
		/// <param name="layout">original layout.</param>
		internal rqyb([NotNull] ti graph, [NotNull] hAuk layout) 
			: this(graph, layout, true){
		}

		internal rqyb([NotNull] ti graph, [NotNull] hAuk layout, bool mapObjects) {
			originalGraph = graph;
			originalLayout = layout;

			nodeLayoutDpKey = IjbT();
			nodeToNodeLayoutDpKey = IjbT();
			edgeLayoutDpKey = Cjb0();
			edgeToEdgeLayoutDpKey = Cjb0();
			origNodeDpKey = IjbT();
			origEdgeDpKey = Cjb0();

			originalNodeLayoutMapping = new Vqa3();
			originalEdgeLayoutMapping = new Vqa3();
			originalToNewMapping = new Vqa3();

			copyNodes(graph);
			copyEdges(graph);
			if (mapObjects) {
				coreMapGraph(null);
			}
		}

		internal void coreMapGraph(khhW<YlRY> labelDpKey) {
			wrapDataProviders(originalGraph);
			IDataProvider toNewNodeFactory = originalGraph.ijb7(ElHJ.FlHK);
			ujeh(ElHJ.FlHK, new OriginalNodeDataProvider(this, toNewNodeFactory));
			IDataProvider toNewEdgeFactory = originalGraph.ijb7(ElHJ.AlHC);
			ujeh(ElHJ.AlHC, new OriginalEdgeDataProvider(this, toNewEdgeFactory));

			if (labelDpKey == null) {
				return;
			}

			IDataProvider labelDp = ijb7(labelDpKey);
			if (labelDp == null) {
				return;
			}

			foreach (zaldaNia.Algorithms.Edge edge in rApY) {
				PAYe[] edgeLayouts = tj2G(edge);
				for (int i = 0; i < edgeLayouts.Length; i++) {
					PAYe labelLayout = edgeLayouts[i];
					YlRY value = labelDp.Get(labelLayout) as YlRY;
					DAYT copyLabelLayout = labelLayout as DAYT;
					if (value == null || copyLabelLayout == null) {
						continue;
					}

					copyLabelLayout.a(value);
				}
			}
		}

		/// <summary>
		/// Registers wrappers for all data providers of the original graph that
		/// forward queries for copied elements to their originals.
		/// </summary>
		/// <param name="graph">the original graph.</param>
		private void wrapDataProviders(ti graph) {
			object[] oldNodeDps = graph.sjbd();
			for (int i = 0; i < oldNodeDps.Length; i++) {
				IDataProvider factory = graph.ijb7(oldNodeDps[i]);
				if (factory.GetType().Equals(nodeMapType)) {
					ujeh(oldNodeDps[i], new NodeMapWrapper(this, (NqCc) factory));
				} else if (factory.GetType().Equals(edgeMapType)) {
					ujeh(oldNodeDps[i], new EdgeMapWrapper(this, (XqXT) factory));
				} else if (factory is IDataAcceptor) {
					ujeh(oldNodeDps[i], new DataAcceptorWrapper(this, factory));
				} else {
					ujeh(oldNodeDps[i], new DataProviderWrapper(this, factory));
				}
			}
		}

		private void copyEdges([NotNull] ti graph) {
			IIterator it = mqf8.b(graph);
			while (it.HasNext()) {
				fjbV(it.Next());
			}
		}

		/// <summary>
		/// Creates a copy of an edge of the original graph.
		/// </summary>
		/// <param name="originalEdge">the original edge to copy.</param>
		/// <returns>a new edge in this graph.</returns>
		[NotNull]
		public virtual zaldaNia.Algorithms.Edge fjbV([NotNull] object originalEdge) {
			rAp6 newSource = (rAp6) originalToNewMapping.b(originalGraph.tjbb(originalEdge));
			rAp6 newTarget = (rAp6) originalToNewMapping.b(originalGraph.ojbi(originalEdge));
			zaldaNia.Algorithms.Edge copyEdge = fjbV(newSource, newTarget);
			origEdgeDpKey.Set(copyEdge, originalEdge);
			originalToNewMapping.a(originalEdge, copyEdge);

			edgeLayoutDpKey.Set(copyEdge, new NAYb(originalLayout.Pj2h(originalEdge)));
			PAYe[] ells = originalLayout.tj2G(originalEdge);
			PAYe[] cells = new PAYe[ells.Length];
			for (int i = 0; i < cells.Length; i++) {
				DAYT copy = new DAYT();
				copy.aje6(new nhmK(ells[i].CjeS));
				copy.Mjee(ells[i].djeQ);
				copy.a(ells[i].hjez);
				copy.a(ells[i].mj2H);
				cells[i] = copy;
				edgeLayoutToEdgeMap.a(cells[i], copyEdge);
				originalEdgeLayoutMapping.a(cells[i], ells[i]);
			}

			edgeToEdgeLayoutDpKey.Set(copyEdge, cells);
			return copyEdge;
		}

		private void copyNodes(ti graph) {
			IIterator it = mqf8.a(graph);
			while (it.HasNext()) {
				tjbA(it.Next());
			}
		}

		/// <summary>
		/// Creates a copy of a node of the original graph.
		/// </summary>
		/// <param name="originalNode">the original node to copy.</param>
		/// <returns>a new node in this graph.</returns>
		[NotNull]
		public virtual rAp6 tjbA([NotNull] object originalNode) {
			rAp6 copyNode = tjbA();
			originalToNewMapping.a(originalNode, copyNode);

			origNodeDpKey.Set(copyNode, originalNode);
			nodeLayoutDpKey.Set(copyNode, new RAYx(originalLayout.yj2l(originalNode)));
			gAYd[] cnls = originalLayout.Ej2R(originalNode);
			gAYd[] copyls = new gAYd[cnls.Length];
			for (int i = 0; i < copyls.Length; i++) {
				IAYk copylabelLayout = new IAYk();
				copylabelLayout.aje6(new nhmK(cnls[i].CjeS));
				copylabelLayout.Mjee(cnls[i].djeQ);
				copylabelLayout.a(cnls[i].hjez);
				copyls[i] = copylabelLayout;
				nodeLayoutToNodeMap.a(copyls[i], copyNode);
				originalNodeLayoutMapping.a(copyls[i], cnls[i]);
			}

			nodeToNodeLayoutDpKey.Set(copyNode, copyls);
			return copyNode;
		}

		/// <summary>
		/// Gets the layout of a copied node.
		/// </summary>
		/// <param name="copiedNode">The copied node.</param>
		/// <returns>Gets NodeLayout</returns>
		[NotNull]
		public override eAYX OjLx(
			[NotNull] rAp6 copiedNode) {
			eAYX nodeLayout = (eAYX) nodeLayoutDpKey.Get(copiedNode);
			if (nodeLayout == null) {
				nodeLayout = new RAYx();
				nodeLayoutDpKey.Set(copiedNode, nodeLayout);
			}

			return nodeLayout;
		}

		/// <summary>
		/// Gets EdgeLayout.
		/// </summary>
		/// <param name="copiedEdge">The copied edge.</param>
		/// <returns>Gets EdgeLayout</returns>
		[NotNull]
		public override RAY7 OjLx(
			[NotNull] zaldaNia.Algorithms.Edge copiedEdge) {
			RAY7 edgeLayout = (RAY7) edgeLayoutDpKey.Get(copiedEdge);
			if (edgeLayout == null) {
				edgeLayout = new NAYb();
				edgeLayoutDpKey.Set(copiedEdge, edgeLayout);
			}

			return edgeLayout;
		}

		/// <summary>
		/// Gets node label layouts of a specified node.
		/// </summary>
		/// <param name="copiedNode">The copied node.</param>
		/// <returns>Gets node label layouts of the specified node.</returns>
		[NotNull]
		public override gAYd[] bjL5(
			[NotNull] rAp6 copiedNode) {
			gAYd[] nodeLabelLayout
				= (gAYd[]) nodeToNodeLayoutDpKey.Get(copiedNode);
			if (nodeLabelLayout == null) {
				nodeLabelLayout = new gAYd[0];
				nodeToNodeLayoutDpKey.Set(copiedNode, nodeLabelLayout);
			}

			return nodeLabelLayout;
		}

		/// <summary>
		/// Gets label layouts of the specified edge.
		/// </summary>
		/// <param name="copiedEdge">The copied edge.</param>
		/// <returns>Gets label layouts of the specified edge.</returns>
		[NotNull]
		public override PAYe[] bjL5(
			[NotNull] zaldaNia.Algorithms.Edge copiedEdge) {
			PAYe[] edgeLabelLayout
				= (PAYe[]) edgeToEdgeLayoutDpKey.Get(copiedEdge);
			if (edgeLabelLayout == null) {
				edgeLabelLayout = new PAYe[0];
				edgeToEdgeLayoutDpKey.Set(copiedEdge, edgeLabelLayout);
			}

			return edgeLabelLayout;
		}

		/// <summary>
		/// Gets owner of gAYd.
		/// </summary>
		/// <param name="labelLayout">The label layout.</param>
		/// <returns>The owner node of the label.</returns>
		[NotNull]
		public override rAp6 AjLW([NotNull] gAYd labelLayout) {
			return (rAp6) nodeLayoutToNodeMap.b(labelLayout);
		}

		/// <summary>
		/// Gets element owning the label.
		/// </summary>
		/// <param name="labelLayout">The label layout.</param>
		/// <returns>The owner edge of the label.</returns>
		[NotNull]
		public override zaldaNia.Algorithms.Edge AjLW([NotNull] PAYe labelLayout) {
			return (zaldaNia.Algorithms.Edge) edgeLayoutToEdgeMap.b(labelLayout);
		}

		/// <summary>
		/// A layout for the original graph which returns the layouts of the copied elements.
		/// </summary>
		/// <value>The layout view.</value>
		[NotNull]
		internal virtual hAuk OriginalLayoutView {
			get {
				return new CopiedLayout(this);
			}
		}

		/// <summary>
		/// Writes the layout of the copied elements back to the original layout.
		/// </summary>
		public virtual void cjaV() {
			gqJh nodes = Vjbm();
			while (nodes.vj5N()) {
				rAp6 node = nodes.qjnJ;
				object o = origNodeDpKey.Get(node);
				if (o != null) {
					eAYX nodeLayout = OjLx(node);
					if (nodeLayout != null) {
						eAYX nl = originalLayout.yj2l(o);
						nl.Mjem(nodeLayout.Aj2A, nodeLayout.Vj2V);
						nl.Hje1(nodeLayout.X, nodeLayout.Y);
					}

					gAYd[] cnls = bjL5(node);
					if (cnls != null) {
						for (int i = 0; i < cnls.Length; i++) {
							gAYd ol = (gAYd) originalNodeLayoutMapping.b(cnls[i]);
							if (ol == null) {
								continue;
							}

							ol.djeQ = cnls[i].djeQ;
							ol.CjeS.cY6s(cnls[i].CjeS);
						}
					}
				}

				nodes.fj57();
			}

			fqJR edges = Cjbp();
			while (edges.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				object origEdge = origEdgeDpKey.Get(edge);
				if (origEdge != null) {
					RAY7 pal = OjLx(edge);
					if (pal != null) {
						RAY7 el = originalLayout.Pj2h(origEdge);
						el.SourcePoint = pal.SourcePoint;
						el.TargetPoint = pal.TargetPoint;
						if (el.Jjep() == pal.Jjep()) {
							for (int i = 0; i < pal.Jjep(); i++) {
								fhpl point = pal.kje9(i);
								el.YjeU(i, point.X, point.Y);
							}
						} else {
							el.tjeT();
							for (int i = 0; i < pal.Jjep(); i++) {
								fhpl point = pal.kje9(i);
								el.ojeF(point.X, point.Y);
							}
						}
					}

					PAYe[] pals = bjL5(edge);
					if (pals != null) {
						for (int j = 0; j < pals.Length; j++) {
							PAYe ol =
								(PAYe) originalEdgeLayoutMapping.b(pals[j]);
							if (ol == null) {
								continue;
							}

							ol.djeQ = pals[j].djeQ;
							ol.CjeS.cY6s(pals[j].CjeS);
						}
					}
				}

				edges.fj57();
			}
		}

		/// <summary>
		/// The original node which was copied.
		/// </summary>
		/// <param name="copiedNode">The copied node.</param>
		/// <returns>The original node object.</returns>
		[CanBeNull]
		public virtual object bjaq([NotNull] rAp6 copiedNode) {
			return origNodeDpKey.Get(copiedNode);
		}

		/// <summary>
		/// The original edge which was copied.
		/// </summary>
		/// <param name="copiedEdge">The copied edge.</param>
		/// <returns>The original edge object.</returns>
		[CanBeNull]
		public virtual object Ajal([NotNull] zaldaNia.Algorithms.Edge copiedEdge) {
			return origEdgeDpKey.Get(copiedEdge);
		}

		/// <summary>
		/// Getter for the copy of the object.
		/// </summary>
		/// <param name="originalNode">The original node.</param>
		/// <returns>The copied node object.</returns>
		[CanBeNull]
		public virtual rAp6 Ajah([NotNull] object originalNode) {
			return (rAp6) originalToNewMapping.b(originalNode);
		}

		/// <summary>
		/// Getter for the copy of the object.
		/// </summary>
		/// <param name="originalEdge">The original edge.</param>
		/// <returns>The copied edge object.</returns>
		[CanBeNull]
		public virtual zaldaNia.Algorithms.Edge PjaR([NotNull] object originalEdge) {
			return (zaldaNia.Algorithms.Edge) originalToNewMapping.b(originalEdge);
		}

		/// <summary>
		/// Creates the handler which keeps the label layouts of this graph.
		/// </summary>
		/// <returns>the label layout handler.</returns>
		[NotNull]
		protected override flHX EjLX() {
			return new LabelLayoutHandler(this);
		}

		/// <summary>
		/// Brings the copy in line with the current structure of the original graph.
		/// </summary>
		public virtual void WjKv() {
			updateNodes();
			updateEdges();
		}

		private void updateEdges() {
			oqwb origEdges = new oqwb(vAmy());
			IIterator it = mqf8.b(originalGraph);
			while (it.HasNext()) {
				origEdges.Add(it.Next());
			}

			// remove copies whose original edge no longer exists
			fqJR edges = Cjbp();
			while (edges.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (!origEdges.Contains(Ajal(edge))) {
					kjbl(edge);
				}

				edges.fj57();
			}

			// copy original edges which have no copy yet
			IIterator origIt = origEdges.ri();
			while (origIt.HasNext()) {
				object origEdge = origIt.Next();
				zaldaNia.Algorithms.Edge edge = PjaR(origEdge);
				if (edge == null || edge.Graph == null) {
					fjbV(origEdge);
				}
			}
		}

		private void updateNodes() {
			oqwb origNodes = new oqwb(yAmf());
			IIterator it = mqf8.a(originalGraph);
			while (it.HasNext()) {
				origNodes.Add(it.Next());
			}

			// remove copies whose original node no longer exists
			gqJh nodes = Vjbm();
			while (nodes.vj5N()) {
				rAp6 n = nodes.qjnJ;
				if (!origNodes.Contains(bjaq(n))) {
					ejbq(n);
				}

				nodes.fj57();
			}

			// copy original nodes which have no copy yet
			IIterator origIt = origNodes.ri();
			while (origIt.HasNext()) {
				object node = origIt.Next();
				rAp6 cn = Ajah(node);
				if (cn == null || cn.Graph == null) {
					tjbA(node);
				}
			}
		}

		#endregion

		#region Query MAP

		/// <summary>
		/// Returns for a copied node the value of the original data provider
		/// for its original node, or the original node itself.
		/// </summary>
		private sealed class OriginalNodeDataProvider : DataProviderBase {
			private readonly IDataProvider originalDp;
			private readonly rqyb outerInstance;

			public OriginalNodeDataProvider(rqyb enclosingInstance, IDataProvider originalDp) {
				this.outerInstance = enclosingInstance;
				this.originalDp = originalDp;
			}

			public override object Get(object d) {
				if (d is rAp6) {
					object orig = outerInstance.origNodeDpKey.Get(d);
					if (orig == null) {
						return null;
					}

					if (originalDp == null) {
						return orig;
					}

					return originalDp.Get(orig);
				}

				return null;
			}
		}

		/// <summary>
		/// Returns for a copied edge the value of the original data provider
		/// for its original edge, or the original edge itself.
		/// </summary>
		private sealed class OriginalEdgeDataProvider : DataProviderBase {
			private readonly IDataProvider originalDp;
			private readonly rqyb outerInstance;

			public OriginalEdgeDataProvider(rqyb enclosingInstance, IDataProvider originalDp) {
				this.outerInstance = enclosingInstance;
				this.originalDp = originalDp;
			}

			public override object Get(object d) {
				if (d is zaldaNia.Algorithms.Edge) {
					object orig = outerInstance.origEdgeDpKey.Get(d);
					if (orig == null) {
						return null;
					}

					if (originalDp == null) {
						return orig;
					}

					return originalDp.Get(orig);
				}

				return null;
			}
		}

		/// <summary>
		/// Forwards queries for copied elements to a data provider of the original graph.
		/// </summary>
		internal class DataProviderWrapper : IDataProvider {
			internal IDataProvider oldNodeDp;
			private readonly rqyb outerInstance;

			/// <summary>
			/// Initializes a new instance of the DataProviderWrapper class.
			/// </summary>
			/// <param name="enclosingInstance"></param>
			/// <param name="oldNodeDp"></param>
			internal DataProviderWrapper(rqyb enclosingInstance, IDataProvider oldNodeDp) {
				this.outerInstance = enclosingInstance;
				this.oldNodeDp = oldNodeDp;
			}

			public virtual object Get(object d) {
				object orig = getOriginal(d);
				if (orig != null) {
					return oldNodeDp.Get(orig);
				}

				return null;
			}

			/// <summary>
			/// Gets int.
			/// </summary>
			/// <param name="d">The d.</param>
			/// <returns>int integer.</returns>
			public virtual int GetInt(object d) {
				object orig = getOriginal(d);
				if (orig != null) {
					return oldNodeDp.GetInt(orig);
				}

				return 0;
			}

			/// <summary>
			/// Gets double.
			/// </summary>
			/// <param name="d">The d.</param>
			/// <returns>double value.</returns>
			public virtual double GetDouble(object d) {
				object orig = getOriginal(d);
				if (orig != null) {
					return oldNodeDp.GetDouble(orig);
				}

				return 0.0;
			}

			/// <summary>
			/// Gets bool.
			/// </summary>
			/// <param name="d">The d.</param>
			/// <returns>bool value.</returns>
			public virtual bool GetBool(object d) {
				object orig = getOriginal(d);
				return orig != null && oldNodeDp.GetBool(orig);
			}

			/// <summary>
			/// Gets the original of a copied element.
			/// </summary>
			/// <param name="d">The copied element.</param>
			/// <returns>The original element.</returns>
			internal virtual object getOriginal(object d) {
				if (d is rAp6) {
					return outerInstance.origNodeDpKey.Get(d);
				}

				if (d is gAYd) {
					return outerInstance.originalNodeLayoutMapping.b(d);
				}

				if (d is zaldaNia.Algorithms.Edge) {
					return outerInstance.origEdgeDpKey.Get(d);
				}

				if (d is PAYe) {
					return outerInstance.originalEdgeLayoutMapping.b(d);
				}

				return d;
			}
		}

		/// <summary>
		/// Forwards queries and updates for copied elements to a data acceptor of the original graph.
		/// </summary>
		internal class DataAcceptorWrapper : DataProviderWrapper, IDataAcceptor {
			internal IDataAcceptor setDp;
			private readonly rqyb outerInstance;

			/// <summary>
			/// Initializes a new instance of the DataAcceptorWrapper class.
			/// </summary>
			/// <param name="enclosingInstance"></param>
			/// <param name="factory"></param>
			internal DataAcceptorWrapper(rqyb enclosingInstance, IDataProvider factory) : base(enclosingInstance, factory) {
				this.outerInstance = enclosingInstance;
				this.setDp = (IDataAcceptor) factory;
			}

			public virtual void Set(object d, object i) {
				object orig = getOriginal(d);
				if (orig != null) {
					setDp.Set(orig, i);
				}
			}

			public virtual void SetInt(object d, int i) {
				object orig = getOriginal(d);
				if (orig != null) {
					setDp.SetInt(orig, i);
				}
			}

			public virtual void SetDouble(object d, double i) {
				object orig = getOriginal(d);
				if (orig != null) {
					setDp.SetDouble(orig, i);
				}
			}

			public virtual void SetBool(object d, bool i) {
				object orig = getOriginal(d);
				if (orig != null) {
					setDp.SetBool(orig, i);
				}
			}
		}


		/// <summary>
		/// Forwards queries and updates for copied nodes to a node map of the original graph.
		/// </summary>
		internal class NodeMapWrapper : DataAcceptorWrapper {
			private readonly rqyb outerInstance;

			/// <summary>
			/// Initializes a new instance of the NodeMapWrapper class.
			/// </summary>
			/// <param name="enclosingInstance"></param>
			/// <param name="oldNodeDp"></param>
			internal NodeMapWrapper(rqyb enclosingInstance, NqCc oldNodeDp) : 
				base(enclosingInstance, oldNodeDp) {
				this.outerInstance = enclosingInstance;
			}

			internal override object getOriginal(object d) {
				if (d is rAp6) {
					return outerInstance.origNodeDpKey.Get(d);
				}

				return null;
			}
		}

		/// <summary>
		/// Forwards queries and updates for copied edges to an edge map of the original graph.
		/// </summary>
		internal class EdgeMapWrapper : DataAcceptorWrapper {
			private readonly rqyb outerInstance;

			/// <summary>
			/// Initializes a new instance of the EdgeMapWrapper class.
			/// </summary>
			/// <param name="enclosingInstance"></param>
			/// <param name="oldEdgeDp"></param>
			internal EdgeMapWrapper(rqyb enclosingInstance, XqXT oldEdgeDp) : 
				base(enclosingInstance, oldEdgeDp) {
				this.outerInstance = enclosingInstance;
			}

			internal override object getOriginal(object d) {
				if (d is zaldaNia.Algorithms.Edge) {
					return outerInstance.origEdgeDpKey.Get(d);
				}

				return null;
			}
		}


		#endregion

		#region Query MAP

		/// <summary>
		/// Returns for the original elements the layouts of their copies.
		/// </summary>
		private sealed class CopiedLayout : hAuk {
			private readonly rqyb outerInstance;

			public CopiedLayout(rqyb enclosingInstance) {
				this.outerInstance = enclosingInstance;
			}

			public eAYX GetNodeLayout(object e) {
				return outerInstance.OjLx((rAp6) outerInstance.originalToNewMapping.b(e));
			}

			eAYX hAuk.yj2l(object A_0) {
				return GetNodeLayout(A_0);
			}

			public RAY7 GetEdgeLayout(object e) {
				return outerInstance.OjLx((zaldaNia.Algorithms.Edge) outerInstance.originalToNewMapping.b(e));
			}

			RAY7 hAuk.Pj2h(object A_0) {
				return GetEdgeLayout(A_0);
			}

			public gAYd[] GetNodeLabelLayouts(object e) {
				return outerInstance.bjL5((rAp6) outerInstance.originalToNewMapping.b(e));
			}

			gAYd[] hAuk.Ej2R(object A_0) {
				return GetNodeLabelLayouts(A_0);
			}

			public PAYe[] GetEdgeLabelLayouts(object e) {
				return outerInstance.bjL5((zaldaNia.Algorithms.Edge) outerInstance.originalToNewMapping.b(e));
			}

			PAYe[] hAuk.tj2G(object A_0) {
				return GetEdgeLabelLayouts(A_0);
			}

			public DqDb GetBoundingBox() {
				return outerInstance.Njax();
			}

			DqDb hAuk.y() {
				return GetBoundingBox();
			}
		}

		/// <summary>
		/// Keeps the label layouts of the copied elements in the order of the original labels.
		/// </summary>
		private class LabelLayoutHandler : LqyC.hqSj {
			private readonly rqyb outerInstance;

			public override LqyC kjKN() {
				return outerInstance;
			}

			private gAYd getOriginalLabel(gAYd layout) {
				return (gAYd) ((rqyb) kjKN()).originalNodeLayoutMapping.b(layout);
			}

			private PAYe getOriginalLabel(PAYe layout) {
				return (PAYe) ((rqyb) kjKN()).originalEdgeLayoutMapping.b(layout);
			}

			private gAYd[] getOriginalLabels(rAp6 node) {
				rqyb outer = (rqyb) kjKN();
				return outer.originalLayout.Ej2R(outer.bjaq(node));
			}

			private PAYe[] getOriginalLabels(zaldaNia.Algorithms.Edge edge) {
				rqyb outer = (rqyb) kjKN();
				return outer.originalLayout.tj2G(outer.Ajal(edge));
			}

			public override void wjag(rAp6 node, gAYd layout) 
			{
				LqyC outer = kjKN();

				if (containsLabelLayout(outer, layout)) {
					throw new System.ArgumentException("NodeLabelLayout already added!");
				}

				gAYd[] oldArray = ujoI(outer, node);
				gAYd[] newArray = new gAYd[oldArray == null ? 1 : oldArray.Length + 1];
				sjo8(outer, node, newArray);
				addLabelToNode(outer, node, layout);

				if (oldArray == null || oldArray.Length == 0) {
					newArray[0] = layout;
					return;
				}

				gAYd originalLabel = getOriginalLabel(layout);
				if (originalLabel == null) {
					System.Array.Copy(oldArray, 0, newArray, 0, oldArray.Length);
					newArray[oldArray.Length] = layout;
					return;
				}

				// insert the label at the position of its original among the original labels
				CAMh indices = uhOT.ehOg();
				gAYd[] originalLabels = getOriginalLabels(node);
				for (int i = 0; i < originalLabels.Length; i++) {
					indices.SetInt(originalLabels[i], i);
				}

				int index = indices.GetInt(originalLabel);
				int pos = 0;
				gAYd current = getOriginalLabel(oldArray[pos]);
				while (current != null && indices.GetInt(current) < index) {
					newArray[pos] = oldArray[pos];
					pos++;
					current = pos == oldArray.Length ? null : getOriginalLabel(oldArray[pos]);
				}

				newArray[pos] = layout;
				int rest = oldArray.Length - pos;
				if (rest > 0) {
					System.Array.Copy(oldArray, pos, newArray, pos + 1, rest);
				}
			}

			public override void wjag(zaldaNia.Algorithms.Edge edge, PAYe layout) 
			{
				LqyC outer = kjKN();
				if (containsLabelLayout(outer, layout)) {
					throw new System.ArgumentException("EdgeLabelLayout already added!");
				}

				PAYe[] oldArray = HjoZ(outer, edge);
				PAYe[] newArray = new PAYe[oldArray == null ? 1 : oldArray.Length + 1];
				Ajow(outer, edge, newArray);
				addLabelToEdge(outer, edge, layout);

				if (oldArray == null || oldArray.Length == 0) {
					newArray[0] = layout;
					return;
				}

				PAYe originalLabel = getOriginalLabel(layout);
				if (originalLabel == null) {
					System.Array.Copy(oldArray, 0, newArray, 0, oldArray.Length);
					newArray[oldArray.Length] = layout;
					return;
				}

				// insert the label at the position of its original among the original labels
				CAMh indices = uhOT.ehOg();
				PAYe[] originalLabels = getOriginalLabels(edge);
				for (int i = 0; i < originalLabels.Length; i++) {
					indices.SetInt(originalLabels[i], i);
				}

				int index = indices.GetInt(originalLabel);
				int pos = 0;
				PAYe current = getOriginalLabel(oldArray[pos]);
				while (current != null && indices.GetInt(current) < index) {
					newArray[pos] = oldArray[pos];
					pos++;
					current = pos == oldArray.Length ? null : getOriginalLabel(oldArray[pos]);
				}

				newArray[pos] = layout;
				int rest = oldArray.Length - pos;
				if (rest > 0) {
					System.Array.Copy(oldArray, pos, newArray, pos + 1, rest);
				}
			}

			private void addLabelToNode(LqyC graph, rAp6 node, gAYd labelLayout) {
				((rqyb)graph).nodeLayoutToNodeMap.a(labelLayout, node);
			}

			private bool containsLabelLayout(LqyC graph, gAYd labelLayout) {
				return ((rqyb)graph).nodeLayoutToNodeMap.c(labelLayout);
			}

			private void addLabelToEdge(LqyC graph, zaldaNia.Algorithms.Edge edge, PAYe labelLayout) {
				((rqyb)graph).edgeLayoutToEdgeMap.a(labelLayout, edge);
			}

			private bool containsLabelLayout(LqyC graph, PAYe labelLayout) {
				return ((rqyb)graph).edgeLayoutToEdgeMap.c(labelLayout);
			}

			internal override void sjo8(LqyC graph, rAp6 node, gAYd[] layouts) {
				((rqyb)graph).nodeToNodeLayoutDpKey.Set(node, layouts);
			}

			internal override gAYd[] ujoI(LqyC graph, rAp6 node) {
				return (gAYd[]) ((rqyb) graph).nodeToNodeLayoutDpKey.Get(node);
			}

			internal override void Cjof(LqyC graph, gAYd labelLayout) {
				((rqyb)graph).nodeLayoutToNodeMap.a(labelLayout);
			}

			internal override void Ajow(LqyC graph, zaldaNia.Algorithms.Edge edge, PAYe[] layouts) {
				((rqyb)graph).edgeToEdgeLayoutDpKey.Set(edge, layouts);
			}

			internal override PAYe[] HjoZ(LqyC graph, zaldaNia.Algorithms.Edge edge) {
				return (PAYe[]) ((rqyb)graph).edgeToEdgeLayoutDpKey.Get(edge);
			}

			internal override void Wjoy(LqyC graph, PAYe labelLayout) {
				((rqyb)graph).edgeLayoutToEdgeMap.a(labelLayout);
			}

			internal LabelLayoutHandler(rqyb outerInstance) {
				this.outerInstance = outerInstance;
			}
		}
		#endregion
	}
}
