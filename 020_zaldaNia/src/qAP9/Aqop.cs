using zaldaNia.Algorithms;
using System;

namespace qAP9
{
	/// <summary>
	/// A disjoint forest of rooted trees.
	/// </summary>
	internal class Aqop
	{
		/// <summary>
		/// The underlying graph that models the forest of rooted trees.
		/// </summary>
		internal readonly zaldaNia.Algorithms.Graph bqo9;

		/// <summary>
		/// The sentinel node.
		/// </summary>
		private rAp6 sentinel;

		private readonly zaldaNia.Algorithms.Graph originalGraph;
		private readonly NqCc treeNodeOfNode;
		private readonly NqCc nodeOfTreeNode;
		private readonly NqCc unionOfNode;
		private readonly NqCc unionOfTreeNode;
		private readonly NqCc indexMap;
		private readonly Bqwq treeNodeOfUnion;
		private readonly Bqwq nodeOfUnion;

		/// <summary>
		/// Creates a new instance of forest <see cref="Aqop">from the specified graph.</see>
		/// </summary>
		/// <param name="graph">The original graph.</param>
		/// <param name="unionProvider">The data provider for the modular product graph nodes.</param>
		internal Aqop(zaldaNia.Algorithms.Graph graph, IDataProvider unionProvider)
		{
			this.originalGraph = graph;
			this.bqo9 = new zaldaNia.Algorithms.Graph();
			this.treeNodeOfNode = graph.IjbT();
			this.unionOfNode = graph.IjbT();
			this.nodeOfUnion = new Bqwq();
			this.nodeOfTreeNode = this.bqo9.IjbT();
			this.indexMap = this.bqo9.IjbT();
			this.unionOfTreeNode = this.bqo9.IjbT();
			this.treeNodeOfUnion = new Bqwq();
			this.Build(graph, unionProvider);
		}

		private void Build(zaldaNia.Algorithms.Graph graph, IDataProvider unionProvider)
		{
			this.sentinel = this.bqo9.tjbA();
			oqwb visited;
			gqJh cursor = graph.Vjbm();
			while (cursor.vj5N())
			{
				var node = cursor.qjnJ;
				BqXD union = (BqXD)unionProvider.Get(node);
				this.unionOfNode.Set(node, union);
				this.nodeOfUnion.set_Item(union, node);
				rAp6 treeNode = this.bqo9.tjbA();
				this.treeNodeOfNode.Set(node, treeNode);
				this.nodeOfTreeNode.Set(treeNode, node);
				this.treeNodeOfUnion.set_Item(union, treeNode);
				this.unionOfTreeNode.Set(treeNode, union);
				cursor.fj57();
			}

			visited = new oqwb();
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				var node = nodeCursor.qjnJ;
				BqXD union = (BqXD)unionProvider.Get(node);
				if (union == null || visited.Add(union))
				{
					rAp6 child = (rAp6)this.treeNodeOfNode.Get(node);
					if (union != null)
					{
						BqXD parentUnion = union.gjnb;
						if (parentUnion == null)
						{
							this.bqo9.fjbV(this.sentinel, child);
						}
						while (parentUnion != null)
						{
							if (visited.Add(parentUnion))
							{
								rAp6 parent = (rAp6)this.treeNodeOfUnion.get_Item(parentUnion);
								if (parent == null)
								{
									parent = this.bqo9.tjbA();
									this.treeNodeOfUnion.set_Item(parentUnion, parent);
									this.unionOfTreeNode.Set(parent, parentUnion);
								}
								this.bqo9.fjbV(parent, child);
								parentUnion = parentUnion.gjnb;
								child = parent;
								if (parentUnion == null)
								{
									this.bqo9.fjbV(this.sentinel, child);
								}
							}
							else
							{
								rAp6 parent = (rAp6)this.treeNodeOfUnion.get_Item(parentUnion);
								this.bqo9.fjbV(parent, child);
								break;
							}
						}
					}
					else
					{
						this.bqo9.fjbV(this.sentinel, child);
					}
				}
				nodeCursor.fj57();
			}

			if (this.sentinel.XApW() == 1)
			{
				rAp6 oldSentinel = this.sentinel;
				this.sentinel = this.sentinel.GApt.Target;
				this.bqo9.ejbq(oldSentinel);
			}
			hhlL.AhlD(this.bqo9, new Cqsf(this.sentinel), this.indexMap);
		}

		/// <summary>
		/// Returns the original graph node associated with the given tree node.
		/// </summary>
		/// <param name="treeNode">A node in the graph tree.</param>
		/// <returns>The associated original node, or null if there is none.</returns>
		internal virtual rAp6 a(rAp6 treeNode)
		{
			return (rAp6)this.nodeOfTreeNode.Get(treeNode);
		}

		/// <summary>
		/// Returns the tree node associated with the given original graph node.
		/// </summary>
		/// <param name="node">A node in the original graph.</param>
		/// <returns>The associated tree node.</returns>
		internal virtual rAp6 b(rAp6 node)
		{
			rAp6 treeNode = (rAp6)this.treeNodeOfNode.Get(node);
			if (treeNode == null)
			{
				throw new InvalidOperationException();
			}
			return treeNode;
		}

		/// <summary>
		/// Returns the associated union in the modular product of the given node in graph tree.
		/// </summary>
		/// <param name="treeNode">A node in the graph tree.</param>
		/// <returns>The associated union in the modular product of the given node in graph tree.</returns>
		internal virtual BqXD c(rAp6 treeNode)
		{
			BqXD union = (BqXD)this.unionOfTreeNode.Get(treeNode);
			if ((object)treeNode != (object)this.sentinel && union == null)
			{
				throw new InvalidOperationException();
			}
			return union;
		}

		/// <summary>
		/// Returns the sentinel node in the graph tree.
		/// </summary>
		/// <returns>The sentinel node in the graph tree.</returns>
		internal virtual rAp6 a()
		{
			return this.sentinel;
		}

		/// <summary>
		/// Returns the graph tree.
		/// </summary>
		/// <returns>The graph tree.</returns>
		internal virtual zaldaNia.Algorithms.Graph b()
		{
			return this.bqo9;
		}

		/// <summary>
		/// Returns the field index of the given tree node.
		/// </summary>
		/// <param name="treeNode">A node in the graph tree.</param>
		/// <returns>The field index of the tree node.</returns>
		internal virtual int d(rAp6 treeNode)
		{
			return this.indexMap.GetInt(treeNode);
		}

		/// <summary>
		/// Returns the deepest common ancestor of the specified forest nodes.
		/// </summary>
		/// <param name="first">A forest node.</param>
		/// <param name="second">A forest node.</param>
		/// <returns>The deepest common antecedent.</returns>
		internal virtual Cqo2 a(rAp6 first, rAp6 second)
		{
			return new Cqo2(this, first, second);
		}

		/// <summary>
		/// Returns the previous focus node in the path to the root of the tree.
		/// </summary>
		/// <param name="treeNode">Tree node.</param>
		/// <returns>The previous focus node in the path to the root of the tree.</returns>
		internal virtual rAp6 e(rAp6 treeNode)
		{
			if (treeNode.YAp5() != 0)
			{
				return treeNode.CApn.Source;
			}
			return null;
		}

		internal virtual Cqsf f(rAp6 treeNode)
		{
			return new Cqsf(treeNode.LApb());
		}

		/// <summary>
		/// Releases the node maps created for the computation of the forest.
		/// </summary>
		internal virtual void c()
		{
			this.originalGraph.Djb6(this.treeNodeOfNode);
			this.originalGraph.Djb6(this.unionOfNode);
			this.bqo9.Djb6(this.nodeOfTreeNode);
			this.bqo9.Djb6(this.unionOfTreeNode);
			this.bqo9.Djb6(this.indexMap);
		}

		internal class Cqo2
		{
			private readonly rAp6 first;
			private readonly rAp6 second;
			private rAp6 ancestor;
			private rAp6 firstFocus;
			private rAp6 secondFocus;
			private readonly Aqop forest;

			/// <summary>
			/// Creates a new instance of the deepest common antecedence.
			/// </summary>
			/// <param name="forest">The forest containing the nodes.</param>
			/// <param name="first">A node in the graph tree.</param>
			/// <param name="second">A node in the graph tree.</param>
			internal Cqo2(Aqop forest, rAp6 first, rAp6 second)
			{
				this.forest = forest;
				this.first = first;
				this.second = second;
				this.Compute();
			}

			private void Compute()
			{
				if ((object)this.first == (object)this.second)
				{
					this.ancestor = this.first;
					return;
				}
				rAp6 next = this.first;
				this.firstFocus = next;
				rAp6 next1 = this.second;
				this.secondFocus = next1;
				while ((object)next != (object)next1)
				{
					if (this.forest.d(next) > this.forest.d(next1))
					{
						this.firstFocus = next;
						next = next.CApn.Source;
					}
					else if (this.forest.d(next) < this.forest.d(next1))
					{
						this.secondFocus = next1;
						next1 = next1.CApn.Source;
					}
					else
					{
						this.secondFocus = next1;
						next1 = next1.CApn.Source;
						this.firstFocus = next;
						next = next.CApn.Source;
					}
				}
				this.ancestor = next;
			}

			/// <summary>
			/// Returns the deepest common antecedent.
			/// </summary>
			/// <returns>The deepest common antecedent.</returns>
			public virtual rAp6 b()
			{
				return this.ancestor;
			}

			/// <summary>
			/// Returns the first focus node.
			/// </summary>
			/// <returns>The first focus node.</returns>
			public virtual rAp6 c()
			{
				return this.firstFocus;
			}

			/// <summary>
			/// Returns the second focus node.
			/// </summary>
			/// <returns>The second focus node.</returns>
			public virtual rAp6 d()
			{
				return this.secondFocus;
			}
		}
	}
}
