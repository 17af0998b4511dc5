/*
 * Provides two menu actions for issue reports in the WPF environment. One loads a saved .zip or
 * .xml report into the solution's IssuesReportPresenter. The other saves the shown inspection
 * results as XML. Saving takes its results descriptor from the tree-model browser in the context
 * or, when that is absent, from the active tab of the inspection tool window. It then writes the
 * filtered issues in a cancellable UI task and deletes the file when the task returns false. Load
 * failures are shown in a message box and logged instead of propagating.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.IssuesReport
{
  using System;
  using System.Linq;
  using System.Windows.Controls;
  using System.Windows.Forms;
  using JetBrains.Annotations;
  using JetBrains.Application;
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.Application.DataContext;
  using JetBrains.Application.I18n;
  using JetBrains.Application.Progress;
  using JetBrains.Application.UI.Actions;
  using JetBrains.Application.UI.ActionsRevised.Menu;
  using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
  using JetBrains.Application.UI.Controls.TreeView;
  using JetBrains.Application.UI.Icons.CommonThemedIcons;
  using JetBrains.Application.UI.Progress;
  using JetBrains.Application.UI.ToolWindowManagement;
  using JetBrains.Application.UI.TreeBrowser;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.DataContext;
  using JetBrains.MelbeTra.Feature.Services.InspectThis;
  using JetBrains.Ide.TreeBrowser;
  using JetBrains.PsiFeatures.UIInteractive.Core.InspectThis;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection;
  using JetBrains.MelbeTra.Daemon.SolutionAnalysis.IssuesSerializer;
  using JetBrains.UI.CrossFramework;
  using JetBrains.Util;
  using JetBrains.Util.Logging;
  using JetBrains.Util.Special;

  /// <summary>
  /// Ties the components in this namespace to the WPF UI environment zone.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<IWpfUIEnvZone> { }

  [Action(typeof (Strings), nameof (Strings.LoadSavedIssuesReportActionText), Id = 2207)]
  public class LoadIssuesReportAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Enabled only when the context carries a solution, which Execute needs to reach the
      // presenter.
      return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // CheckFileExists makes the dialog refuse names that do not exist; the filter lists zip and
      // xml reports first, with all files as a fallback.
      var fileSystemDialog = new OpenFileDialog
                             {
                               CheckFileExists = true,
                               AddExtension = false,
                               Filter = @"Report files (*.zip;*.xml)|*.zip;*.xml|All files (*.*)|*.*"
                             };
      if (fileSystemDialog.ShowDialog() != DialogResult.OK)
        return;

      var fileName = fileSystemDialog.FileName;
      if (string.IsNullOrEmpty(fileName))
        return;

      // The name is parsed in the solution context and checked once more, so a file that is no
      // longer there ends the action without a message.
      var filePath = VirtualFileSystemPath.ParseVirtualPathSafe(fileName, InteractionContext.SolutionContext);
      if (!filePath.ExistsFile)
        return;

      var reportPresenter = context.GetData(ProjectModelDataConstants.SOLUTION).GetComponent<IssuesReportPresenter>();
      // Any exception from showing the report is reported to the user with the file name as
      // caption, then logged, not rethrown.
      try
      {
        reportPresenter.ShowIssueReport(filePath);
      }
      catch (Exception e)
      {
        JetBrains.Util.MessageBox.ShowError(
          Strings.Exception__Text.Format(e.Message.NON_LOCALIZABLE()),
          Strings.ImportingIssuesFrom__Caption.Format(filePath.Name.NON_LOCALIZABLE()));
        Logger.LogExceptionSilently(e);
      }
    }
  }

  [Action(typeof (Strings), nameof (Strings.SaveIssuesReportActionText), Id = 2498,
    Icon = typeof (CommonThemedIcons.Save))]
  public class SaveIssuesReportAction : IExecutableAction, INeedMainThreadToUpdateAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var treeModelBrowserModelDescriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR);

      // Enabled when either the context's tree browser shows inspection results or the inspection
      // tool window has an active panel; Execute tries the same two sources in the same order.
      return treeModelBrowserModelDescriptor is InspectionResultDescriptorBase ||
             FindInspectionPanel(context) != null;
    }

    [CanBeNull]
    static InspectionPanel FindInspectionPanel([NotNull] IDataContext context)
    {
      // Walks from the tool window class to its active instance, that instance's frame, and the
      // ContentControl hosting the panel; a missing link at any step returns null.
      var plugin = context.GetComponent<InspectionToolWindowDescriptor>();
      var toolWindowClass =
        context.GetComponent<ToolWindowManager>().Classes[plugin] as TabbedToolWindowClass;
      if (toolWindowClass == null)
        return null;

      var instance = toolWindowClass.ActiveInstance.Value;
      if (instance == null)
        return null;

      var frame = toolWindowClass.GetFrame(instance);
      if (frame == null)
        return null;

      // IfNotNull stops the chain at the first null, so a frame with no content or with a
      // different control type ends up as null here.
      var contentControl =
        frame.Content.Value
          .IfNotNull(frameContent => frameContent.Control.Value as EitherControlAutomation)
          .IfNotNull(frameControl => frameControl.EitherControl)
          .IfNotNull(frameEitherControl => frameEitherControl.Element) as ContentControl;
      if (contentControl == null)
        return null;

      return contentControl.Content as InspectionPanel;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Only XML is offered, and AddExtension appends the extension to a name typed without it.
      var fileSystemDialog = new SaveFileDialog
                             {
                               AddExtension = true,
                               Filter = @"Report files (*.xml)|*.xml",
                             };
      if (fileSystemDialog.ShowDialog() != DialogResult.OK)
        return;

      var fileName = fileSystemDialog.FileName;
      if (string.IsNullOrEmpty(fileName))
        return;

      var outputPath = FileSystemPath.Parse(fileName);

      var inspectionResultDescriptor =
        context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as InspectionResultDescriptorBase;
      // When the context holds no results descriptor, the descriptor of the panel found through
      // the tool window is cast to the results base type instead.
      if (inspectionResultDescriptor == null)
      {
        var inspectionPanel = FindInspectionPanel(context);
        inspectionResultDescriptor = (InspectionResultDescriptorBase) inspectionPanel.Descriptor;
      }

      var solution = inspectionResultDescriptor.Solution;
      var issuesReportWriter = solution.GetComponent<IssuesReportWriter>();
      var taskExecutor = solution.GetComponent<UITaskExecutorSwitchingImplementation>();

      // The tree view from the context becomes the owner of the progress task.
      var owner = context.GetData(TreeModelBrowserX.TREE_MODEL_VIEW);

      // The save runs as a cancellable task, and its boolean result decides below whether the
      // output file is kept.
      var saveTask = taskExecutor.CreateExecutor(owner: owner)
        .ExecuteTask(Strings.SaveIssuesReport_Text, TaskCancelable.Yes,
          progress =>
          {
            // The progress caption names only the file, not the full path.
            progress.TaskName = Strings.SaveIssuesReportTo__Text.Format(outputPath.Name.NON_LOCALIZABLE());

            // The filtered issues are materialised with ToList, so the writer receives a fixed
            // list together with the descriptor's scope.
            outputPath.WriteStreamExclusive(output =>
              issuesReportWriter.WriteReport(progress, output, inspectionResultDescriptor.Scope,
                inspectionResultDescriptor.FilteredIssues.ToList()));
          });

      // When the task returns false the output file is deleted, so no partial report stays at the
      // chosen path.
      if (!saveTask)
      {
        outputPath.Delete();
      }
    }
  }
}
