using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense.MEF;
using JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Intellisense;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Utilities;
using Moq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class IntellisenseHostTests
  {
    /// <summary>The shell's IntelliSense host, as the IDE in Visual Studio 2019 makes it: Visual Studio's code completion
    /// is active while the view's asynchronous session is not dismissed; without a session, while the completor window of
    /// Visual Studio's active view is.</summary>
    [Test]
    public void VisualStudiosCompletionIsActiveWhileItsSessionIsNotDismissed()
    {
      using var lifetime = new LifetimeDefinition();
      var view = new Mock<IWpfTextView>();
      view.Setup(v => v.Properties).Returns(new PropertyCollection());
      var broker = new Mock<IAsyncCompletionBroker>();
      var mef = new CompositionContainer(new TypeCatalog(typeof(VsAsyncIntellisenseControllerSinceVs16).GetNestedTypes(System.Reflection.BindingFlags.NonPublic)));
      mef.ComposeExportedValue(broker.Object);
      mef.GetExportedValues<IIntellisenseControllerProvider>().Single().TryCreateIntellisenseController(view.Object, new ITextBuffer[0]);
      var map = new MapTextControlIdsToTextViews();
      var id = new RunningTextControlId(7);
      map.Register(lifetime.Lifetime, id, view.Object);
      var legacyView = new Mock<IVsTextView>();
      var legacyViewEx = legacyView.As<IVsTextViewEx>();
      legacyViewEx.Setup(v => v.IsCompletorWindowActive()).Returns(1);
      var textManager = new Mock<IVsTextManager>();
      var active = legacyView.Object;
      textManager.Setup(m => m.GetActiveView(1, null, out active)).Returns(0);
      var folder = Path.Combine(Path.GetTempPath(), "026-shell-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      File.Copy(typeof(VsIntellisenseHostSinceVs16).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(VsIntellisenseHostSinceVs16).Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019EditingZone));
      var shell = new ComponentContainer(lifetime.Lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(new ShellPartCatalogSet(catalog))
        .Register(map).Register(textManager.Object).Register(Logger.GetLogger("Shell"));
      var host = shell.GetComponents<VsIntellisenseHostSinceVs16>().Single();

      Assert.That(host.IsHostCodeCompletionActive(id), Is.False);
      legacyViewEx.Setup(v => v.IsCompletorWindowActive()).Returns(0);
      Assert.That(host.IsHostCodeCompletionActive(id), Is.True);

      var session = new Mock<IAsyncCompletionSession>();
      broker.Setup(b => b.GetSession(view.Object)).Returns(session.Object);
      legacyViewEx.Setup(v => v.IsCompletorWindowActive()).Returns(1);
      Assert.That(host.IsHostCodeCompletionActive(id), Is.True);
      session.Setup(s => s.IsDismissed).Returns(true);
      Assert.That(host.IsHostCodeCompletionActive(id), Is.False);
    }
  }
}
