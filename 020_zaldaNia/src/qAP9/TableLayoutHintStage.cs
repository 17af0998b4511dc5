namespace qAP9
{
	/// <summary>
	/// A layout stage that runs a table layout and hands the incremental hints of the stage to it.
	/// </summary>
	internal class TableLayoutHintStage : LAzs
	{
		private readonly gl6N tableLayout;

		internal TableLayoutHintStage()
		{
			tableLayout = new gl6N();
		}

		/// <summary>
		/// Nothing needs to be prepared for this stage.
		/// </summary>
		public virtual void tjxX(QVAM context)
		{
		}

		/// <summary>
		/// Registers the given hints with the graph, runs the table layout and then restores
		/// the hints that were registered before.
		/// </summary>
		public virtual void njxJ(QVAM context, IDataProvider hints)
		{
			LqyC graph = context.h();
			IDataProvider previousHints = graph.ijb7(gl6N.Tl6Z);
			graph.ujeh(gl6N.Tl6Z, hints);
			tableLayout.ApplyLayout(graph);
			graph.Ijbk(gl6N.Tl6Z);
			if (previousHints != null)
			{
				graph.ujeh(gl6N.Tl6Z, previousHints);
			}
		}

		/// <summary>
		/// Returns the table layout that does the work of this stage.
		/// </summary>
		public virtual jAYF bjxC()
		{
			return tableLayout;
		}
	}
}
