/*
 * Lets the user pick a saved graph snapshot file, parses it as XML through the shell's
 * IGraphPersistence component and opens the resulting graph in the ArchitectureGraphViewer. The
 * entry is offered only while a solution is in the data context. At execution the graph is bound
 * to that solution and shown with its user-view projects, or opened on its own when no solution is
 * available.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Compare With Saved...", Id = 2518)]
  public class OpenArchitectureGraphAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      return solution != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var graphPersistence = Shell.Instance.GetComponent<IGraphPersistence>();
      var fileDialog = new OpenFileDialog();
      fileDialog.Filter = "Architecture Graph Snapshots (*.argr)|*.argr";
      fileDialog.InitialDirectory =
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
      // Cancelling, or picking a path that is not an existing file, ends the action with nothing
      // opened.
      if (fileDialog.ShowDialog() != DialogResult.OK)
      {
        return;
      }

      var path = FileSystemPath.TryParse(fileDialog.FileName);
      if (!path.ExistsFile)
      {
        return;
      }

      IArchitecturePersistentGraph persistentGraph = null;
      path.ReadTextStream(
        reader =>
        {
          var xmlSolutionGraph = new XmlDocument();
          // Without a resolver, loading does not fetch external resources such as DTDs that the
          // file refers to.
          xmlSolutionGraph.XmlResolver = null;
          xmlSolutionGraph.Load(reader);
          // The parsed graph is stored in the captured local; when ReadGraphFromXml returns null,
          // the check below ends the action.
          persistentGraph = graphPersistence.ReadGraphFromXml(xmlSolutionGraph);
        });

      if (persistentGraph == null)
      {
        return;
      }

      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution != null)
      {
        persistentGraph.BindToCurrentSolution(solution);

        var projects = solution.GetAllProjects().Where(project => project.IsProjectFromUserView()).ToList();

        var graphViewer = Shell.Instance.GetComponent<ArchitectureGraphViewer>();

        graphViewer.OpenFromSolution(persistentGraph, solution, projects);
      }
      else
      {
        var graphViewer = Shell.Instance.GetComponent<ArchitectureGraphViewer>();
        graphViewer.Open(persistentGraph);
      }
    }
  }
}
