/*
 * Saves the current architecture diagram to an .argr file chosen in a save dialog. Update enables
 * the action only for an ArchitectureGraphDescriptor whose IsBinded is true. Execute also requires
 * a solution in context, asks for a file name and passes the parsed path to SaveCurrentGraph.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Resources.Shell;
using System;
using System.Windows.Forms;
using JetBrains.Util;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions {
  [Action("Save Architecture Graph...", Icon = typeof(DiagrammingThemedIcons.SaveGraph), Id = 2524)]
  public class SaveArchitectureGraphAction : IExecutableAction {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      // IsBinded is tested only here; Execute does not check it again.
      return archGraphDescriptor != null && archGraphDescriptor.IsBinded;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor == null)
        return;

      // The solution is not passed on; its absence merely stops the action.
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution==null)
        return;

      // OverwritePrompt asks before replacing an existing file. DefaultExt appends the extension
      // when none is typed, so accepting the default "mySession" yields mySession.argr.
      var savedlg = new SaveFileDialog();
      savedlg.OverwritePrompt = true;
      savedlg.FileName = "mySession";
      savedlg.DefaultExt = "argr";
      savedlg.Filter = @"Architecture Graph (*.argr)|*.argr";
      savedlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

      if (savedlg.ShowDialog() != DialogResult.OK)
        return;

      var path = FileSystemPath.TryParse(savedlg.FileName);
      // An empty parsed path ends the action without writing anything.
      if (path.IsEmpty)
        return;

      archGraphDescriptor.SaveCurrentGraph(path);
    }
  }
}
