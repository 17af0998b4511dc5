/*
 * Runs a wrapped stage while the graph's aApH node is hidden, then sizes and places that node to
 * the bounds measured around the other nodes. yjWw stores that node for later vjWy calls, which
 * hide it again around the wrapped stage. If a data provider was set through a, each node gets the
 * provider's value for the node returned by c. These values are registered under ElHJ.QlHL only
 * while yjWw runs.
 */
namespace qAP9
{
    internal class CVtM : IVCf
	{
		private readonly IVCf innerStage;
		private IDataProvider nodeDataProvider;
		private rAp6 anchorNode;
		private readonly Hlxf boundsCalculator;

		internal CVtM(IVCf stage, Hlxf calculator)
		{
			innerStage = stage;
			boundsCalculator = calculator;
		}

		internal virtual void a(IDataProvider provider)
		{
			nodeDataProvider = provider;
		}

		internal override void hjWZ(RVCM substructure, LqyC graph)
		{
			innerStage.hjWZ(substructure, graph);
			base.hjWZ(substructure, graph);
		}

		internal override void vjWy(RVCM substructure, LqyC graph, LqyC subgraph)
		{
			chOO hider = new chOO(subgraph);
			hider.xjbP(anchorNode);
			innerStage.vjWy(substructure, graph, subgraph);
			hider.xY6i();
			base.vjWy(substructure, graph, subgraph);
		}

		protected internal override void yjWw(LqyC graph)
		{
			if (nodeDataProvider != null)
			{
				RegisterNodeData(graph);
			}
			chOO hider = new chOO(graph);
			anchorNode = graph.aApH;
			hider.xjbP(anchorNode);
			innerStage.yjWw(graph);
			// Bounds are measured while the anchor is still hidden, so they cover only the
			// remaining nodes; the anchor is shown again before it is resized and moved to them.
			DqDb bounds = boundsCalculator.mjMG(graph, anchorNode, new Cqsf(graph.Vjbm()));
			hider.xY6i();
			graph.Mjem(anchorNode, bounds.Aj2A, bounds.Vj2V);
			graph.djKu(anchorNode, bounds.djsi, bounds.pjsN);
			if (nodeDataProvider != null)
			{
				UnregisterNodeData(graph);
			}
		}

		private void RegisterNodeData(LqyC graph)
		{
			NqCc data = uhOT.chOk();
			graph.ujeh(ElHJ.QlHL, data);
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				rAp6 original = c(node);
				data.Set(node, nodeDataProvider.Get(original));
				nodes.fj57();
			}
		}

		private void UnregisterNodeData(LqyC graph)
		{
			graph.Ijbk(ElHJ.QlHL);
		}
	}
}
