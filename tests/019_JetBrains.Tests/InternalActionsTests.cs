/*
 * Tests two internal actions of the backend against the IDE's side of the protocol. The process
 * explorer's attach reaches the IDE through a proxy injected into a component container. The
 * performance guide's action sets switches and dumps its results to the temporary folder. Each
 * test builds its own container and data contexts, with rules that hand the actions the container
 * and the other values they read, and then checks the effect of the call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.PerformanceGuide;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal.PerformanceGuide;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.ProcessExplorer;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;
using JetBrains.Platform.VisualStudio.SinceVs14.Shell.PerformanceGuide;
using JetBrains.Rd.Reflection;
using JetBrains.UI.SrcView.ProcessExplorer;
using NUnit.Framework;
using ProcessExplorerWindow = JetBrains.UI.Features.ProcessExplorer.ProcessExplorer;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class InternalActionsTests
  {
    /// <summary>
    /// The process explorer's attach: offered while the explorer is open with a process selected, it asks the IDE's
    /// debugger to attach to the first selected process.
    /// </summary>
    [Test]
    public void TheAttachActionAsksTheIdeToAttachToTheSelectedProcess()
    {
      using (var ends = new ShellEnds())
      {
        var ide = new IdeProcessExplorer();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        // This container holds the shell's components. The proxy injected next lets the action
        // reach the IDE's process explorer through it.
        var container = new ComponentContainer(ends.Lifetime, "Shell");
        PublishComponent.InjectProxyToContainer<IProcessExplorerInterop>(ends.Lifetime, ends.Backend, container);
        var contexts = new DataContexts();
        // The action finds the container through this rule and the selected processes through the
        // next one. The order of the list decides which process is attached to.
        contexts.RegisterDataRule(ends.Lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) container);
        contexts.RegisterDataRule(ends.Lifetime, "Processes", ProcessExplorerWindow.ProcessTreeSelectedItems,
          _ => new List<IProcessTreeItem> {new Process(42), new Process(7)});
        IExecutableAction action = new ProcessExplorerAttachToProcessActionHandler();
        // No process explorer is registered yet, so the action is not offered.
        Assert.That(action.Update(contexts.Empty, new ActionPresentation(), null), Is.False);

        container.Register(new ProcessExplorerWindow());
        Assert.That(action.Update(contexts.Empty, new ActionPresentation(), null), Is.True);
        // The call crosses the protocol, so the test waits for the IDE's list instead of checking
        // it at once. Process 42 is first in the selection, so it alone is expected.
        action.Execute(contexts.Empty, null);
        ShellEnds.WaitFor(() => ide.Attached.Count == 1, "the IDE was not asked to attach");
        // The list is written under the same lock in AttachToProcess.
        lock (ide.Attached)
          Assert.That(ide.Attached, Is.EqualTo(new[] {42}));
      }
    }

    /// <summary>
    /// The performance guide's fix: each switch of the guide is set to its recommended value, and the results are
    /// dumped.
    /// </summary>
    [Test]
    public void TheFixActionSetsEachSwitchToItsRecommendedValue()
    {
      using (var ends = new ShellEnds())
      {
        // The recommended value is 2 and the current value is set to 0 below, so the action has a
        // switch to change. The lambda turns a value into the text the dump shows, such as Option
        // 2.
        var handler = (VsSwitchHandlerFactory14.VsOptionSwitchHandler) new VsSwitchHandlerFactory14().CreateHandler("StartPage",
          "The start page", "Start page", "OnEnvironmentStartup", 2, option => "Option " + option, false);
        handler.VsValue = 0;
        var container = new ComponentContainer(ends.Lifetime, "Shell").Register(handler);
        // The guide is created through the container and registered in it, where the action looks
        // it up through the components rule.
        container.Register(container.Create(typeof(PerformanceGuide)));
        var contexts = new DataContexts();
        contexts.RegisterDataRule(ends.Lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) container);
        // Dumps already in the temporary folder are listed first, so only the one this action
        // writes is counted and deleted.
        var dumps = Directory.GetFiles(Path.GetTempPath(), "Dump-*.txt");

        new FixPerformanceSwitches().Execute(contexts.Empty, null);

        Assert.That(handler.VsValue, Is.EqualTo(2));
        var written = Directory.GetFiles(Path.GetTempPath(), "Dump-*.txt").Except(dumps)
          .Where(dump => File.ReadAllText(dump).Contains("StartPage -> Correct (Option 2)")).ToList();
        // The files are deleted before the count is asserted, so a failing count still leaves no
        // dump behind.
        written.ForEach(File.Delete);
        Assert.That(written, Has.Count.EqualTo(1), "the results are dumped");
      }
    }

    /// <summary>
    /// A selected item of the process tree that carries only its process id.
    /// </summary>
    private sealed class Process : IProcessTreeItem
    {
      public Process(int processId) => Data = new ProcessTreeItemData(processId);

      public ProcessTreeItemData Data { get; }
    }

    /// <summary>The IDE's process explorer: it notes the processes it is asked to attach to.</summary>
    private sealed class IdeProcessExplorer : RdExtReflectionBindableBase, IProcessExplorerInterop
    {
      public readonly List<int> Attached = new List<int>();

      public void AttachToProcess(int processId)
      {
        // The test reads the list under this same lock while it waits.
        lock (Attached)
          Attached.Add(processId);
      }
    }
  }
}
