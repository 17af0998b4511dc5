/*
 * On registration, this feature turns off a layouter option through sjiy(false) and installs QVsE,
 * which copies grouping data from klQi into each node's data.
 */
namespace qAP9
{
	internal class vVsB : OVsH
	{
		public override void MjXK(SVDe layouter)
		{
			base.MjXK(layouter);
			layouter.sjiy(false);
			layouter.g(new QVsE());
		}

		internal class QVsE : BVse
		{
			public virtual void kjJh(fVsQ context, iVD8 data)
			{
				LqyC graph = data.k5();
				if (klQi.XlQN(graph))
				{
					return;
				}
				klQi grouping = new klQi(graph);
				try
				{
					gqJh cursor = graph.Vjbm();
					while (cursor.vj5N())
					{
						rAp6 node = cursor.qjnJ;
						iVD8.DV8p nodeData = data.b(node);
						// Flags a node only when vYUD holds and aYUs returns a non-empty
						// collection; other nodes' data is left untouched here.
						if (grouping.vYUD(node) && grouping.aYUs(node).Count > 0)
						{
							nodeData.b(true);
						}
						if ((object)grouping.MYUt(node) != (object)grouping.kYUL)
						{
							nodeData.a(data.GjJE(grouping.MYUt(node)));
						}
						cursor.fj57();
					}
				}
				finally
				{
					grouping.TjeK();
				}
			}
		}
	}
}
