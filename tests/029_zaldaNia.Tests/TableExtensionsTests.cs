using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A table's row moved under a parent without an index goes last among that parent's rows, also when it is already
  /// one of them.
  /// </summary>
  public class TableExtensionsTests
  {
    [Test]
    public void ARowMovedUnderItsOwnParentGoesLast()
    {
      var table = new DefaultTable();
      IRow first = table.AddRow(table.RootRow, 0, 30, 0, InsetsD.Empty, null, "first");
      IRow second = table.AddRow(table.RootRow, 1, 40, 0, InsetsD.Empty, null, "second");

      table.SetParent(table.RootRow, first);

      Assert.That(table.RootRow.Rows, Is.EqualTo(new[] { second, first }));
    }
  }
}
