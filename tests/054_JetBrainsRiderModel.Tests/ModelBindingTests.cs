using System.Collections.Generic;
using System.IO;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;
using NUnit.Framework;

namespace JetBrains.Rider.Model.Tests
{
  [TestFixture]
  public class ModelBindingTests
  {
    /// <summary>
    /// The backend reports a background task; the frontend sees it with its title, follows its progress, and its
    /// cancel reaches the backend.
    /// </summary>
    [Test]
    public void BackgroundTaskCrossesBothWays()
    {
      using (var ends = new ProtocolEnds())
      {
        var backend = new RdBackgroundTaskHost(ends.Lifetime, ends.Backend);
        var frontend = new RdBackgroundTaskHost(ends.Lifetime, ends.Frontend);
        RdBackgroundTask shown = null;
        frontend.Tasks.View(ends.Lifetime, (lifetime, id, task) => shown = task);

        var started = new RdBackgroundTask("Indexing", false, true, 100);
        var cancelled = false;
        started.Cancel.Advise(ends.Lifetime, () => cancelled = true);
        backend.Tasks[7] = started;
        ProtocolEnds.WaitFor(() => shown != null, "the task did not reach the frontend");
        Assert.That(shown.Title, Is.EqualTo("Indexing"));
        Assert.That(shown.IsCancelable, Is.True);

        started.Progress.Value = 0.5;
        ProtocolEnds.WaitFor(() => shown.Progress.Value == 0.5, "the progress did not reach the frontend");

        // The frontend's model has the signal as one that it fires.
        ((IVoidSource) shown.Cancel).Fire();
        ProtocolEnds.WaitFor(() => cancelled, "the cancel did not reach the backend");
      }
    }

    /// <summary>
    /// The backend asks the frontend to delete a file; the frontend's answer comes back to the call.
    /// </summary>
    [Test]
    public void FileSystemCallIsAnsweredByTheOtherSide()
    {
      using (var ends = new ProtocolEnds())
      {
        var backend = new FileSystemModel(ends.Lifetime, ends.Backend);
        var frontend = new FileSystemModel(ends.Lifetime, ends.Frontend);
        var deleted = new List<string>();
        frontend.Delete.Set(path =>
        {
          deleted.Add(path);
          return path.EndsWith(".cs");
        });

        Assert.That(backend.Delete.Start("/src/A.cs").Wait(ProtocolEnds.Timeout), Is.True);
        Assert.That(backend.Delete.Start("/src/missing").Wait(ProtocolEnds.Timeout), Is.False);
        Assert.That(deleted, Is.EqualTo(new[] {"/src/A.cs", "/src/missing"}));
      }
    }

    /// <summary>
    /// An item of the project tree keeps its parent, or its lack of one for a root, and its custom location through
    /// its serializer.
    /// </summary>
    [Test]
    public void ProjectTreeItemsKeepTheirParentThroughTheirSerializer()
    {
      var root = new ProjectModelViewItemData(null, new ProjectModelItemProperties("S", EntityType.Solution, null, false));
      var child = new ProjectModelViewItemData(4, new ProjectModelItemProperties("P", EntityType.Project, "/elsewhere/P", true));
      var stream = new MemoryStream();
      var ctx = new SerializationCtx(new Serializers());
      using (var writer = new UnsafeWriter(stream))
      {
        ProjectModelViewItemData.Write(ctx, writer, root);
        ProjectModelViewItemData.Write(ctx, writer, child);
      }
      stream.Position = 0;
      var reader = new UnsafeReader(stream);
      var rootBack = ProjectModelViewItemData.Read(ctx, reader);
      var childBack = ProjectModelViewItemData.Read(ctx, reader);

      Assert.That(rootBack.ParentId, Is.Null);
      Assert.That(rootBack.Properties.CustomLocation, Is.Null);
      Assert.That(rootBack, Is.EqualTo(root));
      Assert.That(childBack.ParentId, Is.EqualTo(4));
      Assert.That(childBack.Properties.CustomLocation, Is.EqualTo("/elsewhere/P"));
      Assert.That(childBack, Is.EqualTo(child));
      Assert.That(stream.Position, Is.EqualTo(stream.Length));
    }
  }
}
