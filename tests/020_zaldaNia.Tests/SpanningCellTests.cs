using NUnit.Framework;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The cells of a partition grid, by which nodes are put into its rows and columns.
	/// </summary>
	public class SpanningCellTests
	{
		[Test]
		public void CellsCreatedApartForOneRowAndColumnAreEqualAndHashAlike()
		{
			var grid = new PartitionGrid(2, 3);

			SpanningCell first = grid.CreateCell(1, 2);
			SpanningCell second = grid.CreateCell(1, 2);

			Assert.That(first, Is.EqualTo(second));
			Assert.That(first.GetHashCode(), Is.EqualTo(second.GetHashCode()));
			Assert.That(first, Is.Not.EqualTo(grid.CreateCell(0, 2)));
		}
	}
}
