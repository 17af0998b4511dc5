/*
 * Checks the reparent handler's decisions with canvas nodes whose Tag holds a group or a leaf from
 * the grouping tests; the stub's other members return null. The assertions show that group-tagged
 * nodes may be moved and leaf-tagged ones may not. They also show that the new parent must be a
 * group-tagged node, so a leaf-tagged or a null parent is rejected, while either kind of node may
 * go into a group.
 */
using System;
using JetBrains.Diagramming.Wrapper;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.Diagramming.Tests
{
  public class ReparentHandlerTests
  {
    /// <summary>A canvas node that carries a diagram element as its tag, as the wrapper's nodes do.</summary>
    private sealed class TaggedNode : INode
    {
      public TaggedNode(object tag) => Tag = tag;
      public object Tag { get; set; }
      public IRectangle Layout => null;
      public INodeStyle Style => null;
      public IListEnumerable<IPort> Ports => null;
      public IListEnumerable<ILabel> Labels => null;
      public object Lookup(Type type) => null;
    }

    [Test]
    public void OnlyGroupNodesMoveAndOnlyIntoGroups()
    {
      var handler = new MyReparentNodeHandler();
      var group = new TaggedNode(new GraphGroupingTests.Group("a"));
      var otherGroup = new TaggedNode(new GraphGroupingTests.Group("b"));
      var leaf = new TaggedNode(new GraphGroupingTests.Leaf("a.x"));

      Assert.That(handler.CanReparent(null, group), Is.True);
      Assert.That(handler.CanReparent(null, leaf), Is.False);
      Assert.That(handler.IsValidParent(null, group, otherGroup), Is.True);
      Assert.That(handler.IsValidParent(null, leaf, group), Is.True);
      Assert.That(handler.IsValidParent(null, group, leaf), Is.False);
      Assert.That(handler.IsValidParent(null, group, null), Is.False);
    }
  }
}
