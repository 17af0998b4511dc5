/*
 * Opens a project dependency diagram for the selected project-model elements, reachable as a
 * solution-menu action and as an inspect-this workflow entry. The action class supplies only
 * title, caption and menu placement; its behaviour comes from InspectThisActionBase over the
 * provider. The provider requires a non-empty selection and builds the architecture graph for the
 * solution. It then decides which projects to show and opens them in ArchitectureGraphViewer.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Feature.Services.Actions;
using JetBrains.MelbeTra.Feature.Services.ActionsMenu;
using JetBrains.MelbeTra.Feature.Services.InspectThis;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions {
  [Action(Title, Id = 2517)]
  public class ShowProjectDependencyGraphAction : InspectThisActionBase<ShowProjectDependencyGraphProvider>,
    IInsertFirst<IntoSolutionItemGroup_Hierarchies_Project>
  {
    /// <summary>
    /// The "new" modifier hides an inherited Title member; the ampersand marks P as the menu access
    /// key.
    /// </summary>
    public new const string Title = "Show &Project Dependency Diagram";

    protected override RichText Caption => Title;
  }

  [InspectThisProvider]
  public class ShowProjectDependencyGraphProvider : IInspectThisProvider {
    /// <summary>
    /// Passed as the ordering value of the workflow entry created below.
    /// </summary>
    private const int Order = 128;

    protected virtual bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      // An empty selection array is treated like missing data, so no workflow entry is offered.
      return elements != null && elements.Length > 0;
    }

    protected virtual void Execute(IDataContext context, DelegateExecute nextExecute) {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      Assertion.AssertNotNull(solution, "solution is null");

      var archGraphManager = solution.GetComponent<IArchitectureGraphManager> ();

      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      Assertion.AssertNotNull(elements, "Update for VisualizeArchitectureAction");

      // The selection is reduced to a project list here; an empty result triggers the user-view
      // fallback below.
      var projects = ProjectModelGraphUtils.CollectProjects(elements.ToList());

      var graph = archGraphManager.BuildFromSolution (solution);
      // A null graph ends the action before any project lists are built or the viewer is opened.
      if (graph == null)
        return;

      // if no projects specified then use all projects from the user view
      if (projects.IsEmpty()) {
        projects = solution.GetAllProjects().Where(project => project.IsProjectFromUserView()).ToList();
      }
      // A lone project gets its resolved project-to-project references appended, and SelectNotNull
      // drops references that fail to resolve. For example, one selected project referencing two
      // others opens with three projects. This also applies when the user-view fallback produced
      // exactly one project. With two or more projects, nothing is added.
      if (projects.Count == 1) {
        var project = projects.SingleOrDefault();
        var referencedprojects = project.GetAllModuleReferences().OfType<IProjectToProjectReference>().SelectNotNull (r => r.ResolveResult()).ToList();
        projects.AddRange (referencedprojects);
      }

      Shell.Instance.GetComponent<ArchitectureGraphViewer> ().OpenFromSolution (graph, solution, projects.ToList());
    }

    public IEnumerable<InspectGroupWorkflow> CreateWorkflow(IDataContext dataContext) {
      // Update is reused with an empty presentation and a null next delegate. The entry exists
      // only when it succeeds, and its callback later runs Execute against the same data context
      // captured here.
      if (Update(dataContext, ActionPresentation.Empty, null)) {
        yield return new InspectGroupWorkflow(
          ShowProjectDependencyGraphAction.Title,
          null,
          InspectGroup.Other,
          () => Execute(dataContext, null),
          Order,
          null,
          null);
      }
    }
  }
}
