using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Intellisense;
using JetBrains.TextControl.Transport;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion.Data;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Moq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class AsyncCompletionSourceTests
  {
    /// <summary>Visual Studio's MEF makes the completion source, which asks the bridge that a text control opened in the
    /// view has (a component of the text control, as the IDE makes it): Visual Studio's completion session is dismissed
    /// while the product's lookup is active, or where the content type has Visual Studio's completion off.</summary>
    [Test]
    public void VisualStudiosCompletionIsDismissedWhileTheLookupIsActive()
    {
      using var lifetime = new LifetimeDefinition();
      var view = new Mock<IWpfTextView>();
      view.Setup(v => v.Properties).Returns(new PropertyCollection());
      var folder = Path.Combine(Path.GetTempPath(), "026-view-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      File.Copy(typeof(VsIntellisenseHostSinceVs16).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(VsIntellisenseHostSinceVs16).Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019EditingZone));
      var textControl = new ComponentContainer(lifetime.Lifetime, "TextControl").RegisterCatalog<VsTextControlComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(new VsTextControlDevTenEnvoy(view.Object)).Register(Logger.GetLogger("TextControl"))
        .Register(new TransportTextControl()).Register(new ShellThreading()).Register(new ProductConfigurations());
      textControl.Compose();
      var sources = typeof(VsIntellisenseHostSinceVs16).Assembly.GetTypes().Where(type => typeof(IAsyncCompletionSourceProvider).IsAssignableFrom(type));
      var source = new CompositionContainer(new TypeCatalog(sources)).GetExportedValues<IAsyncCompletionSourceProvider>().Single().GetOrCreate(view.Object);
      var contentType = new Mock<IContentType>();
      contentType.Setup(type => type.IsOfType("HTML")).Returns(true);
      var snapshot = new Mock<ITextSnapshot>();
      snapshot.Setup(s => s.ContentType).Returns(contentType.Object);
      var location = new SnapshotPoint(snapshot.Object, 0);
      var trigger = new CompletionTrigger(CompletionTriggerReason.Invoke, snapshot.Object);

      Mock<IAsyncCompletionSession> Complete()
      {
        var session = new Mock<IAsyncCompletionSession>();
        session.Setup(s => s.TextView).Returns(view.Object);
        session.Setup(s => s.Properties).Returns(new PropertyCollection());
        source.GetCompletionContextAsync(session.Object, trigger, location, new SnapshotSpan(location, 0), CancellationToken.None).Wait();
        return session;
      }

      Complete().Verify(session => session.Dismiss(), Times.Never);
      var context = VsIntellisenseContext.GetOrCreate(view.Object);
      context.MelbeTraLookupIsActive.Value = true;
      Complete().Verify(session => session.Dismiss());
      context.MelbeTraLookupIsActive.Value = false;
      context.CompletionDisabledContentTypes.Add("HTML");
      Complete().Verify(session => session.Dismiss());
    }
  }
}
