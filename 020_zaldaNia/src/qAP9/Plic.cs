/*
 * Routes a partition's queries and cell events through one object that also owns the obstacle
 * registry and the extensions. IYqP is the setup step: it stores the configuration, derives the
 * largest per-edge distance, subscribes to the partition when it is an El2D, initialises the BliK
 * extensions, and then hands the obstacles and a padded box to the partition. Cell callbacks reach
 * the extensions in reverse registration order. rjb3 undoes this, so calls that need the
 * configuration require a new IYqP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9 
{
	public class Plic: kl2a, El2D, nliJ 
	{
	
		private readonly Cl2s partition;
		/// <summary>
		/// Holds nliJ listeners; only entries that are also BliK get the ijNa and ajeM calls.
		/// </summary>
		private readonly IList<object> extensions;
		private readonly Bqwq obstacleMap;
		private readonly Lqf3 obstacles;
		private QlNU configuration;
		/// <summary>
		/// Largest KjNz over all edges, cached by IYqP for the MAXY objects built in ijNw.
		/// </summary>
		private double maxEdgeDistance;

		public Plic(Cl2s partition) 
		{
			this.partition = partition;
			obstacles = new Lqf3();
			extensions = new Lqf3();
			obstacleMap = new Bqwq();
		}

		protected internal virtual Cl2s Ujc9() 
		{
			return partition;
		}

		public virtual void IYqV(nliJ extension) 
		{
			extensions.Add(extension);
		}

		public virtual void IYqq(nliJ extension) 
		{
			extensions.Remove(extension);
		}

		public virtual void IYqP(QlNU config) 
		{
			configuration = config;
			// Must follow the assignment above because ComputeMaxEdgeDistance reads configuration.
			maxEdgeDistance = ComputeMaxEdgeDistance();
			if (partition is El2D) 
			{
				((El2D)partition).IYqV(this);
			}

			for (int i = 0; i < extensions.Count; i++) 
			{
				if (extensions[i] is BliK) 
				{
					((BliK)extensions[i]).ijNa(config, this);
				}
			}
			// The box is computed after the extensions ran, so it covers the obstacle list as it
			// stands now, and that same list goes to the partition.
			vAxE bounds = oYlh(config.XjKM, obstacles);
			partition.IYqP(obstacles, bounds);
		}

		/// <summary>
		/// Box of the nodes, the edges outside the Hjkq set and every obstacle, widened by eYlR on
		/// each side; e.g. a box at (0,0) of 200 by 100 with margin 110 becomes (-110,-110) of 420
		/// by 320.
		/// </summary>
		internal virtual vAxE oYlh(LqyC graph, IList<object> obstacleList) 
		{
			Phhn includedEdges = new Phhn();
			eAsJ edgeSet = configuration.Hjkq();
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N()) 
			{
				Edge edge = edgeCursor.SjnK;
				if (!edgeSet.fjbI(edge)) 
				{
					includedEdges.Add(edge);
				}
				edgeCursor.fj57();
			}
			DqDb bounds = VlAI.qlVj(graph, graph.Vjbm(), includedEdges.thhs());
			IEnumerator enumerator = obstacleList.GetEnumerator();
			while (enumerator.MoveNext()) 
			{
				YlMA obstacle = (YlMA)enumerator.Current;
				vAxE obstacleBounds = obstacle.hj80();
				DqDb rectangle = new DqDb(obstacleBounds.X, obstacleBounds.Y, obstacleBounds.Width, obstacleBounds.Height);
				// bounds is both input and output, so each obstacle rectangle is folded into the
				// running box.
				DqDb.zqDM(bounds, rectangle, bounds);
			}
			double margin = eYlR();
			return new vAxE(bounds.X - margin, bounds.Y - margin, bounds.Aj2A + 2.0 * margin, bounds.Vj2V + 2.0 * margin);
		}

		/// <summary>
		/// Starts at Ojky and grows to the largest value of the Hjkq edges and of any node inset
		/// side, then adds 100; e.g. Ojky 5, edge maximum 10 and inset maximum 20 give 120.
		/// </summary>
		internal virtual double eYlR() 
		{
			LqyC graph = configuration.XjKM;
			bALm layoutData = configuration.AjcI;
			double margin = layoutData.Ojky();
			eAsJ edgeSet = configuration.Hjkq();
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N()) 
			{
				Edge edge = edgeCursor.SjnK;
				if (edgeSet.fjbI(edge)) 
				{
					qAKz edgeData = layoutData.Ljk0(edge);
					margin = Math.Max(margin, edgeData.ljNy());
					margin = Math.Max(margin, edgeData.ajN4());
				}
				edgeCursor.fj57();
			}
			// Without a provider under this key only edge values count; nodes with no insets entry
			// are skipped.
			IDataProvider nodeInsetsMap = graph.ijb7(Wlql.LlqP);
			if (nodeInsetsMap != null) 
			{
				gqJh nodeCursor = graph.Vjbm();
				while (nodeCursor.vj5N()) 
				{
					rAp6 node = nodeCursor.qjnJ;
					Wlql insets = (Wlql)nodeInsetsMap.Get(node);
					if (insets != null) 
					{
						margin = Math.Max(margin, insets.ilqY);
						margin = Math.Max(margin, insets.ilqO);
						margin = Math.Max(margin, insets.Mlq3);
						margin = Math.Max(margin, insets.plqu);
					}
					nodeCursor.fj57();
				}
			}
			return margin + 100.0;
		}

		public virtual IList<object> tYqu(wlMu cell) 
		{
			return partition.tYqu(cell);
		}

		/// <summary>
		/// Keeps only the data of obstacles in the cell whose data is an rAp6; a null list, or one
		/// for which mqf8.b is true, yields an empty result.
		/// </summary>
		public virtual IList<object> bYlG(wlMu cell) 
		{
			IList<object> cellObstacles = partition.HYq3(cell);
			Lqf3 nodes = new Lqf3();
			if (cellObstacles != null && !mqf8.b<object>(cellObstacles)) 
			{
				for (int i = 0; i < cellObstacles.Count; i++) 
				{
					YlMA obstacle = (YlMA)cellObstacles[i];
					if (obstacle.tYlv() is rAp6) 
					{
						nodes.Add(obstacle.tYlv());
					}
				}
			}
			return nodes;
		}

		public virtual IList<object> HYq3(wlMu cell) 
		{
			return partition.HYq3(cell);
		}

		public virtual IList<object> kYqO(rAp6 node) 
		{
			YlMA obstacle = (YlMA)obstacleMap[node];
			if (obstacle != null) 
			{
				return partition.kYqO(obstacle);
			}
			throw new ArgumentException("Unknown node");
		}

		public virtual IList<object> kYqO(vAxE rectangle) 
		{
			return ((kl2a)partition).kYqO(rectangle);
		}

		public virtual vAxE hj80() 
		{
			return partition.hj80();
		}

		/// <summary>
		/// Runs roughly opposite to IYqP: extensions first, then the partition subscription and the
		/// Hjkq set, then local state, and the partition last.
		/// </summary>
		public virtual void rjb3() 
		{
			for (int i = 0; i < extensions.Count; i++) 
			{
				if (extensions[i] is BliK) 
				{
					((BliK)extensions[i]).ajeM();
				}
			}
			if (partition is El2D) 
			{
				((El2D)partition).IYqq(this);
			}
			configuration.Hjkq().NjeW();
			configuration = null;
			obstacleMap.Clear();
			obstacles.Clear();
			partition.rjb3();
		}

		public virtual void tjNZ(wlMu cell, IList<object> parts) 
		{
			for (int i = extensions.Count - 1; i >= 0; i--) 
			{
				((nliJ)extensions[i]).tjNZ(cell, parts);
			}
		}

		public virtual void YjND(wlMu cell) 
		{
			for (int i = extensions.Count - 1; i >= 0; i--) 
			{
				((nliJ)extensions[i]).YjND(cell);
			}
		}

		public virtual void sjN8(wlMu cell) 
		{
			for (int i = extensions.Count - 1; i >= 0; i--) 
			{
				((nliJ)extensions[i]).sjN8(cell);
			}
		}

		public virtual void ijNw(wlMu cell) 
		{
			// MAXY is attached before the extensions are notified, so they already see it on the
			// cell.
			cell.lYld(new MAXY(cell, maxEdgeDistance, configuration.AjcI.mjkI));
			for (int i = extensions.Count - 1; i >= 0; i--) 
			{
				((nliJ)extensions[i]).ijNw(cell);
			}
		}

		/// <summary>
		/// Returns 0 for a graph without edges; unlike eYlR this scans every edge, not only the
		/// Hjkq set.
		/// </summary>
		private double ComputeMaxEdgeDistance() {
			double max = 0.0;
			bALm layoutData = configuration.AjcI;
			fqJR edgeCursor = configuration.XjKM.kjac.thhs();
			while (edgeCursor.vj5N()) {
				Edge edge = edgeCursor.SjnK;
				max = Math.Max(max, layoutData.Ljk0(edge).KjNz());
				edgeCursor.fj57();
			}
			return max;
		}

		/// <summary>
		/// Each call appends a new obstacle to the list, while the map entry under data is assigned
		/// this obstacle.
		/// </summary>
		public virtual YlMA uYlP(vAxE bounds, object data) {
			YlMA obstacle = new YlMA(bounds, data);
			obstacleMap[data] = obstacle;
			obstacles.Add(obstacle);
			return obstacle;
		}

		public virtual YlMA IYlj(object data) {
			return (YlMA)obstacleMap[data];
		}
	}
}
