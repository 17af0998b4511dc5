/*
 * Checks that a Frameworks node added under a project's Dependencies makes the project's model
 * update, and one under Properties does not. The mocked hierarchy hands its event sink to the test
 * when the solution events tracker advises it, and the backend mock exposes a signal whose updates
 * the test collects. Two item-added events are raised, the Properties one first, then the
 * dispatcher is pumped until an update arrives; exactly one update is expected, for the project's
 * GUID with UpdateProjectModel.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.SinceVs16.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Threading;
using JetBrains.VsIntegration.ProjectModel.HierarchyEvents;
using Microsoft.VisualStudio.Shell.Interop;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class ProjectModelTests
  {
    /// <summary>
    /// Used as the parent of the top-level items and as the item whose project GUID is read.
    /// </summary>
    private const uint Root = 0xFFFFFFFE;
    private readonly Mock<IVsHierarchy> myProject = new Mock<IVsHierarchy>();
    private readonly System.Guid myProjectGuid = System.Guid.NewGuid();

    /// <summary>A project's item: its name and its parent.</summary>
    private void Item(uint id, string name, uint parent)
    {
      // Parent ids are boxed as int, converted unchecked, as the other properties are.
      object nameValue = name, parentValue = unchecked((int) parent);
      myProject.Setup(project => project.GetProperty(id, (int) __VSHPROPID.VSHPROPID_Name, out nameValue)).Returns(0);
      myProject.Setup(project => project.GetProperty(id, (int) __VSHPROPID.VSHPROPID_Parent, out parentValue)).Returns(0);
    }

    /// <summary>A Frameworks node that Visual Studio adds under a project's references (or a level below) has the project
    /// model of that project updated; one elsewhere doesn't.</summary>
    [Test]
    public void FrameworksAddedUnderTheReferencesUpdateTheProject()
    {
      using var lifetime = new LifetimeDefinition();
      var updates = new Signal<IEnumerable<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>>();
      // The expression makes UpdateProjects return this signal, so whatever is fired on it reaches
      // the subscription made below.
      var backend = Mock.Of<IVisualStudioToBackendInterop>(interop => interop.UpdateProjects == updates);
      var solution = new VisualStudio2019(lifetime.Lifetime, backend).OpenSolution(lifetime.Lifetime);
      IVsHierarchyEvents events = null;
      uint cookie;
      // The callback stores the sink the tracker passes, so the test can raise hierarchy events on
      // it later; the custom delegate type is needed because the method has an out parameter.
      myProject.Setup(project => project.AdviseHierarchyEvents(It.IsAny<IVsHierarchyEvents>(), out cookie)).Callback(new AdviseCallback((IVsHierarchyEvents sink, out uint c) =>
      {
        events = sink;
        c = 1;
      })).Returns(0);
      // Copied into a local because the out argument of the setup must be a variable.
      var guid = myProjectGuid;
      myProject.Setup(project => project.GetGuidProperty(Root, (int) __VSHPROPID.VSHPROPID_ProjectIDGuid, out guid)).Returns(0);
      Item(10, "Dependencies", Root);
      Item(11, "Frameworks", 10);
      Item(20, "Properties", Root);
      Item(21, "Frameworks", 20);
      // The refresher is resolved here so it is created in the container before the project is
      // tracked and its events are raised.
      solution.GetComponents<DotNetCoreFrameworksRefresher>().Single();
      solution.GetComponents<VsSolutionEventsTracker>().Single().Track(lifetime.Lifetime, myProject.Object);
      var updated = new List<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>();
      // Every batch fired on the signal is appended, so a later assertion sees all updates in
      // arrival order.
      updates.Advise(lifetime.Lifetime, projects => updated.AddRange(projects));

      // The arguments are parent, previous sibling and added item; the Properties case comes first
      // so that an update from it would appear before the other.
      events.OnItemAdded(20, 0, 21);
      events.OnItemAdded(10, 0, 11);
      // Pumps the dispatcher until at least one update is collected or ten seconds pass.
      JetDispatcher.Run(() => updated.Count == 0, System.TimeSpan.FromSeconds(10));

      // A single entry shows the Frameworks node under Properties produced no update.
      Assert.That(updated, Is.EqualTo(new[] {new KeyValuePair<IProjectSearchDescriptor, UpdateFlags>(new ProjectSearchDescriptor(myProjectGuid), UpdateFlags.UpdateProjectModel)}));
    }

    /// <summary>
    /// Action types cannot declare an out parameter, so this delegate gives the callback
    /// AdviseHierarchyEvents' signature.
    /// </summary>
    private delegate void AdviseCallback(IVsHierarchyEvents sink, out uint cookie);
  }
}
