/*
 * Runs a refactoring workflow through WinformsRefactoringActionHostProvider and checks that it
 * executes without leaving a wizard form open. The shell container holds a minimal UI application,
 * its locks, the hooks and a worker thread shop. The solution's container holds the shell locks.
 * The host gets a Workflow whose single Page returns null from Commit. Workflow logs each Execute
 * call in Executed, and the test expects exactly one entry once ExecuteRefactoring returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Progress;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Validation;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>A refactoring's workflow run in the WinForms wizard window, as the refactoring action's host provider runs it.</summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class WinformsRefactoringHostTests
  {
    /// <summary>
    /// Acts as the application, the simple application and its own main window. GetPrimaryWindow
    /// returns null, so no owner window is offered.
    /// </summary>
    private sealed class UIApplication : IUIApplication, IUIApplicationSimple, IMainWindow
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();

      public IMainWindow MainWindow => this;

      public IWin32Window GetPrimaryWindow() => null;
    }

    private sealed class Hooks : IWindowsHookManager
    {
    }

    /// <summary>
    /// Each page returns the page it was given as the next one, so pages form a chain. A null next
    /// page ends the chain.
    /// </summary>
    private sealed class Page : IRefactoringPage
    {
      private readonly IRefactoringPage myNext;

      public Page(string title, IRefactoringPage next)
      {
        Title = title;
        myNext = next;
      }

      /// <summary>
      /// Goes up by one on each Commit call.
      /// </summary>
      public int Commits { get; private set; }

      public string Title { get; }

      public string Description => "Choose the members";

      public bool Initialize(IProgressIndicator progressIndicator) => true;

      public bool RefreshContents(IProgressIndicator progressIndicator) => true;

      public IRefactoringPage Commit(IProgressIndicator progressIndicator)
      {
        Commits++;
        return myNext;
      }
    }

    /// <summary>
    /// Holds the solution, environment and first page it was given, reports HasUI as false, and
    /// logs its executions.
    /// </summary>
    private sealed class Workflow : IRefactoringWorkflow, IWorkflow<RefactoringActionGroup>
    {
      public Workflow(ISolution solution, IUIApplication environment, IRefactoringPage firstPage)
      {
        Solution = solution;
        Environment = environment;
        FirstPendingRefactoringPage = firstPage;
      }

      /// <summary>
      /// WorkflowExecuterLifetime is read from this definition.
      /// </summary>
      public LifetimeDefinition Definition { get; } = new LifetimeDefinition();

      public Lifetime WorkflowExecuterLifetime => Definition.Lifetime;

      public IUIApplication Environment { get; }

      public ISolution Solution { get; }

      public bool HasUI => false;

      public bool MightModifyManyDocuments => true;

      public IRefactoringPage FirstPendingRefactoringPage { get; }

      /// <summary>
      /// Gets one entry per Execute call.
      /// </summary>
      public List<string> Executed { get; } = new List<string>();

      public bool Execute(IProgressIndicator progressIndicator)
      {
        Executed.Add("changes made");
        return true;
      }

      /// <summary>
      /// The ampersand marks the mnemonic letter in the title.
      /// </summary>
      public string Title => "&Extract Class";
    }

    [Test]
    public void WorkflowWithoutPagesMakesItsChangesThroughTheHostsLastTaskAndShowsNoWindow()
    {
      // Disposing this definition at the end of the block ends both the shell container and the
      // solution container.
      using (var shell = new LifetimeDefinition())
      {
        // The wizard window takes the WPF theming, which Mono does not have: a workflow that shows no pages runs here.
        var application = new UIApplication();
        Shell.Start(new ComponentContainer(shell.Lifetime, "Shell").Register(application).Register(application.ShellLocks)
          .Register(new Hooks()).Register(new WorkerThreadShop()));
        var solution = new SolutionElement(FileSystemPath.Parse("/src/App.sln"), null, null, null, null);
        SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(shell.Lifetime, "Solution").Register(application.ShellLocks));
        // The workflow has a single page with no next page.
        var workflow = new Workflow(solution, application, new Page("Name of the class", null));

        // The assertions right after this call expect Execute to have already run when it returns.
        new WinformsRefactoringActionHostProvider().ExecuteRefactoring(null, workflow);

        Assert.That(workflow.Executed, Is.EqualTo(new[] {"changes made"}));
        // No RefactoringWizardForm may remain among the application's open forms.
        Assert.That(System.Windows.Forms.Application.OpenForms.OfType<RefactoringWizardForm>(), Is.Empty);
      }
    }
  }
}
