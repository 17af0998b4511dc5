using System.IO;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.ResultList;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.DocumentManagers;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.StackTrace;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.ExecutionHosting;
using JetBrains.MelbeTra.Feature.Services.StackTraces;
using JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace;
using JetBrains.MelbeTra.Feature.Services.UI.ActiveText;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Core.StackTraces;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  [TestFixture]
  public class StackTraceTests
  {
    /// <summary>The IDE's main window, which hooks no window here.</summary>
    private sealed class MainWindow : IMainWindowPopupWindowContext, IWindowsHookManager
    {
      public PopupWindowContextSource Source => null;
    }

    /// <summary>A pasted stack trace becomes a read-only session of its frames, one a line; the session that has the
    /// focus last is the list of results that navigation goes through and the explorer's active text control.</summary>
    [Test]
    public void APastedStackTraceIsASessionThatNavigationGoesThroughWhileFocused()
    {
      using var lifetime = new LifetimeDefinition();
      var locks = new ShellLocks();
      var dataContexts = new DataContexts();
      Shell.Start(new ComponentContainer(lifetime.Lifetime, "Shell").Register(locks).Register(dataContexts));
      var window = new MainWindow();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "traces.sln")), null, null, locks, null);
      var factory = new StackTraceSessionFactory(new DocumentMarkupManager(), locks, new TextControlManager(new RunningTextControls()), solution,
        new StackTraceOptions(), new IdeInMemoryDocumentFactory(), window, new StackTracePathResolverCache(), window, new ActionManager(),
        new CandidatesNavigator(), new LinkNavigator());
      var results = new ResultListManager();

      var first = factory.CreateStackTraceSession(null, lifetime.Lifetime,
        "System.InvalidOperationException: empty at Shop.Cart.Add(Int32 count) in Cart.cs:line 12   at Shop.Program.Main()", results);
      var second = factory.CreateStackTraceSession(null, lifetime.Lifetime, "at Shop.Program.Run()", results);

      Assert.That(first.TextControl.Document.GetText(),
        Is.EqualTo("System.InvalidOperationException: empty\n   at Shop.Cart.Add(Int32 count) in Cart.cs:line 12\n   at Shop.Program.Main()"));
      Assert.That(results.CurrentResultList, Is.SameAs(second));
      first.TextControl.Window.IsFocused.Value = true;
      Assert.That(results.CurrentResultList, Is.SameAs(first));
      Assert.That(dataContexts.Empty.GetData(TreeModelBrowser.NAVIGATE_OCCURRENCE_PROVIDER), Is.SameAs(first));
      Assert.That(dataContexts.Empty.GetData(StackTraceManager.ACTIVE_STACK_TRACE_TEXT_CONTROL), Is.SameAs(first.TextControl));
    }
  }
}
