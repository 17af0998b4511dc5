/*
 * Computes a layering of the graph's nodes and, for each layer, its y range, mean coordinate and
 * extent, so that a node can be given the horizontal band between its nearest occupied
 * neighbouring layers. Analyze must run first. It gives every node a NodeInfo reachable through
 * InfoLookup, passes one LayerList to Rlt9 and then to ElLC, and copies the finished layers into
 * parallel arrays indexed by layer. GetLayerIndex and GetLayerRectangle only read those arrays and
 * layerIndices. NodeInfo, InfoLookup and LayerList are the node-information and layer structures
 * that the two algorithms write into.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// Assigns the nodes of a graph to layers and records the extent of each layer, so that the
	/// area between the neighbouring non-empty layers of a node can be queried.
	/// </summary>
	internal class LayerBoundsAnalyzer
	{
		/// <summary>
		/// Maps each node to its layer index, or to -1 when no layer received the node.
		/// </summary>
		private NqCc layerIndices;
		/// <summary>
		/// Smallest node top among the counted nodes of each layer; incremental nodes are not
		/// counted.
		/// </summary>
		private double[] layerMin;
		private double[] layerMax;
		/// <summary>
		/// Mean EjKF value of the counted nodes per layer; for example, two nodes at 10 and 30 give
		/// 20.
		/// </summary>
		private double[] layerAverages;
		/// <summary>
		/// False for a layer whose nodes are all incremental; GetLayerRectangle skips such layers
		/// when it looks for neighbours.
		/// </summary>
		private bool[] layerHasNodes;
		private double[] layerExtents;
		/// <summary>
		/// Gap kept between a node's band and its neighbouring layers, and part of the margin
		/// around the graph bounds.
		/// </summary>
		private readonly double spacing;

		internal LayerBoundsAnalyzer(double spacing)
		{
			this.spacing = spacing;
		}

		/// <summary>
		/// Assigns the nodes of the given graph to layers and computes the bounds of each layer.
		/// Group nodes, incremental nodes and some edges are hidden while the layers are computed;
		/// the graph is restored afterwards.
		/// </summary>
		/// <param name="graph"> the graph that is to be analysed </param>
		/// <param name="grouping"> the grouping information of the graph </param>
		public virtual void Analyze(LqyC graph, klQi grouping)
		{
			this.layerIndices = uhOT.chOk();
			DqDb graphBounds = graph.Njax();
			NqCc nodeInfos = uhOT.chOk();
			XqXT edgeInfos = uhOT.ahOd();
			pVhg lookup = new InfoLookup(nodeInfos, edgeInfos);

			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				// Every node starts at -1, so a node that no layer receives still answers -1 from
				// GetLayerIndex.
				this.layerIndices.SetInt(nodes.qjnJ, -1);

				// A null kind makes the NodeInfo constructor fall back to Rl8D.hlI2.YlIb;
				// Layer.Add later casts these infos to IMutableInfo, so every node needs one.
				oVhv info = new NodeInfo(null, null, null);
				nodeInfos.Set(node, info);
			}

			TVhJ layers = new LayerList(lookup);
			IDataProvider incrementalNodes = graph.ijb7(wAnP.xAnp);
			chOO hider = new chOO(graph);
			Cqsf hiddenIncrementalNodes = new Cqsf();

			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				// Group nodes are hidden for the whole analysis; incremental nodes are hidden as
				// well but are also collected so they can be handed back after the first pass.
				if (grouping.vYUD(node))
				{
					hider.xjbP(node);
				}
				else if (incrementalNodes.GetBool(node))
				{
					hiddenIncrementalNodes.Add(node);
					hider.xjbP(node);
				}
			}
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				// Only edges for which gAy7 is true are hidden before Rlt9 runs.
				if (!edge.gAy7())
				{
					continue;
				}
				hider.xjbP(edge);
			}
			Rlt9 layerer = new Rlt9();
			// Rlt9 is given 30 through jY3V before it fills the layers.
			layerer.jY3V(30);
			layerer.qjrj(graph, layers, lookup);

			// Only the collected incremental nodes are passed to vY6M; the hidden group nodes are
			// not.
			hider.vY6M(hiddenIncrementalNodes, true);

			IDataProvider edgeFilter = graph.ijb7(wAnP.nAn9);
			// Before ElLC runs, edges with gAy7 are hidden again, together with edges that the
			// nAn9 provider marks false; when nAn9 is not registered, that provider excludes
			// nothing.
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (edge.gAy7() || (edgeFilter != null && !edgeFilter.GetBool(edge)))
				{
					hider.xjbP(edge);
				}
			}

			// The incremental-node provider is registered under UlIR only for the ElLC call and
			// removed right after it.
			graph.ujeh(Rl8D.UlIR, incrementalNodes);
			new ElLC(new hlS6(null)).qjrj(graph, layers, lookup);
			graph.Ijbk(Rl8D.UlIR);

			this.layerMin = new double[layers.Size()];
			this.layerMax = new double[layers.Size()];
			this.layerExtents = new double[layers.Size()];
			this.layerAverages = new double[layers.Size()];
			this.layerHasNodes = new bool[layers.Size()];
			// Each layer's min starts from the graph bounds' sjsb value and its max from ojsB. A
			// layer without counted nodes keeps these starting values.
			for (int layer = 0; layer < layers.Size(); layer++)
			{
				UVhs current = layers.Hjgy(layer);
				this.layerMin[layer] = graphBounds.sjsb();
				this.layerMax[layer] = graphBounds.ojsB();
				int count = 0;
				for (gqJh members = current.fj5h.iqsw(); members.vj5N(); members.fj57())
				{
					rAp6 node = members.qjnJ;
					// Incremental nodes still get a layer index and widen the extent through their
					// Cjap size, but they stay out of the mean and the min and max.
					this.layerExtents[layer] = Math.Max(this.layerExtents[layer], graph.Cjap(node));
					this.layerIndices.SetInt(node, layer);

					if (incrementalNodes.GetBool(node))
					{
						continue;
					}
					count++;
					this.layerAverages[layer] += graph.EjKF(node);
					this.layerMin[layer] = Math.Min(this.layerMin[layer], graph.rjaO(node));
					this.layerMax[layer] = Math.Max(this.layerMax[layer], graph.rjaO(node) + graph.Cjap(node));
					this.layerExtents[layer] = Math.Max(this.layerExtents[layer], this.layerMax[layer] - this.layerMin[layer]);
				}

				if (count > 0)
				{
					this.layerHasNodes[layer] = true;
					// Dividing by count turns the summed EjKF values into their mean; count is
					// never zero here.
					this.layerAverages[layer] /= count;
				}
			}
			// Undoes the hiding only after all layer data has been read.
			hider.xY6i();
		}

		/// <summary>
		/// Returns the index of the layer the given node belongs to. </summary>
		/// <param name="node"> the node whose layer index should be returned </param>
		/// <returns> the index of the layer, or -1 if the node has no layer </returns>
		public virtual int GetLayerIndex(rAp6 node)
		{
			return this.layerIndices.GetInt(node);
		}

		/// <summary>
		/// Returns the area that is available to the given node between its neighbouring
		/// non-empty layers.
		/// </summary>
		/// <param name="node"> the node whose area is requested </param>
		/// <param name="graph"> the layout graph to work on </param>
		/// <param name="consideredNodes"> the nodes that determine the graph bounds, or null for all nodes </param>
		/// <returns> the available area, or null if the node has no layer </returns>
		internal virtual vAxE GetLayerRectangle(rAp6 node, LqyC graph, System.Collections.Generic.ISet<object> consideredNodes)
		{
			int layer = this.layerIndices.GetInt(node);
			// Nodes that no layer received have no band.
			if (layer < 0)
			{
				return null;
			}

			DqDb bounds = this.GetGraphBounds(graph, node, consideredNodes);
			double lower = bounds.ojsB();
			// Without an occupied layer before it, the band starts at the padded graph bounds.
			double lowerAverage = bounds.ojsB();
			// Searches back for the nearest layer with counted nodes; empty layers in between are
			// skipped.
			for (int previous = layer - 1; previous >= 0; previous--)
			{
				if (this.layerHasNodes[previous])
				{
					lower = this.layerMax[previous] + this.spacing;
					lowerAverage = this.layerAverages[previous];
					break;
				}
			}

			double upper = bounds.sjsb();
			double upperAverage = bounds.sjsb();
			// Searches forward for the nearest layer with counted nodes. For example, a previous
			// layer max of 50, a next layer min of 200 and a spacing of 10 give lower 60 and upper
			// 190.
			for (int next = layer + 1; next < this.layerHasNodes.Length; next++)
			{
				if (this.layerHasNodes[next])
				{
					upper = this.layerMin[next] - this.spacing;
					upperAverage = this.layerAverages[next];
					break;
				}
			}

			// When the node does not fit between the spaced layer edges, the band falls back to
			// the space between the two layer means.
			if (upper - lower <= graph.Cjap(node))
			{
				if (upperAverage - lowerAverage > graph.Cjap(node))
				{
					return new vAxE(bounds.X, lowerAverage, bounds.Aj2A, upperAverage - lowerAverage);
				}

				// The band has the node's own size and is centred between the two means. For means
				// 100 and 120 and size 30: offset = (100 - 120 + 30) / 2 = 5, so y = 95 and the
				// band is 95 to 125, centred on 110.
				double offset = (lowerAverage - upperAverage + graph.Cjap(node)) * 0.5;
				return new vAxE(bounds.X, lowerAverage - offset, bounds.Aj2A, graph.Cjap(node));
			}
			// The band always spans the full width of the padded graph bounds.
			return new vAxE(bounds.X, lower, bounds.Aj2A, upper - lower);
		}

		private DqDb GetGraphBounds(LqyC graph, rAp6 node, System.Collections.Generic.ISet<object> consideredNodes)
		{
			// The node's own size widens the margin, so the band has room for the node beyond the
			// outermost nodes.
			Bhm5 size = graph.Hja9(node);

			bool found = false;
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				// A null set means all nodes count; an empty set leads to the fallback at the end.
				if (consideredNodes != null && !consideredNodes.Contains(nodes.qjnJ))
				{
					continue;
				}
				eAYX box = graph.OjLx(nodes.qjnJ);
				minX = Math.Min(minX, box.X);
				minY = Math.Min(minY, box.Y);
				maxX = Math.Max(maxX, box.X + box.Aj2A);
				maxY = Math.Max(maxY, box.Y + box.Vj2V);
				found = true;
			}
			if (found)
			{
				// Each side is padded by spacing + 100 + the node size. For nodes spanning x 0 to
				// 200, spacing 10 and width 30: X = -140 and the width is 200 + 280 = 480.
				return new DqDb(minX - this.spacing - size.Width - 100, minY - this.spacing - size.Height - 100, maxX - minX + 2 * (this.spacing + 100 + size.Width), maxY - minY + 2 * (this.spacing + 100 + size.Height));
			}
			// With no node considered, the bounds are just the node's size at the origin.
			return new DqDb(0, 0, size.Width, size.Height);
		}

		/// <summary>
		/// The common base of the information objects stored for the nodes.
		/// </summary>
		private abstract class NodeInfoBase : LayerBoundsAnalyzer.IMutableInfo
		{
			/// <summary>
			/// Set by Layer.Add; JjgX reads it, so JjgX needs SetLayer to have run first.
			/// </summary>
			internal UVhs layer;
			internal int position;
			internal readonly llfP context;

			internal NlyK descriptor;

			internal rAp6 representative;

			internal NodeInfoBase(llfP context, NlyK descriptor)
			{
				this.context = context;
				this.descriptor = descriptor;
			}

			/// <summary>
			/// The default kind; NodeInfo overrides it with its own kind.
			/// </summary>
			public virtual object gjgs()
			{
				return Rl8D.hlI2.YlIb;
			}

			public abstract HierarchicNodeType Vjgk();

			public NlyK qjgI()
			{
				return this.descriptor;
			}

			public llfP UjgD()
			{
				return this.context;
			}

			/// <summary>
			/// Members that throw NotSupportedException are not supported by these infos, so
			/// callers must not use them here.
			/// </summary>
			public virtual zaldaNia.Algorithms.Edge Yjgo()
			{
				throw new System.NotSupportedException();
			}

			public virtual void a(zaldaNia.Algorithms.Edge edge)
			{
				throw new System.NotSupportedException();
			}

			public virtual rAp6 ujgg()
			{
				throw new System.NotSupportedException();
			}

			public virtual void a(rAp6 node)
			{
				throw new System.NotSupportedException();
			}

			/// <summary>
			/// Goes through Layer.jjg4, which first renumbers the layers when they are marked
			/// dirty.
			/// </summary>
			public virtual int JjgX()
			{
				return this.layer.jjg4();
			}

			public virtual rAp6 Cjgr()
			{
				return null;
			}

			public virtual int GjgK()
			{
				return this.position;
			}

			public virtual void SetLayer(UVhs value)
			{
				this.layer = value;
			}

			public virtual void SetPosition(int value)
			{
				this.position = value;
			}

			public virtual TVhJ HjgL()
			{
				return null;
			}

			public virtual object Jjgd()
			{
				return null;
			}

			public virtual rAp6 kjge()
			{
				return this.representative;
			}

			public virtual void SetRepresentative(rAp6 value)
			{
				this.representative = value;
			}

			public virtual HhGx ljgM()
			{
				return null;
			}

			public virtual HhGx rjgv(zaldaNia.Algorithms.Edge edge)
			{
				throw new System.NotSupportedException();
			}

			public virtual void xjgB(HhGx cell)
			{
				throw new System.NotSupportedException();
			}

			public virtual int DjgN()
			{
				return 0;
			}

			public virtual zh1E ejg2(int side)
			{
				return null;
			}

			public virtual zh1E qjgb(int side, eAYX bounds)
			{
				throw new System.NotSupportedException();
			}

			public virtual void SetDescriptor(NlyK value)
			{
				this.descriptor = value;
			}
		}

		/// <summary>
		/// The information stored for a normal node.
		/// </summary>
		private class NodeInfo : LayerBoundsAnalyzer.NodeInfoBase
		{
			/// <summary>
			/// Created on the first rjgv call; xjgB uses it without a null check, so it needs a
			/// prior rjgv.
			/// </summary>
			internal qqOh adjacentEdges;
			/// <summary>
			/// One cached entry per side index 0 to 3, created on demand by qjgb.
			/// </summary>
			internal zh1E[] sideOffsets;

			internal readonly Rl8D.hlI2 kind;

			internal NodeInfo(llfP context, NlyK descriptor, Rl8D.hlI2 kind) : base(context, descriptor)
			{
				if (kind == null)
				{
					kind = Rl8D.hlI2.YlIb;
				}
				this.kind = kind;
			}

			public override object gjgs()
			{
				return this.kind;
			}

			public override HierarchicNodeType Vjgk()
			{
				return HierarchicNodeType.Normal;
			}

			public override HhGx ljgM()
			{
				if (this.adjacentEdges == null)
				{
					return null;
				}
				return this.adjacentEdges.kqOD;
			}

			public override HhGx rjgv(zaldaNia.Algorithms.Edge edge)
			{
				if (this.adjacentEdges == null)
				{
					this.adjacentEdges = new qqOh();
				}
				// Adds the edge and returns its cell, which xjgB can later remove.
				return this.adjacentEdges.XqOG(edge);
			}

			public override void xjgB(HhGx cell)
			{
				this.adjacentEdges.WqOM(cell);
			}

			public override int DjgN()
			{
				if (this.adjacentEdges == null)
				{
					return 0;
				}
				return this.adjacentEdges.Count;
			}

			public override zh1E qjgb(int side, eAYX bounds)
			{
				if (this.sideOffsets == null)
				{
					this.sideOffsets = new zh1E[4];
				}
				// Each side is built only once. Later calls return the cached entry even when they
				// pass other bounds, and an index outside 0 to 3 fails on the array.
				if (this.sideOffsets[side] == null)
				{
					switch (side)
					{
						// Sides 0 and 2 take Aj2A as second argument and sides 1 and 3 take Vj2V;
						// the third argument is 0, Aj2A, Vj2V and 0 for sides 0 to 3.
						case 0:
							this.sideOffsets[side] = new zh1E(0, bounds.Aj2A, 0);
							break;
						case 1:
							this.sideOffsets[side] = new zh1E(0, bounds.Vj2V, bounds.Aj2A);
							break;
						case 2:
							this.sideOffsets[side] = new zh1E(0, bounds.Aj2A, bounds.Vj2V);
							break;
						case 3:
							this.sideOffsets[side] = new zh1E(0, bounds.Vj2V, 0);
							break;
					}
				}
				return this.sideOffsets[side];
			}

			public override zh1E ejg2(int side)
			{
				// Returns null until qjgb has created the array.
				if (this.sideOffsets == null)
				{
					return null;
				}
				return this.sideOffsets[side];
			}
		}

		/// <summary>
		/// Looks up the information objects of nodes and edges. </summary>
		private sealed class InfoLookup : pVhg
		{
			internal NqCc nodeInfos;
			internal XqXT edgeInfos;
			public InfoLookup(NqCc nodeInfos, XqXT edgeInfos)
			{
				this.nodeInfos = nodeInfos;
				this.edgeInfos = edgeInfos;
			}

			public EqhX Ajgf(zaldaNia.Algorithms.Edge edge)
			{
				return (EqhX)edgeInfos.Get(edge);
			}

			public oVhv rjgw(rAp6 node)
			{
				return (oVhv)nodeInfos.Get(node);
			}
		}

		/// <summary>
		/// A list of layers that keeps the layer index and position of each node up to date. </summary>
		private sealed class LayerList : TVhJ
		{
			internal readonly System.Collections.Generic.IList<object> layers;
			internal readonly pVhg lookup;
			/// <summary>
			/// Set when a layer is inserted or removed before the end. Stored indices of later
			/// layers stay stale until jjg4 triggers UpdateIndices.
			/// </summary>
			internal bool indicesDirty;
			/// <summary>
			/// Creates an empty list of layers. </summary>
			/// <param name="lookup"> the lookup for the information objects of the nodes </param>
			internal LayerList(pVhg lookup)
			{
				this.layers = new Lqf3();
				this.lookup = lookup;
			}

			public TVhJ DjgZ()
			{
				return new LayerList(this.lookup);
			}

			public UVhs Hjgy(int index)
			{
				return (UVhs)this.layers[index];
			}

			public UVhs HjgS(olD3 type, int index)
			{
				// An index below the count inserts and shifts the later layers, an index equal to
				// the count appends, and a larger one throws.
				if (this.layers.Count > index)
				{
					Layer inserted = new Layer(this, (sbyte)type, index);
					this.layers.Insert(index, inserted);
					this.indicesDirty = true;
					return inserted;
				}
				if (this.layers.Count == index)
				{
					Layer appended = new Layer(this, (sbyte)type, index);
					this.layers.Add(appended);
					return appended;
				}
				throw new System.IndexOutOfRangeException();
			}

			public void Remove(int index)
			{
				// Removing the last layer shifts no other layer, so no renumbering is needed.
				if (index < this.layers.Count - 1)
				{
					this.indicesDirty = true;
				}
				((Layer)mqf8.a(this.layers, index)).index = -1;
			}

			public int Size()
			{
				return this.layers.Count;
			}

			internal void UpdateIndices()
			{
				if (this.indicesDirty)
				{
					for (int i = 0; i < this.layers.Count; i++)
					{
						((Layer)this.layers[i]).index = i;
					}
					this.indicesDirty = false;
				}
			}

			internal sealed class Layer : UVhs
			{
				internal int index;
				private readonly LayerList owner;
				internal Cqsf nodes;
				internal sbyte type;
				internal Phhn edges;
				public void Remove()
				{
					if (this.index < 0)
					{
						throw new System.InvalidOperationException();
					}
					owner.Remove(this.jjg4());
				}

				public Layer(LayerList owner, sbyte type, int index)
				{
					this.owner = owner;
					this.nodes = new Cqsf();
					this.edges = new Phhn();
					this.index = index;
					this.type = type;
				}

				public void Add(rAp6 node)
				{
					IMutableInfo info = (IMutableInfo)owner.lookup.rjgw(node);
					info.SetLayer(this);
					// Position is the count before adding, so nodes get positions 0, 1, 2 and so
					// on in order of addition.
					info.SetPosition(this.nodes.Count);
					this.nodes.Add(node);
				}

				public int jjg4()
				{
					if (owner.indicesDirty)
					{
						owner.UpdateIndices();
					}
					return this.index;
				}

				public zhHu pjgQ()
				{
					return null;
				}

				public void Yjgz(zhHu value)
				{
				}

				public Cqsf Qj5H()
				{
					return this.nodes;
				}

				public olD3 Vjgk()
				{
					return (olD3) this.type;
				}

				public void Nj5A(qqOh order)
				{
					// The new order must hold exactly as many nodes as the layer.
					if (order.Count != this.nodes.Count)
					{
						throw new ArgumentException();
					}
					HhGx source = order.kqOD;
					HhGx target = this.nodes.kqOD;
					// Writes the new order into the existing cells and renumbers each node's
					// position to match.
					for (int position = 0; source != null; position++)
					{
						rAp6 node = (rAp6)source.AhGX;
						target.AhGX = node;
						((IMutableInfo)owner.lookup.rjgw(node)).SetPosition(position);
						source = source.ShGg();
						target = target.ShGg();
					}
				}

				public void Remove(rAp6 node)
				{
					int position = 0;
					// Drops the matching cell and gives the remaining nodes consecutive positions
					// from 0.
					for (HhGx cell = this.nodes.kqOD; cell != null; cell = cell.ShGg())
					{
						rAp6 current = (rAp6) cell.AhGX;
						if (current == node)
						{
							this.nodes.WqOM(cell);
							continue;
						}
						((IMutableInfo)owner.lookup.rjgw(current)).SetPosition(position);
						position++;
					}
				}

				public qqOh Nj5V()
				{
					return this.edges;
				}

				public void cj5q(zaldaNia.Algorithms.Edge edge)
				{
					this.edges.Add(edge);
				}
			}
		}
		/// <summary>
		/// The setters through which Layer updates node infos; every info the lookup returns must
		/// implement it.
		/// </summary>
		private interface IMutableInfo : oVhv
		{
			void SetLayer(UVhs value);
			void SetPosition(int value);
			void SetRepresentative(rAp6 value);
			void SetDescriptor(NlyK value);
			HhGx rjgv(zaldaNia.Algorithms.Edge edge);
			void xjgB(HhGx cell);
		}
	}
}
