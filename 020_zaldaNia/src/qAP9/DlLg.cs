/*
 * Assigns layer ids by passing start nodes to hhlL.AhlD, then reverses each edge running from a
 * higher layer id to a lower one, so afterwards no edge points to a lower layer. qjrj hands the
 * whole job to an NqUY built around this instance.
 */
namespace qAP9
{
	public class dlLg : MqA5, UqAo
	{
		[NotNull]
		public static readonly ThhK<bool> llL5;

		public dlLg()
		{
		}

		internal virtual int njrP(LqyC graph, NqCc layerIds, Phhn reversedEdges)
		{
			if (graph.fAm4())
			{
				return 0;
			}
			Cqsf[] result = null;
			IDataProvider coreNodeProvider = graph.ijb7(llL5);
			Cqsf coreNodes = new Cqsf();
			if (coreNodeProvider != null)
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					if (coreNodeProvider.GetBool(nodes.qjnJ))
					{
						coreNodes.Add(nodes.qjnJ);
					}
					nodes.fj57();
				}
			}
			// With no node flagged by the llL5 provider, each node set from AhRC.XhRr gives its
			// nodes with YAp5() of zero, or its CqsZ() node if it has none, so every set has a
			// start.
			if (coreNodes.kqOp())
			{
				Cqsf[] components = AhRC.XhRr(graph);
				for (int i = 0; i < components.Length; i++)
				{
					Cqsf component = components[i];
					bool hasSource = false;
					gqJh cursor = component.iqsw();
					while (cursor.vj5N())
					{
						if (cursor.qjnJ.YAp5() == 0)
						{
							coreNodes.Add(cursor.qjnJ);
							hasSource = true;
						}
						cursor.fj57();
					}
					if (!hasSource)
					{
						coreNodes.Add(component.CqsZ());
					}
				}
			}
			result = hhlL.AhlD(graph, coreNodes, layerIds);
			// Cleared first so it lists only the edges reversed by this call; edges between equal
			// layer ids are left alone.
			reversedEdges.Clear();
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (layerIds.GetInt(edge.Source) > layerIds.GetInt(edge.Target))
				{
					reversedEdges.zqOU(edge);
					graph.ReverseEdge(edge);
				}
				edges.fj57();
			}
			return result.Length;
		}

		int MqA5.njrP(LqyC graph, NqCc layerIds, Phhn reversedEdges)
		{
			return this.njrP(graph, layerIds, reversedEdges);
		}

		public virtual void qjrj([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp)
		{
			new NqUY(this).qjrj(graph, layers, ldp);
		}

		static dlLg()
		{
			llL5 = new ThhK<bool>(typeof(dlLg), "BFSLayerer", "CoreNodesDpKey");
		}
	}
}
