/*
 * Memory tests check that a tree control built over observable lists lets go of nodes once they
 * leave those lists. Each test builds the root list and its tree inside a helper method under a
 * lifetime that stays alive, changes the lists, and then asks dotMemory to count the node
 * instances that survive, expecting zero. Because the lifetime is never ended, only removal from
 * the lists can release the nodes. With FailIfRunWithoutSupport set to false, the tests do not
 * fail when run without dotMemory support.
 */
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;
using NUnit.Framework;
using JetBrains.dotMemoryUnit;

// MelbeTra disable once CheckNamespace
namespace JetBrains.TestFramework.IDE.BeControls
{
    /// <summary>
    ///   Collect test cases FAiled because of BeControls' subscriptions leaks.
    /// </summary>
    [DotMemoryUnit(FailIfRunWithoutSupport = false)]
    [TestFixture]
    public class BeTreeGridSubscriptions
    {
      /// <summary>
      /// Building everything in a separate method means no local in the test method still refers to
      /// the lists or nodes when memory is checked.
      /// </summary>
      private static void TestChildrenUnsubscribeFrame(Lifetime testLifetime)
      {
        var roots = new ListEvents<TestElement>(testLifetime, "roots");
        roots.Add(new RootNode());

        roots.GetBeTree(testLifetime,
          presentLine: (e, old, ne, lp, p) => new List<BeControl>(),
          childrenGetter: e => e.Children,
          new TreeConfiguration(BeTreeSelection.SINGLE, ChildOffsetSize.NONE));

        // The tree sees the new child appear and then removed again, so it has to drop whatever it
        // attached for that child.
        roots[0].Children.Add(new ChildNode());
        roots[0].Children.RemoveAt(0);
      }
      
      [Test]
      public static void TestChildrenUnsubscribe()
      {
        var lifetimeDef = Lifetime.Define();
        
        TestChildrenUnsubscribeFrame(lifetimeDef.Lifetime);
        
        // The lifetime definition is still alive here, so a surviving ChildNode would mean the
        // removal alone did not release it.
        dotMemory.Check(memory =>
          Assert.That(
            memory.GetObjects(where => @where.Type.Is<ChildNode>()).ObjectsCount,
            Is.EqualTo(0)));
      }
      
      private static void TestRootsUnsubscribeFrame(Lifetime testLifetime)
      {
        var roots = new ListEvents<TestElement>(testLifetime, "roots");
        roots.Add(new RootNode());

        roots.GetBeTree(testLifetime,
          presentLine: (e, old, ne, lp, p) => new List<BeControl>(),
          childrenGetter: e => e.Children,
          new TreeConfiguration(BeTreeSelection.SINGLE, ChildOffsetSize.NONE));

        roots[0].Children.Add(new ChildNode());
        // The grandchild makes the root removal reach two levels down.
        roots[0].Children[0].Children.Add(new ChildNode());

        roots.RemoveAt(0);
      }
      
      [Test]
      public static void TestRootsUnsubscribe()
      {
        var lifetimeDef = Lifetime.Define();
      
        TestRootsUnsubscribeFrame(lifetimeDef.Lifetime);
      
        dotMemory.Check(memory => 
          Assert.That(
            memory.GetObjects(where => @where.Type.Is<RootNode>() | @where.Type.Is<ChildNode>()).ObjectsCount,
            Is.EqualTo(0)));
      }
      
      public abstract class TestElement
      {
        public IListEvents<TestElement> Children { get; private set; }
        
        protected TestElement()
        {
          // Each element gets its own Children list with no lifetime, unlike the root list, which
          // is bound to the test lifetime.
          Children = new ListEvents<TestElement>("TestElement.Children");
        }
      }
      
      private class RootNode : TestElement { }
      
      private class ChildNode : TestElement { }
    }
}
