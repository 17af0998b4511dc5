/*
 * Saves the architecture graph currently shown in the diagram viewer to a file the user chooses.
 * The entry is enabled only when the viewer's descriptor is an ArchitectureGraphDescriptor that
 * reports IsBinded. Execute re-reads the descriptor and the solution from the data context and
 * returns early if either is missing. It then asks for a target path and hands it to
 * SaveCurrentGraph.
 */
using System.Windows.Forms;
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.Util;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Save Architecture Graph...", Icon = typeof(DiagrammingThemedIcons.SaveGraph), Id = 2524)]
  public class SaveArchitectureGraphAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      return graphDescriptor != null && graphDescriptor.IsBinded;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return;

      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return;

      var saveFileDialog = new SaveFileDialog();
      saveFileDialog.OverwritePrompt = true;
      // The dialog proposes the name mySession. Because DefaultExt is set, a name typed without an
      // extension gets argr appended, and OverwritePrompt asks before an existing file is
      // replaced.
      saveFileDialog.FileName = "mySession";
      saveFileDialog.DefaultExt = "argr";
      saveFileDialog.Filter = "Architecture Graph (*.argr)|*.argr";
      saveFileDialog.InitialDirectory =
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
      if (saveFileDialog.ShowDialog() != DialogResult.OK) return;

      var path = FileSystemPath.TryParse(saveFileDialog.FileName);
      if (path.IsEmpty) return;

      graphDescriptor.SaveCurrentGraph(path);
    }
  }
}
