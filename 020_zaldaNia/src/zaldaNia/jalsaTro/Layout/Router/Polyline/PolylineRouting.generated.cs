namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Nests ICellListener in a static class; its callbacks receive a created cell, a subdivided
	/// cell with its sub-cells, or a finalized cell.
	/// </summary>
	public static class PolylineRouting
	{
		public interface ICellListener
		{
			void OnCellCreated(Cell createdCell);
			void OnCellSubdivided(Cell cell, zaldaNia.jalsaTro.Util.IList subCells);
			void OnCellFinalized(Cell finalizedCell);
		}
	}
}
