// Stand-in for the refactoring engine's wizard window (the engine is not rebuilt): the page shown (its title, its
// description and its own view, if it has one), the Back and Next buttons, whose clicks it tells, the option of keeping
// the modified files open, and the executers of the tasks that the pages run, one at a time.
using System;
using System.Windows.Forms;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Validation;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class RefactoringWizardForm : Form
  {
    private readonly Label myTitle = new Label {Name = "Title", Dock = DockStyle.Top, AutoSize = true};
    private readonly Label myDescription = new Label {Name = "Description", Dock = DockStyle.Top, AutoSize = true};
    private readonly Panel myPagePanel = new Panel {Name = "Page", Dock = DockStyle.Fill};
    private readonly Button myBack = new Button {Name = "Back", Text = "< &Back"};
    private readonly Button myNext = new Button {Name = "Next", Text = "&Next >"};
    private readonly CheckBox myKeepModifiedFilesOpen = new CheckBox {Name = "KeepModifiedFilesOpen", Text = "Open files that are changed", AutoSize = true};

    public RefactoringWizardForm(WorkflowExecuter executer, ITheming theming, FormValidators formValidators, HelpSystem helpSystem,
      DocumentSettings documentSettings, IUIApplication environment, DataContexts dataContexts, IAutomationViewsRegistry viewsRegistry)
    {
      Executer = executer;
      var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft};
      buttons.Controls.AddRange(new Control[] {myNext, myBack, myKeepModifiedFilesOpen});
      Controls.AddRange(new Control[] {myPagePanel, buttons, myDescription, myTitle});
      myBack.Click += (sender, args) => BackClicked?.Invoke(this, args);
      myNext.Click += (sender, args) => ContinueClicked?.Invoke(this, args);
      Content.Change.Advise(executer.Lifetime, ShowPage);
    }

    public WorkflowExecuter Executer { get; }

    /// <summary>The page shown.</summary>
    public IProperty<IRefactoringPage> Content { get; } = new Property<IRefactoringPage>("RefactoringWizardForm.Content");

    public bool HasBack
    {
      get => myBack.Enabled;
      set => myBack.Enabled = value;
    }

    public bool ShowKeepModifiedFilesOpen
    {
      get => myKeepModifiedFilesOpen.Visible;
      set => myKeepModifiedFilesOpen.Visible = value;
    }

    public event EventHandler ContinueClicked;

    public event EventHandler BackClicked;

    /// <summary>The executer of the task that runs now; null while none runs.</summary>
    public ITaskExecutor RunningTaskExecutor { get; private set; }

    /// <summary>An executer of a page's task, which runs it while the window waits.</summary>
    public ITaskExecutor CreateTaskExecutor() => new TaskExecutor(this);

    private void ShowPage(IRefactoringPage page)
    {
      myTitle.Text = page?.Title;
      myDescription.Text = page?.Description;
      myPagePanel.Controls.Clear();
      var continueEnabled = (page as IRefactoringPageWithView)?.ContinueEnabled;
      myNext.Enabled = continueEnabled?.Value ?? true;
      continueEnabled?.Change.Advise(Executer.Lifetime, enabled =>
      {
        if (Content.Value == page)
          myNext.Enabled = enabled;
      });
      if ((page as IRefactoringPageWithView)?.View?.Control is Control view)
      {
        view.Dock = DockStyle.Fill;
        myPagePanel.Controls.Add(view);
      }
    }

    private sealed class TaskExecutor : ITaskExecutor
    {
      private readonly RefactoringWizardForm myForm;

      public TaskExecutor(RefactoringWizardForm form)
      {
        myForm = form;
      }

      public bool ExecuteTask(string name, TaskCancelable cancelable, Action<IProgressIndicator> task)
      {
        myForm.RunningTaskExecutor = this;
        myForm.UseWaitCursor = true;
        try
        {
          var progress = NullProgressIndicator.Create();
          task(progress);
          return !progress.IsCanceled;
        }
        finally
        {
          myForm.UseWaitCursor = false;
          myForm.RunningTaskExecutor = null;
        }
      }
    }
  }
}
