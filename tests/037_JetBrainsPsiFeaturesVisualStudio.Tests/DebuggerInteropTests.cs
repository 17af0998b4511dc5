using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button;
using JetBrains.PsiFeatures.VisualStudio.Protocol.Frontend.Debugger;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Rd;
using JetBrains.Rd.Impl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.Debugger.Interop;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class DebuggerInteropTests
  {
    private LifetimeDefinition myLifetime;
    private VisualStudio myVisualStudio;
    private IVsDebuggerInterop myInterop;
    private ComponentContainer myContainer;

    /// <summary>The IDE's shell as its container makes it in Visual Studio: the debugger's components of this part and of
    /// Visual Studio's integration, over Visual Studio's services and the protocol's shell of the frontend.</summary>
    [SetUp]
    public void StartShell()
    {
      myLifetime = new LifetimeDefinition();
      myVisualStudio = new VisualStudio();
      var folder = Path.Combine(Path.GetTempPath(), "037-shell-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      myLifetime.Lifetime.OnTermination(() => Directory.Delete(folder, true));
      foreach (var assembly in new[] {typeof(DebuggerInterop), typeof(VsDebuggerSettings), typeof(JustVs10.Debugger.VsDebuggerInternalWrapperJustVs10)})
        File.Copy(assembly.Assembly.Location, Path.Combine(folder, Path.GetFileName(assembly.Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudioHostZone));
      // The frontend's end of its connection with the backend.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var accepted = listener.AcceptSocketAsync();
      SocketWire.Connect(myLifetime.Lifetime, ((IPEndPoint) listener.LocalEndpoint).Port);
      var protocol = new JetBrains.Rd.Protocol(new Serializers(), new Identities(true), new SocketWire(myLifetime.Lifetime, accepted.Result));
      listener.Stop();
      // The shell's threading is made first: the locks take its dispatcher, that of this thread.
      var threading = new ShellThreading();
      var catalogSet = new ShellPartCatalogSet(catalog);
      var container = new ComponentContainer(myLifetime.Lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(catalogSet)
        .Register(catalogSet).Register(new ShellLocks()).Register(new SettingsStore()).Register(new RawVsServiceProvider(myVisualStudio))
        .Register(new RdShell(protocol, new IRdConfigurator[0])).Register(new DocumentMarkupManager());
      // The shell's threading, where its locks aren't it.
      if (!container.GetComponents<IThreading>().Any())
        container.Register(threading);
      container.Compose();
      Shell.Start(container);
      myInterop = container.GetComponents<IVsDebuggerInterop>().Single();
      myContainer = container;
    }

    [TearDown]
    public void StopShell() => myLifetime.Terminate();

    /// <summary>The backend asks for the type of an expression of the current frame. (Whether it names a local is not
    /// asked here: that path releases Visual Studio's COM objects, which managed stand-ins aren't.)</summary>
    [Test]
    public void EvaluatesOtherExpressionsOnlyWhenAllowedAndWithoutSideEffectsUnlessAllowed()
    {
      var frame = myVisualStudio.Frame = new Frame("Main", @"C:\src\Program.cs");
      frame.Expressions["order.Customer"] = new Value("order.Customer", "object {Shop.Customer}");

      Assert.That(myInterop.QueryExpressionsType("order.Customer", true, false, @"C:\src\Other.cs"), Is.Null, "another file's frame");
      Assert.That(myInterop.QueryExpressionsType("order.Customer", false, false, null), Is.Null);
      Assert.That(frame.Evaluations, Is.Empty);
      Assert.That(myInterop.QueryExpressionsType("order.Customer", true, false, null), Is.EqualTo("Shop.Customer"));
      Assert.That(myInterop.QueryExpressionsType("order.Customer", true, true, null), Is.EqualTo("Shop.Customer"));
      Assert.That(frame.Evaluations.Select(flags => (flags & enum_EVALFLAGS.EVAL_NOSIDEEFFECTS) != 0), Is.EqualTo(new[] {true, false}));
    }

    /// <summary>The backend names the frame's file in other letter case than the debugger does, as Windows' paths may.</summary>
    [Test]
    public void MatchesTheFramesFileWhateverItsLetterCase()
    {
      var frame = myVisualStudio.Frame = new Frame("Main", @"C:\src\Program.cs");
      frame.Expressions["order.Customer"] = new Value("order.Customer", "object {Shop.Customer}");

      Assert.That(myInterop.QueryExpressionsType("order.Customer", true, false, @"c:\SRC\program.cs"), Is.EqualTo("Shop.Customer"));
    }

    [Test]
    public void SplitsAValueOfManyChildrenIntoRangesThatFetchTheirOwnChildren()
    {
      var items = new Value("items", "int[]", Enumerable.Range(0, 250).Select(i => new Value($"[{i}]", "int")).ToArray());
      var settings = Shell.Instance.GetComponent<SettingsStore>().BindToContextTransient(ContextRange.ApplicationWide);
      // Not disposed: disposing releases Visual Studio's COM objects, which managed stand-ins aren't.
      var property = DebugProperty2.CreateFromProperty(items, null, null, null, true, settings);

      property.BuildChildren();
      var ranges = property.GetChildren().Cast<DebugEnumerableProperty>().ToList();
      Assert.That(ranges.Select(range => (range.Start, range.Stop)), Is.EqualTo(new[] {(0, 100), (100, 200), (200, 250)}));
      ranges[2].BuildChildren();
      Assert.That(ranges[2].GetChildren().Cast<DebugProperty2>().Select(child => child.GetName()),
        Is.EqualTo(Enumerable.Range(200, 50).Select(i => $"[{i}]")));
    }

    /// <summary>The predictive debugger's button, drawn on a method's line, highlights the line until the drawing ends.</summary>
    [Test]
    public void ThePredictiveButtonHighlightsItsLineUntilItsDrawingEnds()
    {
      var button = myContainer.GetComponents<IPredictiveDebuggerRunner>().OfType<PredictiveButtonHighlighting>().Single();
      var document = new Document("void Main()\n{\n}\n", Encoding.UTF8);
      var markup = myContainer.GetComponents<IDocumentMarkupManager>().Single().GetMarkupModel(document);
      var drawing = new LifetimeDefinition();

      button.Draw(drawing.Lifetime, new DocumentRange(document, new TextRange(0, 11)));
      Assert.That(markup.GetHighlightersEnumerable().Select(highlighter => highlighter.Range), Is.EqualTo(new[] {new TextRange(0, 11)}));
      drawing.Terminate();
      JetDispatcher.Run(() => markup.GetHighlightersEnumerable().Any(), TimeSpan.FromSeconds(10));
      Assert.That(markup.GetHighlightersEnumerable(), Is.Empty);
      Assert.That(button.CurrentRange.IsValid(), Is.False);
    }
  }
}
