namespace qAP9
{
	using System;

	using zaldaNia.Algorithms;
	using zaldaNia.Algorithms.Util;

	/// <summary>
	/// Internal helper class that holds the node infos of a graph and the infos of the node pairs
	/// between which forces act.
	/// </summary>
	internal class bVXY
	{
		/// <summary>
		/// Creates a new topology that holds information about the given graph.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="margin">the margin that is added to the width and the height of each node</param>
		/// <param name="circularNodes">a map that marks the nodes that are handled as circles</param>
		internal bVXY(LqyC graph, double margin, IDataProvider circularNodes)
		{
			this.graph = graph;
			this.edgeInfoCount = 0;
			this.edgeInfos = new Lqf3(graph.qAm8() * 4);
			this.nodeInfos = new hVXE[graph.qAm8()];
			this.movableNodeInfos = new Lqf3(graph.qAm8());
			this.allNodeInfos = new qqOh();

			IDataProvider fixedNodes = graph.ijb7(plWg.slW5);
			gqJh nc = graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 v = nc.qjnJ;
				bool isFixed = fixedNodes != null && fixedNodes.GetBool(v);
				bool isCircular = circularNodes != null && circularNodes.GetBool(v);
				hVXE nodeInfo = new hVXE(v, isFixed, graph.QjaU(v), margin, isCircular);
				if (!isFixed)
				{
					this.movableNodeInfos.Add(nodeInfo);
				}
				this.nodeInfos[v.mApJ()] = nodeInfo;
				this.allNodeInfos.Add(nodeInfo);
				nc.fj57();
			}
		}

		/// <summary>
		/// Returns the graph.
		/// </summary>
		/// <returns>the graph</returns>
		public virtual LqyC Graph => this.graph;

		/// <summary>
		/// Returns the center point of the given node.
		/// </summary>
		/// <param name="v">the node</param>
		/// <returns>the center point of the node</returns>
		public virtual fhpl a(rAp6 v)
		{
			return b(v).i();
		}

		/// <summary>
		/// Returns the node info object for the given node.
		/// </summary>
		/// <param name="v">the node</param>
		/// <returns>the node info object</returns>
		public virtual hVXE b(rAp6 v)
		{
			return this.a(v.mApJ());
		}

		/// <summary>
		/// Returns the node info object for the i-th node.
		/// </summary>
		/// <param name="i">the index of the node info object</param>
		/// <returns>the node info object</returns>
		public virtual hVXE a(int i)
		{
			return this.nodeInfos[i];
		}

		/// <summary>
		/// Returns a copy of all node info objects.
		/// </summary>
		/// <returns>an array with all node info objects</returns>
		public virtual hVXE[] b()
		{
			hVXE[] result = new hVXE[this.nodeInfos.Length];
			Array.Copy(this.nodeInfos, 0, result, 0, this.nodeInfos.Length);
			return result;
		}

		/// <summary>
		/// Resets the forces of all nodes, then adds the force of each edge info that connects at least
		/// one movable node to both of its nodes.
		/// </summary>
		/// <returns>the sum of forces</returns>
		public virtual double c()
		{
			double totalForce = 0.0f;

			for (int i = 0; i < this.nodeInfos.Length; i++)
			{
				nodeInfos[i].d();
			}

			for (int i = 0; i < this.edgeInfoCount; i++)
			{
				iVo6 info = (iVo6) edgeInfos.get_Item(i);
				hVXE node1 = info.d();
				hVXE node2 = info.e();

				if (node2.l() && node1.l())
				{
					continue;
				}
				double repulsionForce = info.BjeZ();

				node1.a(repulsionForce);
				node2.a(repulsionForce);

				totalForce += repulsionForce;
			}
			return totalForce;
		}

		/// <summary>
		/// Returns the i-th edge info object.
		/// </summary>
		/// <param name="i">the index of the edge info object</param>
		/// <returns>the edge info object</returns>
		public virtual iVo6 b(int i)
		{
			return (iVo6) edgeInfos.get_Item(i);
		}

		/// <summary>
		/// Returns the number of nodes in this topology.
		/// </summary>
		/// <returns>the number of nodes</returns>
		public virtual int d()
		{
			return this.nodeInfos.Length;
		}

		/// <summary>
		/// Returns the number of edge infos in use.
		/// </summary>
		/// <returns>the number of edge infos</returns>
		public virtual int e()
		{
			return this.edgeInfoCount;
		}

		/// <summary>
		/// Returns a list of the infos of all nodes that are not fixed.
		/// </summary>
		/// <returns>a list of all movable node infos</returns>
		public virtual Lqf3 f()
		{
			return this.movableNodeInfos;
		}

		/// <summary>
		/// Returns a list of all nodes in this topology.
		/// </summary>
		/// <returns>a list of all nodes</returns>
		public virtual qqOh g()
		{
			return this.allNodeInfos;
		}

		/// <summary>
		/// Adds a new edge info connecting the two given nodes.
		/// </summary>
		/// <param name="node1">the first node</param>
		/// <param name="node2">the second node</param>
		/// <returns>the newly added edge info</returns>
		public virtual iVo6 a(hVXE node1, hVXE node2)
		{
			iVo6 info;

			if (this.edgeInfoCount >= this.edgeInfos.get_Count())
			{
				info = new iVo6(node1, node2);
				this.edgeInfos.Add(info);
			}
			else
			{
				info = (iVo6) this.edgeInfos.get_Item(this.edgeInfoCount);
				info. a(node1);
				info.b(node2);
			}
			this.edgeInfoCount++;
			node1.a(info);
			node2.a(info);
			return info;
		}

		/// <summary>
		/// Writes the current centers of all movable nodes back to the graph.
		/// </summary>
		public virtual void BjeZ()
		{
			for (int j = 0; j < movableNodeInfos.get_Count(); j++)
			{
				hVXE nodeInfo = (hVXE) movableNodeInfos.get_Item(j);
				graph.djKu(nodeInfo.a(), nodeInfo.k(), nodeInfo.j());
			}
		}

		/// <summary>
		/// Clears node and edge infos.
		/// </summary>
		public virtual void i()
		{
			this.edgeInfoCount = 0;
			for (int j = 0; j < this.nodeInfos.Length; j++)
			{
				hVXE n = this.nodeInfos[j];
				n.g();
			}
		}

		private readonly LqyC graph;
		private readonly hVXE[] nodeInfos;
		private readonly qqOh allNodeInfos;
		private Lqf3 edgeInfos;
		private Lqf3 movableNodeInfos;
		private int edgeInfoCount;

	}

}
