/*
 * Opens the CopyLocal tool window on request and defines the types it is built from: a descriptor
 * type that identifies the window to the tool window manager, and content that wraps a
 * CopyLocalFilesViewModel for display. Show posts the opening work through the threading layer,
 * which runs it immediately when possible and queues it otherwise. The tool window manager is
 * resolved only when that work runs.
 */
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.CopyLocalHandling;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal
{
  [SolutionComponent]
  public class CopyLocalFileServiceWindow
  {
    private Lifetime myLifetime;
    private ILazy<ToolWindowManager> myToolWindowManager;
    private IThreading myThreading;

    public CopyLocalFileServiceWindow(Lifetime lifetime,[NotNull] ILazy<ToolWindowManager> toolWindowManager, IThreading threading)
    {
      myLifetime = lifetime;
      myToolWindowManager = toolWindowManager;
      myThreading = threading;
    }

    public void Show()
    {
      // The work is bound to the component lifetime, so queued work does not run once that
      // lifetime has ended. GetValueSync resolves the lazy manager at that point, and the
      // descriptor instance is looked up by its type.
      myThreading.ExecuteOrQueue(myLifetime, "CopyLocalFileServiceWindow::Show",
        () => myToolWindowManager.GetValueSync().Classes.GetItem<CopyLocalFileServiceWindowDescriptor>().Show());
    }
  }

  public class CopyLocalFileServiceWindowDescriptor : ToolWindowDescriptor
  {
    public CopyLocalFileServiceWindowDescriptor()
    {
    }
  }

  internal sealed class CopyLocalFileServiceWindowContent : NestedAutomationWrapper
  {
    /// <summary>
    /// Each content instance builds a fresh view model over the copy-local caches and hands it to
    /// the automation wrapper as the nested content.
    /// </summary>
    public CopyLocalFileServiceWindowContent(Lifetime lifetime, CopyLocalFilesCaches copyLocalCaches, ISolution solution,
      IShellLocks locks) : base(new CopyLocalFilesViewModel(lifetime, copyLocalCaches, solution, locks))
    {
    }
  }
}
