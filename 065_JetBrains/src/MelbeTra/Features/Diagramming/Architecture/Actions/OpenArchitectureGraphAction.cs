/*
 * Lets the user pick a saved .argr snapshot, reads it into a persistent graph and binds that graph
 * to the open solution. It then opens the graph in ArchitectureGraphViewer over the solution's
 * user-view projects. Update only requires a solution. Execute runs dialog, file check, XML
 * parsing, binding and opening in that order. A cancelled dialog, a missing file or a null graph
 * ends Execute without a message.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Application.Threading;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Linq;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions {
  [Action("Compare With Saved...", Id = 2518)]
  public class OpenArchitectureGraphAction : IExecutableAction {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      return solution != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      var graphPersistence = Shell.Instance.GetComponent<IGraphPersistence>();

      var fidlg = new OpenFileDialog {
          Filter = @"Architecture Graph Snapshots (*.argr)|*.argr",
          InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
      };

      if (fidlg.ShowDialog() != DialogResult.OK)
        return;

      var path = FileSystemPath.TryParse(fidlg.FileName);

      // A chosen name whose file does not exist ends the action quietly.
      if (!path.ExistsFile)
        return;

      // Assigned inside the ReadTextStream callback; it stays null if ReadGraphFromXml yields
      // nothing.
      IArchitecturePersistentGraph persistentGraph=null;
      path.ReadTextStream(reader => {
        var doc = new XmlDocument();
        // With XmlResolver set to null, XmlDocument does not fetch external DTDs or entities named
        // in the snapshot while loading.
        doc.XmlResolver = null;
        doc.Load(reader);
        persistentGraph = graphPersistence.ReadGraphFromXml(doc);
      });

      if (persistentGraph == null)
        return;

      // NotNull asserts the solution that Update already required.
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION).NotNull("so");

      // The graph is bound to this solution before the project list is gathered and the viewer
      // receives it.
      persistentGraph.BindToCurrentSolution(solution);

      // All user-view projects of the solution are passed, not the current selection.
      var projects = solution.GetAllProjects().Where(project => project.IsProjectFromUserView()).ToList();

      var archGraphViewer = Shell.Instance.GetComponent<ArchitectureGraphViewer>();
      archGraphViewer.OpenFromSolution(persistentGraph, solution, projects);
    }
  }
}
