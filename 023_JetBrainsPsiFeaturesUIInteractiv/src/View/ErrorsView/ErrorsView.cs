using System.Windows;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView
{
  /// <summary>
  /// The errors view of the older tree: its tool window, whose content (the tree of the errors) it makes, which the
  /// actions on issues find in their data context; navigating to a file shows the window with the file selected.
  /// </summary>
  [SolutionComponent]
  public class ErrorsView
  {
    private readonly HighlightingResultsMap myIssueSet;
    private readonly IActionManager myActionManager;
    private readonly ToolWindowClass myToolWindowClass;
    private ErrorsViewControl myControl;

    public ErrorsView(Lifetime lifetime, HighlightingResultsMap issueSet, ToolWindowManager toolWindowManager, IActionManager actionManager)
    {
      myIssueSet = issueSet;
      myActionManager = actionManager;
      myToolWindowClass = toolWindowManager.Classes.GetItem<ErrorsViewToolWindowDescriptor>();
      myToolWindowClass.RegisterEmptyContent(lifetime, _ => new ErrorsViewToolWindowContent(this));
    }

    public void Activate() => myToolWindowClass.Show(true);

    /// <summary>The window's content: the tree, which the actions find in their data context while it lives.</summary>
    public UIElement CreateToolWindow(Lifetime lifetime) => new System.Windows.Forms.Integration.WindowsFormsHost {Child = CreateControl(lifetime)};

    internal ErrorsViewControl CreateControl(Lifetime lifetime)
    {
      var control = new ErrorsViewControl(myIssueSet);
      myActionManager.DataContexts.RegisterDataRule(lifetime, "ErrorsView", ErrorsViewControl.CONTROL_DATA_CONSTANT, _ => control);
      myControl = control;
      lifetime.OnTermination(() =>
      {
        if (myControl == control)
          myControl = null;
        control.Dispose();
      });
      return control;
    }

    public void Navigate(IPsiSourceFile sourceFile)
    {
      Activate();
      myControl?.Select(sourceFile);
    }
  }
}
