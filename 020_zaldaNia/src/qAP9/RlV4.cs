namespace qAP9
{
	/// <summary>
	/// Applies the layout algorithm that is registered with the graph under the
	/// <see cref="rlVQ"/> data provider key.
	/// </summary>
	public class RlV4 : nAvr
	{
		/// <summary>
		/// Instantiates a new instance without a core layout algorithm.
		/// </summary>
		public RlV4() : base(null)
		{
		}

		/// <summary>
		/// Applies the layout.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The layout algorithm to apply is determined by <see cref="fj8n"/>, which queries the graph
		/// with the <see cref="rlVQ"/> data provider key. If a layout algorithm is found, it is executed
		/// on the graph.
		/// </para>
		/// </remarks>
		/// <param name="graph">the graph to be laid out </param>
		public override void ApplyLayout([NotNull] LqyC graph)
		{
			jAYF b = fj8n(graph);
			if (b != null)
			{
				b.ApplyLayout(graph);
			}
		}

		/// <summary>
		/// Returns the configured layout algorithm from the data provider.
		/// <para>
		/// The <see cref="rlVQ"/> data provider is checked for a layout algorithm instance, node by node.
		/// The first one found is returned. If no layout algorithm is registered with the data provider,
		/// <c>null</c> is returned.
		/// </para>
		/// </summary>
		/// <param name="graph"> The graph to be laid out. </param>
		/// <returns> The layout algorithm that is configured with the specified
		/// graph or <c>null</c> if no such layout algorithm
		/// is present. </returns>
		[CanBeNull]
		protected virtual jAYF fj8n([NotNull] LqyC graph)
		{
			jAYF layout = null;

			IDataProvider dataProvider = graph.ijb7(rlVQ);
			if (dataProvider != null)
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					layout = (jAYF) dataProvider.Get(nodes.qjnJ);
					if (layout != null)
					{
						break;
					}
					nodes.fj57();
				}
			}

			return layout;
		}

		[NotNull]
		public static readonly ThhK<jAYF> rlVQ = new ThhK<jAYF>(typeof(RlV4), "LayoutMultiplexer", "LayoutDpKey");
	}

}
