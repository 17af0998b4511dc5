/*
 * Holds three pieces of graph-layout code. xlQW runs a core layouter while three node data
 * providers are taken off the graph. It then restores them and runs a second, subgraph layouter on
 * the nodes the selection provider marks, and can reset the ports of edges touching those nodes.
 * XlQL numbers nodes into components by the group hierarchy and lays out each component alone with
 * the inherited layout. It sizes each component's group node to fit, then moves every component to
 * its group node's position. alzP holds validated widths, insets, positions and a tightness for
 * one indexed entry of a TlzK, ordered by index.
 */
using System;

#pragma warning disable CS0169, CS0649
namespace qAP9
{
	public class xlQW : nAvr
	{
		/// <summary>
		/// The subgraph layouter gets no core of its own, and its flag starts true, so bYFH starts
		/// true and every selected node is laid out whatever its keys.
		/// </summary>
		public xlQW([CanBeNull] jAYF coreLayouter = null) : base(null)
		{
			this.subgraphLayouter = new Qlmf((jAYF)null);
			this.subgraphLayouter.ej4S(true);
			this.fjMc = coreLayouter;
		}

		public virtual bool NYU4()
		{
			return this.resetEdges;
		}

		/// <summary>
		/// When true, QYFl resets edges touching the laid-out subgraph nodes; the field starts
		/// false.
		/// </summary>
		public virtual void HYUQ(bool value)
		{
			this.resetEdges = value;
		}

		/// <summary>
		/// The flag is stored on the subgraph layouter; kYFq reads it to decide whether the
		/// reference-key filter applies.
		/// </summary>
		public virtual bool bYFH()
		{
			return this.subgraphLayouter.wj4y();
		}

		public virtual void eYFA(bool value)
		{
			this.subgraphLayouter.ej4S(value);
		}

		/// <summary>
		/// Runs the first half of ApplyLayout without the core layout. HYFV must follow on the same
		/// graph, because the subgraph and the removed providers are held in fields until then.
		/// </summary>
		public virtual void KYu6([NotNull] LqyC graph)
		{
			this.kYFq(graph);
			this.kYFh(graph);
		}

		/// <summary>
		/// Restores the providers before laying out the subgraph, in the same order as ApplyLayout.
		/// </summary>
		public virtual void HYFV([NotNull] LqyC graph)
		{
			this.fYFR(graph);
			this.QYFl();
		}

		/// <summary>
		/// With no selection provider, subgraph stays null and QYFl skips. Otherwise a selected
		/// node joins when bYFH is true, or when its node key equals some node's reference key.
		/// Example: A(key 1, ref 2), B(key 2, ref 1) and C(key 3, ref 1), all selected, give refs
		/// {2,1,1}, so A and B join and C does not.
		/// </summary>
		internal virtual void kYFq(zaldaNia.Algorithms.Graph graph)
		{
			IDataProvider selection = graph.ijb7(LlQv.KlQe);
			if (selection != null)
			{
				bool includeAll = this.bYFH();
				oqwb referencedKeys = new oqwb();
				// Reference keys are gathered from every node, selected or not, before any node is
				// tested.
				if (!includeAll)
				{
					IDataProvider referenceKeys = graph.ijb7(LlQv.ilQE);
					gqJh referenceCursor = graph.Vjbm();
					while (referenceCursor.vj5N())
					{
						referencedKeys.Add(referenceKeys.Get(referenceCursor.qjnJ));
						referenceCursor.fj57();
					}
				}
				this.subgraph = new chOO(graph);
				IDataProvider nodeKeys = graph.ijb7(LlQv.QlQB);
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					if (selection.GetBool(node) && (includeAll || referencedKeys.Contains(nodeKeys.Get(node))))
					{
						this.subgraph.xjbP(node);
					}
					nodes.fj57();
				}
			}
		}

		internal virtual void QYFl()
		{
			if (this.subgraph != null)
			{
				// Nodes are copied out before xY6i, because the field is cleared below and the
				// edge pass still needs to know which nodes were inside.
				oqwb subgraphNodes = new oqwb();
				if (this.resetEdges)
				{
					gqJh nodes = this.subgraph.TY6g();
					while (nodes.vj5N())
					{
						subgraphNodes.Add(nodes.qjnJ);
						nodes.fj57();
					}
				}
				this.subgraph.xY6i();
				// The subgraph layouter runs on the graph exposed by XjKM, and the edges of that
				// same graph are the ones reset.
				LqyC graph = (LqyC)this.subgraph.XjKM;
				this.subgraphLayouter.ApplyLayout(graph);
				this.subgraph = null;
				if (this.resetEdges)
				{
					fqJR edges = graph.Cjbp();
					while (edges.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						bool sourceInside = subgraphNodes.Contains(edge.Source);
						bool targetInside = subgraphNodes.Contains(edge.Target);
						// An edge with either end inside is reset. Each inside end also gets its
						// port set to fhpl.qhp1, while an outside end keeps its port.
						if (sourceInside | targetInside)
						{
							VlAI.KlVH(graph, edge, false);
							if (sourceInside)
							{
								graph.sjai(edge, fhpl.qhp1);
							}
							if (targetInside)
							{
								graph.PjaM(edge, fhpl.qhp1);
							}
						}
						edges.fj57();
					}
				}
			}
		}

		[CanBeNull]
		public virtual Hlxf IjQH
		{
			get
			{
				return this.subgraphLayouter.IjQH;
			}
			set
			{
				this.subgraphLayouter.IjQH = value;
			}
		}

		/// <summary>
		/// Must run after kYFq, which still reads these providers from the graph. Each provider
		/// present is kept in a field and removed from the graph for the core layout. An absent
		/// provider stays null and is skipped on restore.
		/// </summary>
		internal virtual void kYFh(zaldaNia.Algorithms.Graph graph)
		{
			this.selectionProvider = graph.ijb7(LlQv.KlQe);
			this.nodeKeyProvider = graph.ijb7(LlQv.QlQB);
			this.referenceKeyProvider = graph.ijb7(LlQv.ilQE);
			if (this.selectionProvider != null)
			{
				graph.Ijbk(LlQv.KlQe);
			}
			if (this.nodeKeyProvider != null)
			{
				graph.Ijbk(LlQv.QlQB);
			}
			if (this.referenceKeyProvider != null)
			{
				graph.Ijbk(LlQv.ilQE);
			}
		}

		/// <summary>
		/// Puts back, under the same keys, only the providers kYFh took, then clears the fields so
		/// the next run starts empty.
		/// </summary>
		internal virtual void fYFR(zaldaNia.Algorithms.Graph graph)
		{
			if (this.selectionProvider != null)
			{
				graph.ujeh(LlQv.KlQe, this.selectionProvider);
			}
			if (this.nodeKeyProvider != null)
			{
				graph.ujeh(LlQv.QlQB, this.nodeKeyProvider);
			}
			if (this.referenceKeyProvider != null)
			{
				graph.ujeh(LlQv.ilQE, this.referenceKeyProvider);
			}
			this.selectionProvider = null;
			this.nodeKeyProvider = null;
			this.referenceKeyProvider = null;
		}

		/// <summary>
		/// With no core layouter nothing runs, not even the subgraph layout. Otherwise the order is
		/// fixed: select the subgraph, remove the providers, run the core layout, restore the
		/// providers, then lay out the subgraph.
		/// </summary>
		public override void ApplyLayout([NotNull] LqyC graph)
		{
			bool flag = this.fjMc == null;
			if (!flag)
			{
				this.kYFq(graph);
				this.kYFh(graph);
				this.fjMc.ApplyLayout(graph);
				this.fYFR(graph);
				this.QYFl();
			}
		}

		/// <summary>
		/// Non-null only between kYFq and QYFl.
		/// </summary>
		private chOO subgraph;

		private IDataProvider selectionProvider;

		private IDataProvider nodeKeyProvider;

		private IDataProvider referenceKeyProvider;

		private bool resetEdges;

		private Qlmf subgraphLayouter;
	}
}

namespace qAP9
{
	public class XlQL : KVln
	{
		public XlQL([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter)
		{
			this.boundsCalculator = new dVl0();
		}

		/// <summary>
		/// Fills compNumber for every node and returns the component count. Every node starts at -1
		/// so jYFP can spot unnumbered ones. A number is used up only when a group claimed at least
		/// one node, and the final null-parent pass gathers the remainder. Example: G1 claims 3
		/// nodes, G2 claims 0 and 4 nodes are left, giving numbers 0 and 1 and a count of 2.
		/// </summary>
		protected virtual int SYFG([NotNull] LqyC graph, [NotNull] NqCc compNumber)
		{
			Cqsf topLevelNodes = this.hierarchy.wYUa(this.hierarchy.kYUL);
			topLevelNodes.LqOx();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				compNumber.SetInt(nodes.qjnJ, -1);
				nodes.fj57();
			}
			int num = 0;
			nodes = topLevelNodes.iqsw();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (this.hierarchy.vYUD(node) && this.hierarchy.DYUf(node).kqOp() && this.hierarchy.XYUw(node).kqOp())
				{
					if (this.jYFP(graph, node, compNumber, num) > 0)
					{
						num++;
					}
				}
				nodes.fj57();
			}
			if (this.jYFP(graph, null, compNumber, num) > 0)
			{
				num++;
			}
			return num;
		}

		/// <summary>
		/// Works depth-first over the children of parent. A numbered child is skipped with its
		/// subtree, so each node belongs to the first component that reaches it. Returns the count
		/// of nodes it numbered, nested ones included.
		/// </summary>
		internal virtual int jYFP(zaldaNia.Algorithms.Graph graph, rAp6 parent, NqCc compNumber, int component)
		{
			int num = 0;
			gqJh children = this.hierarchy.aYUs(parent).iqsw();
			while (children.vj5N())
			{
				rAp6 child = children.qjnJ;
				if (compNumber.GetInt(child) < 0)
				{
					compNumber.SetInt(child, component);
					num++;
					if (this.hierarchy.vYUD(child))
					{
						num += this.jYFP(graph, child, compNumber, component);
					}
				}
				children.fj57();
			}
			return num;
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			if (graph.fAm4())
			{
				return;
			}
			// The hierarchy and compNumber are created for each run and released at the end.
			this.hierarchy = new klQi(graph);
			this.boundsCalculator.HjMY(this.kjgq());
			this.boundsCalculator.sjMO(this.kjgq());
			NqCc compNumber = graph.IjbT();
			int componentCount = this.SYFG(graph, compNumber);
			Cqsf[] componentNodes = new Cqsf[componentCount];
			Phhn[] componentEdges = new Phhn[componentCount];
			vAxE[] groupFrames = new vAxE[componentCount];
			rAp6[] groupNodes = new rAp6[componentCount];
			for (int i = 0; i < componentCount; i++)
			{
				componentNodes[i] = new Cqsf();
				componentEdges[i] = new Phhn();
			}
			// Each edge is filed under its source node's component and taken out. Edges go out
			// before nodes, so no edge remains without its ends.
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				componentEdges[compNumber.GetInt(edge.Source)].Add(edge);
				graph.xjbP(edge);
				edges.fj57();
			}
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				componentNodes[compNumber.GetInt(node)].Add(node);
				graph.xjbP(node);
				nodes.fj57();
			}
			// Each pass puts back one component, nodes before edges, and runs the inherited layout
			// on it alone. It then takes the component out again, edges first.
			for (int i = 0; i < componentCount; i++)
			{
				gqJh nodeCursor = componentNodes[i].iqsw();
				while (nodeCursor.vj5N())
				{
					graph.Ajbj(nodeCursor.qjnJ);
					nodeCursor.fj57();
				}
				fqJR edgeCursor = componentEdges[i].thhs();
				while (edgeCursor.vj5N())
				{
					graph.Ajbj(edgeCursor.SjnK);
					edgeCursor.fj57();
				}
				base.ApplyLayout(graph);
				nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					// The group node is the parent, in a later component, of the first node found
					// this way. A component with no such parent keeps a null entry.
					rAp6 parent = this.hierarchy.MYUt(nodes.qjnJ);
					if (parent != null && compNumber.GetInt(parent) > i)
					{
						groupNodes[i] = parent;
						break;
					}
					nodes.fj57();
				}
				if (groupNodes[i] != null)
				{
					CqDv graphSize = graph.Njax();
					DqDb bounds = this.boundsCalculator.mjMG(graph, groupNodes[i], this.hierarchy.aYUs(groupNodes[i]));
					// Snapping moves the reference coordinate by the shift, so the bounds grow by
					// twice that toward the side it moves while the other edge stays fixed.
					// Example: shiftX = -3 moves X left by 6 and widens the bounds by 6.
					double shiftX = this.SnapToGrid(bounds.djsi) - bounds.djsi;
					double shiftY = this.SnapToGrid(bounds.pjsN) - bounds.pjsN;
					if (shiftX < 0.0)
					{
						bounds.Mjsp(bounds.X + 2.0 * shiftX, bounds.Y, bounds.Aj2A - 2.0 * shiftX, bounds.Vj2V);
					}
					else if (shiftX > 0.0)
					{
						bounds.Mjsp(bounds.X, bounds.Y, bounds.Aj2A + 2.0 * shiftX, bounds.Vj2V);
					}
					if (shiftY < 0.0)
					{
						bounds.Mjsp(bounds.X, bounds.Y + 2.0 * shiftY, bounds.Aj2A, bounds.Vj2V - 2.0 * shiftY);
					}
					else if (shiftY > 0.0)
					{
						bounds.Mjsp(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V + 2.0 * shiftY);
					}
					// The frame records the bounds corner after this component's own layout, with
					// the graph size taken before the bounds; Sjgj later moves the component using
					// it.
					groupFrames[i] = new vAxE(bounds.X, bounds.Y, graphSize.HqD2, graphSize.VqDe);
					graph.Mjem(groupNodes[i], bounds.Aj2A, bounds.Vj2V);
				}
				edgeCursor = componentEdges[i].thhs();
				while (edgeCursor.vj5N())
				{
					graph.xjbP(edgeCursor.SjnK);
					edgeCursor.fj57();
				}
				nodeCursor = componentNodes[i].iqsw();
				while (nodeCursor.vj5N())
				{
					graph.xjbP(nodeCursor.qjnJ);
					nodeCursor.fj57();
				}
			}
			// Once every component is laid out, all nodes come back first, then all edges.
			for (int i = 0; i < componentCount; i++)
			{
				gqJh nodeCursor = componentNodes[i].iqsw();
				while (nodeCursor.vj5N())
				{
					graph.Ajbj(nodeCursor.qjnJ);
					nodeCursor.fj57();
				}
			}
			for (int i = 0; i < componentCount; i++)
			{
				fqJR edgeCursor = componentEdges[i].thhs();
				while (edgeCursor.vj5N())
				{
					graph.Ajbj(edgeCursor.SjnK);
					edgeCursor.fj57();
				}
			}
			// Components are moved from the second-to-last down to 0, and the last one, the
			// remainder, stays put. A group node's component number is greater than i, so its
			// component has already moved when component i follows it.
			if (this.Xjgu() <= 0.0)
			{
				for (int i = componentCount - 2; i >= 0; i--)
				{
					rAp6 groupNode = groupNodes[i];
					Sjgj(graph, componentNodes[i], componentEdges[i], graph.Oja1(groupNode), groupFrames[i]);
				}
			}
			else
			{
				for (int i = componentCount - 2; i >= 0; i--)
				{
					rAp6 groupNode = groupNodes[i];
					// The offset from the frame origin is snapped, rather than the target, so the
					// component moves by whole grid steps. Example with grid 10: frame X 5 and
					// group X 38 give an offset of 33, which is snapped to a multiple of 10 and
					// added to 5.
					double offsetX = this.SnapToGrid(graph.nja3(groupNode) - groupFrames[i].X);
					double offsetY = this.SnapToGrid(graph.rjaO(groupNode) - groupFrames[i].Y);
					double x = groupFrames[i].X + offsetX;
					double y = groupFrames[i].Y + offsetY;
					Sjgj(graph, componentNodes[i], componentEdges[i], new fhpl(x, y), groupFrames[i]);
				}
			}
			this.hierarchy.TjeK();
			graph.Djb6(compNumber);
		}

		/// <summary>
		/// A grid of 0 returns the value unchanged. Otherwise the value is divided by the grid,
		/// passed through gqw7.d and multiplied back.
		/// </summary>
		private double SnapToGrid(double value)
		{
			double num = this.Xjgu();
			double result;
			bool flag = num == 0.0;
			if (flag)
			{
				result = value;
			}
			else
			{
				result = gqw7.d(value / num) * num;
			}
			return result;
		}

		private klQi hierarchy;

		private dVl0 boundsCalculator;
	}
}

namespace qAP9
{
	public class alzP : IComparable
	{
		/// <summary>
		/// indexFixed starts true, and every width, inset, position and tightness starts at 0.
		/// </summary>
		internal alzP(int index, TlzK grid)
		{
			this.index = index;
			this.grid = grid;
			this.indexFixed = true;
		}

		public virtual int jjg4()
		{
			return this.index;
		}

		internal virtual void zYFj(int value)
		{
			this.index = value;
		}

		/// <summary>
		/// other must be an alzP, or the cast fails. Only index is compared, so equal indexes give
		/// 0 whatever the other values.
		/// </summary>
		public virtual int CompareTo(object other)
		{
			int otherIndex = ((alzP)other).index;
			if (this.index < otherIndex)
			{
				return -1;
			}
			if (this.index == otherIndex)
			{
				return 0;
			}
			return 1;
		}

		public virtual double IYFu()
		{
			return this.minimumWidth;
		}

		/// <summary>
		/// Zero is accepted; only a negative value throws, which leaves the old value in place.
		/// </summary>
		public virtual void vYF3(double value)
		{
			if (value < 0.0)
			{
				throw new ArgumentException("Minimum width must not be negative: " + value.ToString());
			}
			this.minimumWidth = value;
		}

		public virtual double sYF1()
		{
			return this.leftInset;
		}

		public virtual void KYFm(double value)
		{
			if (value < 0.0)
			{
				throw new ArgumentException("Left inset must be non-negative: " + value.ToString());
			}
			this.leftInset = value;
		}

		public virtual double IYF9()
		{
			return this.rightInset;
		}

		public virtual void LYFU(double value)
		{
			if (value < 0.0)
			{
				throw new ArgumentException("Right inset must be non-negative: " + value.ToString());
			}
			this.rightInset = value;
		}

		public virtual double wYFT()
		{
			return this.computedWidth;
		}

		public virtual void aYF0(double value)
		{
			if (value < 0.0)
			{
				throw new ArgumentException("The computed width must be non-negative: " + value.ToString());
			}
			this.computedWidth = value;
		}

		public virtual double MYFv()
		{
			return this.originalWidth;
		}

		public virtual void WYFB(double value)
		{
			if (value < 0.0)
			{
				throw new ArgumentException("The original width must be non-negative: " + value.ToString());
			}
			this.originalWidth = value;
		}

		public virtual double XYFe()
		{
			return this.originalPosition;
		}

		/// <summary>
		/// Positions are not validated and may be negative.
		/// </summary>
		public virtual void CYF2(double value)
		{
			this.originalPosition = value;
		}

		public virtual double IYFi()
		{
			return this.computedPosition;
		}

		public virtual void LYFM(double value)
		{
			this.computedPosition = value;
		}

		public virtual double iYF7()
		{
			return this.tightness;
		}

		/// <summary>
		/// Both 0 and 1 are allowed; any value outside throws and leaves the old value.
		/// </summary>
		public virtual void kYFk(double value)
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new ArgumentException("Tightness value must lie within [0,1]: " + value.ToString());
			}
			this.tightness = value;
		}

		public virtual bool vY95()
		{
			return this.indexFixed;
		}

		public virtual void OY9o(bool value)
		{
			this.indexFixed = value;
		}

		private TlzK grid;

		private double minimumWidth;

		private double leftInset;

		private double rightInset;

		private double computedWidth;

		private double computedPosition;

		private double tightness;

		private double originalWidth;

		private double originalPosition;

		private int index;

		private bool indexFixed;
	}
}
