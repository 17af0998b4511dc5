using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Design;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Common.Features.IntelliSense;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense;
using JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense.MEF;
using JetBrains.TextControl.Transport;
using JetBrains.VsIntegration.Interop.Declarations;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion.Data;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class CompletionTests
  {
    private readonly Mock<IWpfTextView> myView = new Mock<IWpfTextView>();
    private readonly Mock<IAsyncCompletionBroker> myBroker = new Mock<IAsyncCompletionBroker>();
    private readonly VsIntellisenseTextControlTransport myTransport = new VsIntellisenseTextControlTransport();

    public CompletionTests() => myView.Setup(view => view.Properties).Returns(new PropertyCollection());

    private Mock<IAsyncCompletionSession> Trigger()
    {
      var session = new Mock<IAsyncCompletionSession>();
      session.Setup(s => s.TextView).Returns(myView.Object);
      session.Setup(s => s.Properties).Returns(new PropertyCollection());
      myBroker.Raise(broker => broker.CompletionTriggered += null, new CompletionTriggeredEventArgs(session.Object, myView.Object));
      return session;
    }

    /// <summary>Visual Studio's MEF makes the controller of a view; a completion session that Visual Studio starts there is
    /// dismissed while the product's lookup is shown, and kept (not to be interrupted, the lookup hidden) while Visual
    /// Studio's own completion command runs, until it is dismissed.</summary>
    [Test]
    public void VisualStudiosCompletionGivesWayToTheLookupUnlessItsCommandRuns()
    {
      using var lifetime = new LifetimeDefinition();
      var mef = new CompositionContainer(new TypeCatalog(typeof(VsAsyncIntellisenseControllerSinceVs16).GetNestedTypes(System.Reflection.BindingFlags.NonPublic)));
      mef.ComposeExportedValue(myBroker.Object);
      var provider = mef.GetExportedValues<IIntellisenseControllerProvider>().Single();
      Assert.That(provider.TryCreateIntellisenseController(myView.Object, new ITextBuffer[0]), Is.Not.Null);
      var transport = new TransportTextControl();
      transport.PropertyBag.GetOrCreateProperty(VsIntellisenseTextControlTransport.PropertyBagId, null).Value = myTransport;
      var textControl = new VisualStudio2019(lifetime.Lifetime).OpenTextControl(lifetime.Lifetime, new VsTextControlDevTenEnvoy(myView.Object), transport);
      textControl.GetComponents<VsTextControlCompletionController16>().Single();
      var hidden = 0;
      myTransport.HideMelbeTraLookup.Advise(lifetime.Lifetime, _ => hidden++);

      myTransport.IsMelbeTraLookupShown.Value = true;
      Trigger().Verify(session => session.Dismiss());

      Mock<IAsyncCompletionSession> kept = null;
      textControl.GetComponents<VsTextControlIntellisenseCommandFilter>().Single()
        .Execute(new CommandID(VsKnownCommands.VsStd2KCmdGuid, (int) VsKnownCommands.VSStd2KCmdID.COMPLETEWORD), () => kept = Trigger());
      kept.Verify(session => session.Dismiss(), Times.Never);
      Assert.That(myTransport.IsNonInterruptableVsCompletionActive.Value, Is.True);
      Assert.That(hidden, Is.EqualTo(1));

      kept.Raise(session => session.Dismissed += null, System.EventArgs.Empty);
      Assert.That(myTransport.IsNonInterruptableVsCompletionActive.Value, Is.False);
    }
  }
}
