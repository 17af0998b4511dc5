namespace qAP9
{
	public class fqzf : nAvr
	{
		/// <summary>
		/// Creates a new instance with the given core layout algorithm.
		/// </summary>
		/// <param name="coreLayouter"> The core layout algorithm. </param>
		public fqzf([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter)
		{
		}

		/// <summary>
		/// Applies this layout algorithm to the given graph.
		/// </summary>
		public override void ApplyLayout([NotNull] LqyC graph)
		{
			IDataProvider locationDps = graph.ijb7(eqzw);
			IDataProvider sizeDps = graph.ijb7(KqzZ);

			// Restore locations and sizes of all nodes based on the given data providers
			if (locationDps != null || sizeDps != null)
			{
				gqJh nodeCursor = graph.Vjbm();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;

					Bhm5 size = null;
					if (sizeDps != null)
					{
						size = (Bhm5) sizeDps.Get(node);
					}
					if (size != null)
					{
						graph.Mjem(node, size);
					}

					fhpl location = null;
					if (locationDps != null)
					{
						location = (fhpl) locationDps.Get(node);
					}
					if (location != null)
					{
						graph.Hje1(node, location);
					}

					nodeCursor.fj57();
				}
			}

			IDataProvider pathDps = graph.ijb7(Gqzy);
			if (pathDps != null)
			{
				fqJR edgeCursor = graph.Cjbp();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					mhpm edgePath = (mhpm) pathDps.Get(edge);
					if (edgePath != null)
					{
						if (edgePath.EhpF() != 0)
						{
							graph.HjaB(edge, edgePath);
						}
						else
						{
							VlAI.KlVH(graph, edge, false);
						}
					}

					edgeCursor.fj57();
				}
			}

			Yji9(graph);
		}

		/// <summary>
		/// Data provider key required for the node position
		/// </summary>
		[NotNull]
		public static readonly ThhK<fhpl> eqzw = new ThhK<fhpl>(typeof(fqzf), "GivenCoordinatesStage", "NodeLocationDpKey");
		/// <summary>
		/// Data provider key required for the node size
		/// </summary>
		[NotNull]
		public static readonly ThhK<Bhm5> KqzZ = new ThhK<Bhm5>(typeof(fqzf), "GivenCoordinatesStage", "NodeSizeDpKey");
		/// <summary>
		/// Data provider key required for the edge path
		/// </summary>
		[NotNull]
		public static readonly phhg<mhpm> Gqzy = new phhg<mhpm>(typeof(fqzf), "GivenCoordinatesStage", "EdgePathDpKey");
	}
}
