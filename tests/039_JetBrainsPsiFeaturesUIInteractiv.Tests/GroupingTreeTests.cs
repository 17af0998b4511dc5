/*
 * Tests two parts of the grouping tree. Each test runs inside a shell that SetUp starts with fresh
 * ShellLocks under a per-test lifetime, and TearDown ends that lifetime. The live model first
 * shows a single temporary row while its items are sorted, and then shows all three. A StoredModel
 * whose root children are sorted by NodeChildrenSorter returns them in the order of their
 * presented names. Both tests fetch rows under the tree's read lock and present a string as its
 * own text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI.Controls.TreeGrid.Revised;
using JetBrains.Util.Concurrency;
using JetBrains.Util.PersistentMap;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class GroupingTreeTests
  {
    /// <summary>
    /// Terminated in TearDown, which ends the shell and everything advised on it in the test.
    /// </summary>
    private LifetimeDefinition myLifetime;
    /// <summary>
    /// Shared by the shell, the live model and the refresh service of a test.
    /// </summary>
    private ShellLocks myLocks;

    [SetUp]
    public void StartShell()
    {
      myLifetime = new LifetimeDefinition();
      myLocks = new ShellLocks();
      Shell.Start(new ComponentContainer(myLifetime.Lifetime, "Shell").Register(myLocks));
    }

    [TearDown]
    public void EndShell() => myLifetime.Terminate();

    [Test]
    public void TheItemsAreShownOnceTheirRowsAreSorted()
    {
      var treeLock = new ReadWriteLock();
      // The model gets the per-test lifetime and locks, the name presenter, a commit service and a
      // grouping-event factory.
      var model = new RichTextLiveTreeModelNew(myLifetime.Lifetime, treeLock, myLocks, null, Presenter(), new AsyncCommitService(),
        new GroupingEventFactory(myLocks));
      // Assigning Items starts the sort; its rows arrive later.
      model.Items = new ObservableCollection<object> {"Orders", "Invoices", "Customers"};
      var rows = model.CreateChildrenProvider();

      // Right after assignment, a single temporary row stands in the list.
      Assert.That(Rows(treeLock, rows).Single().Id, Is.InstanceOf<TempNodeId>(), "the temporary row while they are sorted");
      // Pumps the dispatcher so the queued work can run, with a limit of ten seconds; the asserts
      // after it check the result.
      JetDispatcher.Run(() => Rows(treeLock, rows).Length != 3, TimeSpan.FromSeconds(10));
      Assert.That(Rows(treeLock, rows).Select(row => row.Id), Has.None.InstanceOf<TempNodeId>());
      Assert.That(Rows(treeLock, rows), Has.Length.EqualTo(3));
    }

    [Test]
    public void ANodesChildrenAreSortedByTheirViewModels()
    {
      var storeLock = new ReentrantWriterPreferenceReadWriteLock(false);
      var treeLock = new ReadWriteLock();
      var renderer = new RichTextTreeNodeViewModelRenderer(Presenter());
      // A marshaller that reads null and writes nothing.
      var marshaller = new UniversalMarshaller<RichTextTreeNodeViewModel2>(reader => null, (writer, value) => { });
      var stored = new StoredModel<RichTextTreeNodeViewModel2>(storeLock.WriteLock, treeLock.ReadLock, marshaller, renderer,
        new StoredModelChildrenChangedNotifier(), null);
      var refresh = new NodeChildrenRefreshService(myLifetime.Lifetime, new BackendLock(storeLock.WriteLock, () => { }, () => { }),
        new TreeModelLockWrapper(treeLock), myLocks, stored.NodesChildren, stored);
      // Each name gets its own random node id.
      var ids = new[] {"Orders", "Invoices", "Customers"}.ToDictionary(name => name, name => new NodeId(Guid.NewGuid()));

      // The adds and the sort run under the store's write lock, the lock the sorter is given.
      using (storeLock.WriteLock.Using())
      {
        foreach (var pair in ids)
          stored.OnChildAdded(pair.Key, pair.Value, null);
        new NodeChildrenSorter(storeLock.WriteLock, stored.NodesChildren, stored, refresh).Sort(NodeId.Root);
      }

      // The expected order is alphabetical by presented name (Customers, Invoices, Orders), not
      // the order in which they were given.
      using (treeLock.ReadLock.Using())
        Assert.That(((IChildrenProvider) stored).FetchChildren(null, 0, -1),
          Is.EqualTo(new[] {ids["Customers"], ids["Invoices"], ids["Orders"]}));
    }

    /// <summary>
    /// Fetches from start 0 with count -1, which here returns every row, and takes the tree's read
    /// lock around the fetch.
    /// </summary>
    private static TreeModelNodeWrapper[] Rows(ReadWriteLock treeLock, IChildrenProvider rows)
    {
      using (treeLock.ReadLock.Using())
        return rows.FetchChildren(null, 0, -1).Cast<TreeModelNodeWrapper>().ToArray();
    }

    /// <summary>Presents a name as its text.</summary>
    private static StructuredPresenter<TreeModelNode, IPresentableItem> Presenter()
    {
      // Registers only strings, setting the item's rich text to the name, so both the model and
      // the renderer sort by the names themselves.
      var presenter = new StructuredPresenter<TreeModelNode, IPresentableItem>();
      presenter.Present<string>((name, item, node, state) => item.RichText = name);
      return presenter;
    }
  }
}
