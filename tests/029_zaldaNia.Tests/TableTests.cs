using System;
using System.Linq;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A node's table: rows and columns added and nested through the table's extensions, the table's size and the stripes'
  /// places taken from their sizes and header insets, a stripe found at its header, a stripe removed with its children moved up, a size change undone
  /// through the graph's undo engine, and a node drawn with the table node style resized through its lookup's gesture, which makes the outer stripes follow.
  /// </summary>
  public class TableTests
  {
    [Test]
    public void RowsAndColumnsGiveTheTableItsSizeAndTheStripesTheirPlaces()
    {
      var table = new DefaultTable();
      IRow first = table.AddRow(60d);
      IRow second = table.AddRow(40d);
      IRow top = table.AddRow(table.RootRow, 0, 30d);
      IColumn left = table.AddColumn(100d);
      IColumn right = table.AddColumn(50d);
      IRow inner1 = table.AddRow(second, 20d);
      IRow inner2 = table.AddRow(second, 25d);

      Assert.That(table.RootRow.Rows, Is.EqualTo(new[] { top, first, second }), "a row inserted at 0 comes first");
      Assert.That(table.RootRow.GetLeaves(), Is.EqualTo(new IStripe[] { top, first, inner1, inner2 }));
      Assert.That(second.GetRequiredSize(), Is.EqualTo(20 + 25 + second.Insets.VerticalInsets), "a row with children is as high as they are");
      // The default row has a 30 wide header on its left (nested: 30 + 30), the default column a 30 high one on its top.
      RectD bounds = table.Layout.ToRectD();
      Assert.That(bounds.Width, Is.EqualTo(60 + 100 + 50));
      Assert.That(bounds.Height, Is.EqualTo(30 + 30 + 60 + 45));
      Assert.That(first.Layout.ToRectD(), Is.EqualTo(new RectD(0, 30 + 30, 210, 60)));
      Assert.That(inner2.Layout.ToRectD(), Is.EqualTo(new RectD(30, 30 + 30 + 60 + 20, 180, 25)));
      Assert.That(right.Layout.ToRectD(), Is.EqualTo(new RectD(60 + 100, 0, 50, bounds.Height)));
      Assert.That(left.Table, Is.SameAs(table));
    }

    [Test]
    public void AStripeIsFoundAtItsHeader()
    {
      var graph = new DefaultGraph();
      var table = new DefaultTable();
      IRow row = table.AddRow(60d);
      IColumn column = table.AddColumn(100d);
      INode node = graph.CreateNode(new RectD(new PointD(100, 100), table.Layout.ToRectD().Size));

      Assert.That(table.GetStripesAt(node, new PointD(110, 160), StripeTypes.All, null), Is.EqualTo(new IStripe[] { row }), "the row's header, left");
      Assert.That(table.GetStripesAt(node, new PointD(160, 110), StripeTypes.All, null), Is.EqualTo(new IStripe[] { column }), "the column's header, on top");
      Assert.That(table.GetStripesAt(node, new PointD(160, 160), StripeTypes.All, null), Is.Empty, "a cell is no header");
    }

    [Test]
    public void ARemovedStripeLeavesItsChildrenInItsPlace()
    {
      var table = new DefaultTable();
      IColumn a = table.AddColumn(10d);
      IColumn group = table.AddColumn(10d);
      IColumn c = table.AddColumn(10d);
      IColumn child1 = table.AddColumn(group, 20d);
      IColumn child2 = table.AddColumn(group, 30d);

      table.Remove(group);

      Assert.That(table.RootColumn.Columns, Is.EqualTo(new[] { a, child1, child2, c }));
      Assert.That(child1.Owner, Is.SameAs(table.RootColumn));
      Assert.That(group.Table, Is.Null);
      Assert.That(() => table.Remove(table.RootColumn), Throws.ArgumentException, "the root can't be removed");
      Assert.That(() => new DefaultTable().SetSize(a, 5), Throws.ArgumentException, "a table sizes only its own stripes");
    }

    [Test]
    public void ATablesSizeChangeIsUndoneThroughTheGraphsUndoEngine()
    {
      var graph = new DefaultGraph { UndoEngineEnabled = true };
      var table = new DefaultTable();
      IRow row = table.AddRow(50d);
      graph.CreateNode(table.Layout.ToRectD(), new TableNodeStyle(table), null);
      DefaultTable.InstallUndoSupport(graph, graph.Get<IUndoManager>());
      var engine = graph.Get<UndoEngine>();
      engine.Clear();

      table.SetSize(row, 80);
      Assert.That(row.Size, Is.EqualTo(80));
      engine.Undo();

      Assert.That(row.Size, Is.EqualTo(50));
    }

    [Test]
    public void ANodeWithATableIsResizedWithItsOuterStripesAndShrinksNoFurtherThanTheyAllow()
    {
      var graph = new DefaultGraph();
      var table = new DefaultTable();
      table.AddColumn(100d);
      IColumn right = table.AddColumn(50d);
      IRow row = table.AddRow(60d);
      INode node = graph.CreateNode(table.Layout.ToRectD(), new TableNodeStyle(table), null);
      RectD original = node.Layout.ToRectD();
      var context = new InputModeContext2(null, null, Lookups.Single(graph, typeof(IGraph)));

      IResizeGesture gesture = node.Get<IResizeGesture>();
      gesture.InitializeResize(context);
      gesture.HandleResize(context, original, new RectD(original.X, original.Y, original.Width - 60, original.Height));

      Assert.That(right.Size, Is.EqualTo(right.MinimumSize), "the right column shrinks to its minimum size, not below");
      Assert.That(node.Layout.Width, Is.EqualTo(original.Width - (50 - right.MinimumSize)), "the node keeps the width the table needs");

      var larger = new RectD(original.X, original.Y, original.Width + 40, original.Height + 20);
      gesture.HandleResize(context, original, larger);
      gesture.ResizeFinished(context, original, larger);

      Assert.That(node.Get<ITable>(), Is.SameAs(table), "the node's style gives its table");
      Assert.That(node.Layout.ToRectD(), Is.EqualTo(larger));
      Assert.That(right.Size, Is.EqualTo(90), "the right column takes the width gained on the right");
      Assert.That(table.RootColumn.Columns.First().Size, Is.EqualTo(100));
      Assert.That(row.Size, Is.EqualTo(80), "the only row takes the height gained at the bottom");
    }
  }
}
