/*
 * Substructure whose stage is an RVrW configured from EVnq values of the layouter.
 */
namespace qAP9
{
	internal class oVL1 : RVCM
	{
		private readonly wl5v layouter;

		internal oVL1(Cqsf nodes, LqyC graph, wl5v layouter) : base(nodes, graph)
		{
			this.layouter = layouter;
			SVCx = layouter.fYjm() == (flgD)8;
		}

		private IVCf CreateStage(wl5v source)
		{
			SubstructureStage stage = new SubstructureStage();
			stage.a(EVnq.a(source));
			stage.b(EVnq.a(source, GVCk, AVC7, true));
			((IVCf)stage).a(IVCf.a(this));
			return stage;
		}

		internal override IVCf CjWs()
		{
			return CreateStage(layouter);
		}

		private class SubstructureStage : RVrW
		{
			internal override void vjWy(RVCM substructure, LqyC graph, LqyC subgraph)
			{
				base.vjWy(substructure, graph, subgraph);
				if (graph.ijb7(RVrW.mVrX) != null)
				{
					graph.Ijbk(RVrW.mVrX);
				}
			}

			/// <summary>
			/// The substructure's provider is registered under RVrW.mVrX only if it exists, and
			/// only while the base step runs. vjWy removes the key after its own base step, first
			/// checking that the key is present.
			/// </summary>
			internal override void hjWZ(RVCM substructure, LqyC graph)
			{
				IDataProvider provider = EVnq.a(substructure);
				if (provider != null)
				{
					graph.ujeh(RVrW.mVrX, provider);
				}
				base.hjWZ(substructure, graph);
			}
		}
	}
}
