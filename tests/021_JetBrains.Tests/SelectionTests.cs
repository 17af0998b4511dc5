using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents;
using JetBrains.TextControl;
using JetBrains.TextControl.Transport;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class SelectionTests
  {
    private readonly Mock<IWpfTextView> myView = new Mock<IWpfTextView>();
    private readonly Mock<IMultiSelectionBroker> myBroker = new Mock<IMultiSelectionBroker>();
    private readonly List<Selection> mySelections = new List<Selection>();
    private readonly ITextSnapshot mySnapshot = Mock.Of<ITextSnapshot>(snapshot => snapshot.Length == 100);

    public SelectionTests()
    {
      myView.Setup(view => view.TextSnapshot).Returns(mySnapshot);
      myView.As<ITextView2>().Setup(view => view.MultiSelectionBroker).Returns(myBroker.Object);
      myBroker.Setup(broker => broker.TextView).Returns(myView.Object);
      myBroker.Setup(broker => broker.AllSelections).Returns(() => mySelections.ToList());
      myBroker.Setup(broker => broker.AddSelection(It.IsAny<Selection>())).Callback<Selection>(mySelections.Add);
      myBroker.Setup(broker => broker.TryRemoveSelection(It.IsAny<Selection>())).Returns<Selection>(mySelections.Remove);
      myBroker.Setup(broker => broker.TrySetAsPrimarySelection(It.IsAny<Selection>())).Returns(true);
    }

    private static DocOffsetAndVirtualRange Range(int start, int end) => new DocOffsetAndVirtualRange(new DocOffsetAndVirtual(start), new DocOffsetAndVirtual(end));

    private Selection VsSelection(int start, int end) =>
      new Selection(new VirtualSnapshotPoint(mySnapshot, start), new VirtualSnapshotPoint(mySnapshot, end));

    /// <summary>A selection of several ranges becomes Visual Studio's selections, the last range the primary one and the
    /// selections that were there before dropped.</summary>
    [Test]
    public void SeveralRangesBecomeVisualStudiosSelections()
    {
      using var lifetime = new LifetimeDefinition();
      var visualStudio = new VisualStudio2019(lifetime.Lifetime, Mock.Of<IOutliningManagerService>());
      var controller = visualStudio.Shell.GetComponents<VsTextControlSelectionController>().Single();
      mySelections.Add(VsSelection(0, 0));

      controller.SetSelectionToVs(myView.Object, new[] {Range(10, 15), Range(30, 35)}, null, null);

      Assert.That(mySelections, Is.EqualTo(new[] {VsSelection(10, 15), VsSelection(30, 35)}));
      myBroker.Verify(broker => broker.TrySetAsPrimarySelection(VsSelection(30, 35)));
    }

    /// <summary>The selection of a text control that Visual Studio opened: several ranges go to Visual Studio's
    /// selections, and the text control's state is then synchronized.</summary>
    [Test]
    public void TheSelectionOfAnOpenTextControlSetsVisualStudiosSelections()
    {
      using var lifetime = new LifetimeDefinition();
      var visualStudio = new VisualStudio2019(lifetime.Lifetime);
      var textControl = visualStudio.OpenTextControl(lifetime.Lifetime, new VsTextControlDevTenEnvoy(myView.Object), new TransportTextControl());
      var synchronized = 0;
      textControl.GetComponents<VsTextControlSyncToVs>().Single().SyncRequested.Advise(lifetime.Lifetime, () => synchronized++);

      textControl.GetComponents<VsTextControlSelectionDevTen>().Single().SetSelection(new[] {Range(1, 2), Range(5, 9)});

      Assert.That(mySelections, Is.EqualTo(new[] {VsSelection(1, 2), VsSelection(5, 9)}));
      Assert.That(synchronized, Is.EqualTo(1));
    }
  }
}
