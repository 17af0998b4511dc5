using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Calculates layouts of a graph with several layout algorithms, compares the
	/// results and keeps the best one.
	/// </summary>
	public class nhPx
	{
		private sbyte _nodeTypeHandlingPolicy;
		private sbyte _legalNodeTypePolicy;
		private UqJ3 _optimalLayouter;
		private int _layouterCount;
		private IList<object> _layoutAlgorithms;
		private bool _copyGraphPerTask = true;
		private int _minimumClusterSize = 5;
		private int _maximumClusterSize = 10;
		private long _duration = long.MaxValue;
		private bool _singleLayoutOnRelaxedGraph = true;

		/// <summary>
		/// Instantiates the algorithm with the default layouters. </summary>
		public nhPx()
		{
			_layoutAlgorithms = jqtV.a();
		}

		/// <summary>
		/// Returns whether or not only one layout is calculated on an aggregated graph.
		/// </summary>
		/// <returns> {@code true} if only one layout is calculated on the relaxed graph,
		/// {@code false} if multiple layouts are calculated on the relaxed graph.
		/// The default is {@code true}. </returns>
		public virtual bool yY0z()
		{
			return _singleLayoutOnRelaxedGraph;
		}

		/// <summary>
		/// Defines whether or not only one layout is calculated on an aggregated graph.
		/// The default is {@code true}.
		/// </summary>
		/// <param name="value"> {@code true} if only one layout is calculated on the relaxed graph,
		/// {@code false} if multiple layouts are calculated on the relaxed graph.
		/// </param>
		public virtual void nY6H(bool value)
		{
			_singleLayoutOnRelaxedGraph = value;
		}

		/// <summary>
		/// Returns the maximum duration in milliseconds that is passed to the optimization strategy.
		/// </summary>
		/// <returns> the maximum duration in milliseconds </returns>
		public virtual long WjkU()
		{
			return _duration;
		}

		/// <summary>
		/// Sets the maximum duration in milliseconds that is passed to the optimization strategy.
		/// By default there is no time limit.
		/// </summary>
		/// <param name="value"> the maximum duration in milliseconds </param>
		/// <exception cref="ArgumentException"> if the given duration is negative. </exception>
		public virtual void wjkF(long value)
		{
			if (value < 0)
			{
				throw new System.ArgumentException("Maximum duration must be non-negative.");
			}
			_duration = value;
		}

		/// <summary>
		/// Returns the node type policy used.
		/// </summary>
		/// <returns> the node type policy </returns>
		public virtual AhR3 SY6V()
		{
			return (AhR3) _nodeTypeHandlingPolicy;
		}

		/// <summary>
		/// Specifies what should happen with grouping elements during 
		/// aggregation.
		/// </summary>
		/// <param name="value"> the policy which decides how to handle grouping elements during aggregation. </param>
		/// <exception cref="ArgumentException"> if the given node type handling policy is invalid. </exception>
		public virtual void YY6q(AhR3 value)
		{
			if (!Enum.IsDefined(typeof(AhR3), value))
			{
				throw new System.ArgumentException("Unknown node type handling policy");
			}
			_nodeTypeHandlingPolicy = (sbyte) value;
		}

		/// <summary>
		/// Returns the legal node type policy used. 
		/// </summary>
		/// <returns> the aggregation policy </returns>
		public virtual LhRp YY6h()
		{
			return (LhRp) _legalNodeTypePolicy;
		}

		/// <summary>
		/// Defines how nodes of different or unknown types will be handled.
		/// </summary>
		/// <param name="value"> the policy how nodes of different types will be aggregated. </param>
		/// <exception cref="ArgumentException"> if the given aggregation policy is invalid. </exception>
		public virtual void OY6R(LhRp value)
		{
			if (value != LhRp.AGGREGATE_WITHIN_TYPE_GROUPS && value != LhRp.NO_CONSTRAINTS)
			{
				throw new System.ArgumentException("Unknown aggregation policy");
			}
			_legalNodeTypePolicy = (sbyte) value;
		}

		/// <summary>
		/// Returns whether each candidate layout is calculated on its own copy of the graph.
		/// </summary>
		/// <returns> <code>boolean</code>; the default is {@code true} </returns>
		public virtual bool tYG5()
		{
			return _copyGraphPerTask;
		}

		/// <summary>
		/// Defines whether each candidate layout is calculated on its own copy of the graph.
		/// </summary>
		/// <param name="value"> {@code true} to use a copy of the graph for each layouter. </param>
		public virtual void vYGo(bool value)
		{
			_copyGraphPerTask = value;
		}

		/// <summary>
		/// Returns the minimum node cluster size aggregated within one aggregation stage.
		/// </summary>
		/// <returns> the minimum cluster size </returns>
		public virtual int mY6P()
		{
			return _minimumClusterSize;
		}

		/// <summary>
		/// Sets the minimum cluster size.
		/// </summary>
		/// <param name="value">
		///           the minimum node cluster size to be aggregated within one aggregation stage. The default is 5. </param>
		/// <exception cref="ArgumentException"> if the given minimum cluster
		///                                        size is less than one. </exception>
		public virtual void jY6j(int value)
		{
			if (value < 1)
			{
				throw new System.ArgumentException("Minimum cluster size has to be greater to or equal to 1");
			}
			_minimumClusterSize = value;
		}

		/// <summary>
		/// Returns the maximum node cluster size aggregated within one aggregation stage.
		/// </summary>
		/// <returns> the maximum cluster size </returns>
		public virtual int YY6u()
		{
			return _maximumClusterSize;
		}

		/// <summary>
		/// Sets the maximum node cluster size.
		/// </summary>
		/// <param name="value">
		///           the maximum node cluster size to be aggregated within one aggregation stage. The default is 10. </param>
		/// <exception cref="ArgumentException"> if the given maximum cluster
		///                                        size is less than 2. </exception>
		public virtual void dY63(int value)
		{
			if (value < 2)
			{
				throw new System.ArgumentException("Maximum cluster size has to be greater to or equal to 2");
			}
			_maximumClusterSize = value;
		}

		/// <summary>
		/// This key is used to mark top level nodes in clusters.
		/// </summary>
		[NotNull]
		public static readonly ThhK<bool> hhPg = new ThhK<bool>(typeof(nhPx), "NodeAggregation", "TopLevelNodesDpKey");

		/// <summary>
		/// This key is used to specify the center of a node.
		/// </summary>
		[NotNull]
		public static readonly ThhK<fhpl> ghP5 = new ThhK<fhpl>(typeof(nhPx), "NodeAggregation", "NodeCenterDpKey");

		/// <summary>
		/// This key is used to specify the node type used for aggregation.
		/// </summary>
		[NotNull]
		public static readonly ThhK<object> bhPo = new ThhK<object>(typeof(nhPx), "NodeAggregation", "NodeTypeDpKey");

		/// <summary>
		/// This key is used to annotate nodes with a weight. If the graph provides no
		/// node weights, they are calculated from the graph structure.
		/// </summary>
		[NotNull]
		public static readonly ThhK<double> JhPW = new ThhK<double>(typeof(nhPx), "NodeAggregation", "NodeWeightDpKey");

		/// <summary>
		/// This key is used to annotate edges with custom weight.
		/// </summary>
		[NotNull]
		public static readonly phhg<double> AhPX = new phhg<double>(typeof(nhPx), "NodeAggregation", "EdgeWeightDpKey");

		/// <summary>
		/// This key is used to annotate edges with custom directedness.
		/// </summary>
		[NotNull]
		public static readonly phhg<double> VhPJ = new phhg<double>(typeof(nhPx), "NodeAggregation", "EdgeDirectednessDpKey");

		internal virtual UqJ3 XY6O()
		{
			return _optimalLayouter;
		}

		/// <returns> the number of layouters used in the last calculation </returns>
		internal virtual int tY61()
		{
			return _layouterCount;
		}

		/// <summary>
		/// Calculates a layout with each suitable layout algorithm and writes the result
		/// of the best one into the given map.
		/// <para>
		/// If the graph has no node weights, they are calculated for the duration of the call.
		/// Afterwards the node weights are propagated through the resulting clusters.
		/// </para>
		/// </summary>
		/// <param name="graph">   A graph</param>
		/// <param name="aggregationResult">   Receives the aggregation result of above graph</param>
		public virtual void VY6m([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc aggregationResult)
		{
			NqCc createdNodeWeights = null;
			if (graph.ijb7(JhPW) == null)
			{
				createdNodeWeights = graph.IjbT();
			}
			if (createdNodeWeights != null)
			{
				ComputeNodeWeights(graph, createdNodeWeights);
				graph.ujeh(JhPW, createdNodeWeights);
			}

			try
			{
				RqtS optimizationStrategy = CreateOptimizationStrategy(graph);
				IList<object> possibleLayouters = OY6p(optimizationStrategy);
				if (mqf8.b<object>((System.Collections.Generic.ICollection<object>) possibleLayouters))
				{
					throw new System.InvalidOperationException("No valid aggregation algorithms added");
				}

				IList<object> layouters = LimitLayouters(possibleLayouters, graph);
				_layouterCount = layouters.Count;

				LayoutJob job = new LayoutJob(this, graph, optimizationStrategy);
				job.EvaluateQuality = layouters.Count > 1;
				job.SetTasks(OY69(layouters, job));
				job.Run();
				job.ApplyBest((IDataAcceptor) aggregationResult);
				job.Cleanup();
				PropagateClusterWeights(graph, (IDataProvider) aggregationResult);
			}
			finally
			{
				if (createdNodeWeights != null)
				{
					graph.Ijbk(JhPW);
					graph.Djb6(createdNodeWeights);
				}
			}
		}

		private static void ComputeNodeWeights(zaldaNia.Algorithms.Graph graph, NqCc nodeWeights)
		{
			IDataProvider dpEdgeDirectedness = graph.ijb7(VhPJ);
			IDataProvider dpEdgeWeight = graph.ijb7(AhPX);

			hhlQ.PageRank(graph, nodeWeights, null, null, dpEdgeWeight, dpEdgeDirectedness, 0.85, 0.001);
			if (graph.vAmy() < 1000)
			{
				NqCc centrality = graph.IjbT();
				hhlQ.shlz(graph, centrality, false, dpEdgeWeight);

				double maxCentrality = 1;
				double maxPageRank = 1;
				gqJh it = graph.Vjbm();
				while (it.vj5N())
				{
					rAp6 node = it.qjnJ;
					maxCentrality = System.Math.Max(maxCentrality, centrality.GetDouble(node));
					maxPageRank = System.Math.Max(maxPageRank, nodeWeights.GetDouble(node));
					it.fj57();
				}

				// combine both normalized measures into the node weight
				gqJh it2 = graph.Vjbm();
				while (it2.vj5N())
				{
					rAp6 node = it2.qjnJ;
					double factor = nodeWeights.GetDouble(node) / maxPageRank + centrality.GetDouble(node) / maxCentrality;
					nodeWeights.SetDouble(node, factor);
					it2.fj57();
				}
				graph.Djb6(centrality);
			}
		}

		private static bool ContainsMarkedNode(zaldaNia.Algorithms.Graph graph, IDataProvider dpBoolDp)
		{
			if (dpBoolDp == null)
			{
				return false;
			}
			gqJh it = graph.Vjbm();
			while (it.vj5N())
			{
				rAp6 node = it.qjnJ;
				if (dpBoolDp.GetBool(node))
				{
					return true;
				}
				it.fj57();
			}
			return false;
		}

		private RqtS CreateOptimizationStrategy(zaldaNia.Algorithms.Graph givenGraph)
		{
			RqtS optimizationStrategy = new RqtS(givenGraph);

			optimizationStrategy.a(mY6P());
			optimizationStrategy.b(YY6u());
			optimizationStrategy.a(!yY0z());
			optimizationStrategy.b((sbyte) SY6V());
			optimizationStrategy.a((sbyte) YY6h());
			optimizationStrategy.b(ContainsMarkedNode(givenGraph, givenGraph.ijb7(hhPg)));
			optimizationStrategy.a(WjkU());
			return optimizationStrategy;
		}

		private System.Collections.Generic.IList<object> LimitLayouters(System.Collections.Generic.IList<object> pLayouters, zaldaNia.Algorithms.Graph fGraph)
		{
			bool hugeGraph = fGraph.vAmy() > 3000;

			// fewer layouters for large graphs
			int maximumNumberOfLayouters;
			if (tYG5())
			{
				maximumNumberOfLayouters = hugeGraph ? 4 : 8;
			}
			else
			{
				maximumNumberOfLayouters = hugeGraph ? 2 : 4;
			}

			if (pLayouters.Count <= maximumNumberOfLayouters)
			{
				return pLayouters;
			}

			Lqf3 firstLayouters = new Lqf3();
			int i = 0;
			IIterator it = mqf8.c<object>(pLayouters);
			while (it.HasNext() && i < maximumNumberOfLayouters)
			{
				firstLayouters.Add(it.Next());
				i++;
			}
			return firstLayouters;
		}

		internal virtual System.Collections.Generic.IList<object> OY6p(RqtS graginator)
		{
			Lqf3 possibleLayouters = new Lqf3();
			IIterator it = mqf8.c<object>(_layoutAlgorithms);
			while (it.HasNext())
			{
				UqJ3 al = (UqJ3) it.Next();
				if (al.Gjns(graginator))
				{
					possibleLayouters.Add(al);
				}
			}
			return possibleLayouters;
		}

		internal virtual Lqf3 OY69(System.Collections.Generic.IList<object> flayouters, LayoutJob fTaskLayouts)
		{
			Lqf3 layoutTasks = new Lqf3(flayouters.Count);
			IIterator it = mqf8.c<object>(flayouters);
			while (true)
			{
				if (!it.HasNext())
				{
					break;
				}
				UqJ3 alg = (UqJ3) it.Next();
				layoutTasks.Add(new LayoutTask(alg, fTaskLayouts));
			}
			return layoutTasks;
		}

		/// <summary>
		/// Copies the nodes, edges and the known data providers of the given graph into the
		/// target graph. The node map receives the original node for each copied node.
		/// </summary>
		internal static void CopyGraph(zaldaNia.Algorithms.Graph givenGraph, zaldaNia.Algorithms.Graph tempGraph, NqCc layout)
		{
			IDataProvider dpInformation = givenGraph.ijb7(hhPg);
			IDataProvider dpNodeCenter = givenGraph.ijb7(ghP5);
			IDataProvider dpType = givenGraph.ijb7(bhPo);
			IDataProvider dpNodeWeight = givenGraph.ijb7(JhPW);
			IDataProvider dpEdgeWeight = givenGraph.ijb7(AhPX);
			IDataProvider dpEdgeDirectedness = givenGraph.ijb7(VhPJ);
			IDataProvider dpRelaxedNodes = givenGraph.ijb7(LlQv.KlQe);
			IDataProvider dpRelaxationGrouping = givenGraph.ijb7(LlQv.QlQB);
			IDataProvider dpRelaxedNodeWeight = givenGraph.ijb7(LlQv.ilQE);

			// create and register the maps of the copy
			NqCc dpInformationNew = null;
			if (dpInformation != null)
			{
				dpInformationNew = tempGraph.IjbT();
				tempGraph.ujeh(hhPg, dpInformationNew);
			}
			NqCc dpNodeCenterNew = null;
			if (dpNodeCenter != null)
			{
				dpNodeCenterNew = tempGraph.IjbT();
				tempGraph.ujeh(ghP5, dpNodeCenterNew);
			}
			NqCc dpTypeNew = null;
			if (dpType != null)
			{
				dpTypeNew = tempGraph.IjbT();
				tempGraph.ujeh(bhPo, dpTypeNew);
			}
			NqCc dpNodeWeightNew = null;
			if (dpNodeWeight != null)
			{
				dpNodeWeightNew = tempGraph.IjbT();
				tempGraph.ujeh(JhPW, dpNodeWeightNew);
			}
			NqCc dpRelaxedNodesNew = null;
			if (dpRelaxedNodes != null)
			{
				dpRelaxedNodesNew = tempGraph.IjbT();
				tempGraph.ujeh(LlQv.KlQe, dpRelaxedNodesNew);
			}
			NqCc dpRelaxationGroupingNew = null;
			if (dpRelaxationGrouping != null)
			{
				dpRelaxationGroupingNew = tempGraph.IjbT();
				tempGraph.ujeh(LlQv.QlQB, dpRelaxationGroupingNew);
			}
			NqCc dpRelaxedNodeWeightNew = null;
			if (dpRelaxedNodeWeight != null)
			{
				dpRelaxedNodeWeightNew = tempGraph.IjbT();
				tempGraph.ujeh(LlQv.ilQE, dpRelaxedNodeWeightNew);
			}
			XqXT dpEdgeWeightNew = null;
			if (dpEdgeWeight != null)
			{
				dpEdgeWeightNew = tempGraph.Cjb0();
				tempGraph.ujeh(AhPX, dpEdgeWeightNew);
			}
			XqXT dpEdgeDirectednessNew = null;
			if (dpEdgeDirectedness != null)
			{
				dpEdgeDirectednessNew = tempGraph.Cjb0();
				tempGraph.ujeh(VhPJ, dpEdgeDirectednessNew);
			}

			// copy the nodes and their data
			gqJh it = givenGraph.Vjbm();
			while (it.vj5N())
			{
				rAp6 node = it.qjnJ;
				rAp6 newNode = tempGraph.tjbA();
				layout.Set(newNode, node);
				if (dpInformationNew != null)
				{
					dpInformationNew.SetBool(newNode, dpInformation.GetBool(node));
				}
				if (dpNodeCenterNew != null)
				{
					fhpl center = (fhpl) dpNodeCenter.Get(node);
					if (center != null)
					{
						dpNodeCenterNew.Set(newNode, center);
					}
				}
				if (dpTypeNew != null)
				{
					dpTypeNew.Set(newNode, dpType.Get(node));
				}
				if (dpNodeWeightNew != null)
				{
					dpNodeWeightNew.SetDouble(newNode, dpNodeWeight.GetDouble(node));
				}
				if (dpRelaxedNodesNew != null)
				{
					dpRelaxedNodesNew.SetBool(newNode, dpRelaxedNodes.GetBool(node));
				}
				if (dpRelaxationGroupingNew != null)
				{
					dpRelaxationGroupingNew.Set(newNode, dpRelaxationGrouping.Get(node));
				}
				if (dpRelaxedNodeWeightNew != null)
				{
					dpRelaxedNodeWeightNew.Set(newNode, dpRelaxedNodeWeight.Get(node));
				}
				it.fj57();
			}

			// copy the edges and their data
			rAp6[] nodes = tempGraph.DAmL();
			fqJR edges = givenGraph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				zaldaNia.Algorithms.Edge newEdge = tempGraph.fjbV(nodes[edge.Source.mApJ()], nodes[edge.Target.mApJ()]);
				if (dpEdgeWeightNew != null)
				{
					dpEdgeWeightNew.SetDouble(newEdge, dpEdgeWeight.GetDouble(edge));
				}
				if (dpEdgeDirectednessNew != null)
				{
					dpEdgeDirectednessNew.SetDouble(newEdge, dpEdgeDirectedness.GetDouble(edge));
				}
				edges.fj57();
			}
			khli.Hhlk(givenGraph, tempGraph);
		}

		private void PropagateClusterWeights(zaldaNia.Algorithms.Graph tempGraph, IDataProvider tempMinDps)
		{
			IDataProvider dpWeight = tempGraph.ijb7(JhPW);

			// add the weight of each node to the parent of its cluster
			gqJh nodesIt = tempGraph.Vjbm();
			while (nodesIt.vj5N())
			{
				rAp6 node = nodesIt.qjnJ;
				double dpWeightDpVal = dpWeight.GetDouble(node);
				BqXD dpInfoGraphNode = (BqXD) tempMinDps.Get(node);
				if (dpInfoGraphNode != null && dpInfoGraphNode.gjnb != null)
				{
					dpInfoGraphNode.gjnb.CjnN(dpWeightDpVal);
				}
				nodesIt.fj57();
			}

			// pass the clusters up the hierarchy, starting at the deepest level
			Aqop hierarchy = new Aqop(tempGraph, tempMinDps);
			Cqsf[] subgraphs = hhlL.lhln(hierarchy.bqo9, new Cqsf(hierarchy.a()));
			for (int i = subgraphs.Length - 1; i >= 0; i--)
			{
				gqJh it = subgraphs[i].iqsw();
				while (it.vj5N())
				{
					BqXD cluster = hierarchy.c(it.qjnJ);
					if (cluster != null && cluster.gjnb != null)
					{
						cluster.gjnb.CjnN(cluster);
					}
					it.fj57();
				}
			}
			hierarchy.c();
		}

		/// <summary>
		/// Runs the layout tasks and selects the best result.
		/// </summary>
		internal class LayoutJob
		{
			internal readonly zaldaNia.Algorithms.Graph SourceGraph;
			internal readonly RqtS Strategy;
			private Lqf3 _tasks;
			internal bool EvaluateQuality;
			internal bool CopyGraph;
			private readonly nhPx _owner;

			internal LayoutJob(nhPx owner, zaldaNia.Algorithms.Graph graph, RqtS strategy)
			{
				_owner = owner;
				Strategy = strategy;
				CopyGraph = _owner.tYG5();
				SourceGraph = graph;
			}

			internal virtual void SetTasks(Lqf3 tasks)
			{
				_tasks = tasks;
			}

			internal virtual void Run()
			{
				Lqsr executor;
				if (_owner._copyGraphPerTask)
				{
					executor = rqag.a().njsl();
				}
				else
				{
					executor = rqag.vqa5.njsl();
				}
				executor.ljsV(_tasks);
				executor.qjsq();
			}

			internal virtual void Cleanup()
			{
				IIterator it = _tasks.ri();
				while (true)
				{
					if (!it.HasNext())
					{
						break;
					}
					((LayoutTask) it.Next()).Cleanup();
				}
			}

			private LayoutTask SelectBest(System.Collections.Generic.IList<object> tasks)
			{
				Eqfc.c(tasks);
				return (LayoutTask) tasks[0];
			}

			internal virtual void ApplyBest(IDataAcceptor result)
			{
				LayoutTask best = SelectBest(_tasks);
				_owner._optimalLayouter = best.Algorithm;
				best.WriteResult(result);
			}
		}

		/// <summary>
		/// A single layout calculation with one layout algorithm.
		/// </summary>
		internal class LayoutTask : UVXA, IComparable
		{
			internal readonly UqJ3 Algorithm;
			private readonly bool _evaluateQuality;
			private readonly RqtS _strategy;
			private zaldaNia.Algorithms.Graph _graph;
			private NqCc _originalNodes;
			private NqCc _result;
			private uqtX _quality;

			internal LayoutTask(UqJ3 algorithm, LayoutJob job)
			{
				Algorithm = algorithm;
				_evaluateQuality = job.EvaluateQuality;
				_strategy = job.Strategy.Kj26();
				if (job.CopyGraph)
				{
					_graph = new zaldaNia.Algorithms.Graph();
					_originalNodes = _graph.IjbT();
					nhPx.CopyGraph(job.SourceGraph, _graph, _originalNodes);
				}
				else
				{
					_graph = job.SourceGraph;
					_originalNodes = null;
				}
			}

			public virtual int CompareTo(object obj)
			{
				LayoutTask other = (LayoutTask) obj;
				if (_quality == null)
				{
					return other._quality != null ? 1 : 0;
				}
				if (other._quality == null)
				{
					return -1;
				}
				return -aA0I.uA6H(_quality.a(), other._quality.a());
			}

			internal virtual void WriteResult(IDataAcceptor fgmIp)
			{
				gqJh it = _graph.Vjbm();
				while (it.vj5N())
				{
					rAp6 node = it.qjnJ;
					if (_originalNodes == null)
					{
						fgmIp.Set(node, _result.Get(node));
					}
					else
					{
						rAp6 original = (rAp6) _originalNodes.Get(node);
						fgmIp.Set(original, _result.Get(node));
					}
					it.fj57();
				}
			}

			internal virtual uqtX GetQuality()
			{
				return _quality;
			}

			internal virtual UqJ3 GetAlgorithm()
			{
				return Algorithm;
			}

			public virtual void TjWg()
			{
				_result = _graph.IjbT();
				bool ok;
				ok = Algorithm.Bjna(_graph, _result, _strategy);
				if (_evaluateQuality & ok && _strategy.b())
				{
					_quality = uqtX.a(_graph, (IDataProvider) _result, _strategy);
					return;
				}
				_quality = null;
			}

			internal virtual void Cleanup()
			{
				_graph.Djb6(_result);
				if (_originalNodes != null)
				{
					_graph.Djb6(_originalNodes);
					_originalNodes = null;
				}
				_graph = null;
			}
		}
	}
}
