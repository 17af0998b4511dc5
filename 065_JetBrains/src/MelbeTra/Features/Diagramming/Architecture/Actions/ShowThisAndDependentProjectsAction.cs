/*
 * Defines two context actions on an architecture diagram that differ only in the graph method they
 * call, CheckTheseAndDependent or CheckTheseAndReferenced. Each Update needs a solution, an
 * architecture graph descriptor and selected project model elements in the context. It then sets
 * singular or plural menu text from the number of selected projects. Each Execute repeats the same
 * null checks, turns the selection into projects through
 * ArchitectureGraphUtil.GetAllProjectsInside and passes the result to the graph.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show This And Dependent", Id = 2551)]
  public class ShowThisAndDependentProjectsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graph == null)
        return false;

      var all = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (all == null)
        return false;

      // Only IProject elements are counted. Two selected projects plus a folder give the plural
      // text and enable the action, while a selection with no projects leaves the text unchanged
      // and returns false.
      var list = all.OfType<IProject>().ToList();
      if (list.Count > 1)
        presentation.Text = "Show These And Dependent";
      if (list.Count == 1)
        presentation.Text = "Show This And Dependent";
      return list.Any();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graph == null)
        return;

      var allElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (allElements == null)
        return;

      // The raw selection is passed on, not the filtered project list from Update, so
      // GetAllProjectsInside decides which projects are used here.
      var projects = ArchitectureGraphUtil.GetAllProjectsInside(graph, solution, allElements);
      graph.CheckTheseAndDependent(projects);
    }
  }

  [Action("Show This And Referenced", Id = 2550)]
  public class ShowThisAndReferencedProjectsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graph == null)
        return false;

      var all = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (all == null)
        return false;

      // This counts projects the same way as the dependent action: one project gives the singular
      // text, several give the plural text, and none returns false.
      var list = all.OfType<IProject>().ToList();
      if (list.Count > 1)
        presentation.Text = "Show These And Referenced";
      if (list.Count == 1)
        presentation.Text = "Show This And Referenced";
      return list.Any();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graph == null)
        return;

      var allElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (allElements == null)
        return;

      // This matches the dependent action's Execute, except that the collected projects go to
      // CheckTheseAndReferenced.
      var projects = ArchitectureGraphUtil.GetAllProjectsInside(graph, solution, allElements);
      graph.CheckTheseAndReferenced(projects);
    }
  }
}
