/*
 * Decides whether a type dependency diagram can be shown for the current selection, and opens it.
 * Update needs a solution, plus either a selected project element that passes
 * SkipDependenciesDiagramAction or a selected declared element that is a type. Execute builds
 * options that exempt the selected folder from collapsing. It then sends declared type elements,
 * references to external modules, or plain project items to different TypesRelationsViewer calls.
 * CreateWorkflow offers the same action as an inspect menu entry, gated by Update.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Properties;
using JetBrains.MelbeTra.Feature.Services.ActionsMenu;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.InspectThis;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.Util.DataStructures;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [InspectThisProvider]
  public class ShowTypeDependenciesProvider : IInspectThisProvider, IWorkflowProvider<InspectGroupWorkflow, InspectGroup>
  {
    /// <summary>
    /// Numeric value passed with the workflow entry built in CreateWorkflow.
    /// </summary>
    private const int Execution = 64;

    /// <summary>
    /// Returns true for elements the diagram should not offer. A project without PSI, or whose
    /// default language is C++, is skipped for every element. A non-file element in any other
    /// project is kept, and so is any file in a WinJS project. Otherwise JavaScript, JSON and CSS
    /// files are skipped through Is, and HTML files only when their type is exactly HTML. For
    /// example, a CSS file in an ordinary C# project gives true, while the same file in a WinJS
    /// project gives false.
    /// </summary>
    private static bool SkipDependenciesDiagramAction(IProjectElement projectModelElement, IProject project)
    {
      if (project.IsProjectWithoutPsi() || project.ProjectProperties.DefaultLanguage == ProjectLanguage.CPP)
        return true;

      var projectFile = projectModelElement as IProjectFile;
      if (projectFile == null)
        return false;

      if (project.IsWinJSProjectKind())
        return false;

      var languageType = projectFile.LanguageType;
      return languageType.Is<JavaScriptProjectFileType>() ||
             languageType.Is<JsonProjectFileType>() || 
             languageType.Is<CssProjectFileType>() || 
             languageType.IsExactly<HtmlProjectFileType>();
    }

    /// <summary>
    /// Project elements take priority: declared elements are looked at only when no project element
    /// qualifies. Without a solution the answer is false even when type elements are selected.
    /// presentation and nextUpdate are never read here, which lets CreateWorkflow pass null for
    /// both.
    /// </summary>
    public bool Update([NotNull] IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var projectModelElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);

      var hasProjectModelElements = projectModelElements != null && FilterProjectModelElements(projectModelElements);

      var declaredElements = context.GetData(PsiDataConstants.DECLARED_ELEMENTS);
      if (solution != null)
      {
        if (hasProjectModelElements)
          return true;

        return declaredElements != null && 
               declaredElements.Any(element => element is ITypeElement);
      }

      return false;
    }

    /// <summary>
    /// Returns true at the first valid project element that has an owning project and is not
    /// rejected by SkipDependenciesDiagramAction. Elements that are not IProjectElement, have no
    /// project, or are invalid are passed over, and an empty array gives false.
    /// </summary>
    private static bool FilterProjectModelElements(IProjectModelElement[] projectModelElements)
    {
      if (projectModelElements == null)
        return false;

      foreach (var projectModelElement in projectModelElements)
      {
        var projectElement = projectModelElement as IProjectElement;
        if (projectElement == null)
          continue;

        var project = projectElement.GetProject();
        if (project == null || !projectElement.IsValid() || SkipDependenciesDiagramAction(projectElement, project))
          continue;

        return true;
      }

      return false;
    }

    /// <summary>
    /// Execute does not repeat Update's language filtering. It chooses a path by what the context
    /// holds. With no project model elements, it shows the selected type elements. With any
    /// project-to-module reference in the selection, it shows dependencies to external modules.
    /// Otherwise it passes the whole project selection on.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var projectItems = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);

      // Create an options instance with a "fold big folders" strategy.
      var options = new TypeDependenciesOptions(
        dependencyTypes: null, // Use default rule.
        collapseBigFolders: (node, graph) => TypeDependenciesOptions.CollapseBigFoldersFunc(node, graph, groupNode =>
        {
          // Do not collapse the project folder at the root itself.
          if (projectItems != null)
          {
            // NOTE: Hard-limitation of this API -- we can only support a single selected item here.
            var selectedItem = projectItems.FirstOrDefault();
            // An empty selection gives null here, so the predicate returns false for every node.
            if (selectedItem != null)
            {
              var folderNode = node as ProjectFolderGroupNode;
              if (folderNode != null && selectedItem.Equals(folderNode.ProjectFolder))
                return true;
            }
          }
          return false;
        }));

      // The solution is used without a null check, so Execute depends on a solution being in
      // context, as Update already requires.
      var relationsViewerInteractive = solution.GetComponent<TypesRelationsViewer>();
      // Declared elements are filtered to type elements and the rest are dropped; if the context
      // holds neither selection kind, nothing is shown.
      if (projectItems == null)
      {
        var typeElements = context.GetData(PsiDataConstants.DECLARED_ELEMENTS);
        if (typeElements != null)
          relationsViewerInteractive.ShowTypesDependencies(typeElements.OfType<ITypeElement>().ToList(), options);

        return;
      }


      // A single project-to-module reference switches the whole selection to the external-module
      // view, and other selected items are ignored.
      var externalModules = projectItems.OfType<IProjectToModuleReference>().ToList<IProjectToModuleReference>();
      if (externalModules.Any<IProjectToModuleReference>())
      {
        // The sets remove duplicates: two references from one project to different assemblies add
        // that project once and both modules.
        var projects = new JetHashSet<IProjectModelElement>();
        var modules = new JetHashSet<IModule>();
        // First resolve assembly
        foreach (var reference in externalModules)
        {
          // An unresolved or invalid assembly module is dropped, but its owning project is still
          // added, so a project can appear without any of its modules.
          var assemblyModule = reference.ResolveResult();
          if (assemblyModule != null && assemblyModule.IsValid())
            modules.Add(assemblyModule);

          // Obtain project to which assembly belongs
          var project = reference.OwnerModule;
          if (project.IsValid())
            projects.Add(project);
        }

        // The collapse options built above are not passed on this path.
        relationsViewerInteractive.ShowDependenciesToExternalModules(projects, modules);
      }
      else
        relationsViewerInteractive.ShowTypesDependencies(projectItems, options);
    }

    /// <summary>
    /// Yields at most one entry, and only when Update accepts the context. Its callback later runs
    /// Execute on that same context without checking it again.
    /// </summary>
    public IEnumerable<InspectGroupWorkflow> CreateWorkflow(IDataContext dataContext)
    {
      if (Update(dataContext, null, null))
        yield return new InspectGroupWorkflow(ShowTypeDependenciesGraphAction.Title,
          ShowTypeDependenciesGraphAction.ActionId, InspectGroup.Other,
          () => Execute(dataContext, null), Execution, null, null);
    }
  }
}
