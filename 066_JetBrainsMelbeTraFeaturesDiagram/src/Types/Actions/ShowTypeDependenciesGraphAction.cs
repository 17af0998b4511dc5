/*
 * Builds a type dependency diagram from the current selection, and defines a visitor that reports
 * whether visited files declare any type. Update enables the action when a solution is present and
 * the selection holds either a usable project element or a CLR declared element. Execute takes one
 * of three routes. Selected declared elements are narrowed to type elements. Selected module
 * references produce a diagram of dependencies to external modules. Any other project model
 * selection goes to the viewer unchanged. The options built in Execute pass CollapseBigFoldersFunc
 * a predicate tied to the first selected project item.
 */
using System;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Properties;
using JetBrains.MelbeTra.Feature.Services.Actions;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("ShowTypesDependencies", "Show &Type Dependency Diagram", Id = 29560, Icon = typeof(FeaturesDiagrammingThemedIcons.TypeLayout))]
  public class ShowTypeDependenciesGraphAction : IExecutableAction, IInsertFirst<IntoSolutionItemGroup_Hierarchies>, IActionWithUpdateRequirement, IActionWithExecuteRequirement
  {
    /// <summary>
    /// These constants repeat the id and text in the Action attribute, so they must be kept in step
    /// when either one changes.
    /// </summary>
    public const string ActionId = "ShowTypesDependencies";
    public const string Title = "Show &Type Dependency Diagram";

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var projectModelElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      var hasProjectModelElements = projectModelElements != null && FilterProjectModelElements(projectModelElements);
      var psiFiles = context.GetData(PsiDataConstants.DECLARED_ELEMENTS);
      // `&&` binds tighter than `||`. Declared elements therefore count only when non-null and at
      // least one is an IClrDeclaredElement, and a solution is required in both cases.
      return solution != null && (hasProjectModelElements || psiFiles != null &&  psiFiles.Any(element => element is IClrDeclaredElement));
    }


    /// <summary>
    /// Returns true at the first element that is a valid IProjectElement whose project exists, has
    /// PSI, and does not default to C++. Elements that are not IProjectElement are skipped, and
    /// null or empty input yields false.
    /// </summary>
    private bool FilterProjectModelElements(IProjectModelElement[] projectModelElements)
    {
      if (projectModelElements == null)
        return false;

      foreach (var projectModelElement in projectModelElements)
      {
        var projectElement = projectModelElement as IProjectElement;
        if (projectElement != null)
        {
          var project = projectElement.GetProject();
          // The project null check comes first because IsProjectWithoutPsi and ProjectProperties
          // are both read from it.
          if (project != null && projectElement.IsValid() && !project.IsProjectWithoutPsi() && project.ProjectProperties.DefaultLanguage != ProjectLanguage.CPP)
            return true;
        }
      }

      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // Null here means no project model elements are selected, which sends Execute down the
      // declared-element route below.
      var projectItems = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);

      // The first constructor argument is null. The second is a callback that delegates to
      // CollapseBigFoldersFunc with a predicate that is true only for a folder group node whose
      // folder equals the first selected project item.
      var options = new TypeDependenciesOptions(null,
        (node, graph) => TypeDependenciesOptions.CollapseBigFoldersFunc(node, graph,
                                                                        groupNode =>
                                                                          {
                                                                            if (projectItems != null)
                                                                            {
                                                                              // Only the first selected item is compared. Because
                                                                              // projectItems is captured, this check runs each
                                                                              // time the callback fires, not once when the options
                                                                              // are built.
                                                                              var firstProjectItem = projectItems.FirstOrDefault();
                                                                              if (firstProjectItem != null)
                                                                              {
                                                                                // The predicate tests the captured outer node rather
                                                                                // than its own groupNode argument.
                                                                                var projectFolderGroup = node as ProjectFolderGroupNode;
                                                                                if (projectFolderGroup != null
                                                                                    && firstProjectItem.Equals(projectFolderGroup.ProjectFolder))
                                                                                  return true;
                                                                              }
                                                                            }
                                                                            return false;
                                                                          }));
      
      var viewer = TypesRelationsViewer.GetInstance(solution);
      if (projectItems == null)
      {
        var selectedDeclaredElements = context.GetData(PsiDataConstants.DECLARED_ELEMENTS);
        if (selectedDeclaredElements != null)
        {
          // Declared elements that are not ITypeElement, such as members, are dropped. The list
          // may end up empty and is still passed to the viewer.
          var typeElements = selectedDeclaredElements.OfType<ITypeElement>().ToList();
          viewer.ShowTypesDependencies(typeElements, options);
        }
      }
      else
      {
        // If any selected item is a module reference, the external-modules diagram is shown
        // instead and the plain project-item route is skipped, even when other kinds of items are
        // selected too.
        var moduleReferences = projectItems.OfType<IProjectToModuleReference>().ToList();
        if (moduleReferences.Any())
        {
          // These sets gather the distinct owning project elements and resolved modules across all
          // selected references.
          var owners = new JetHashSet<IProjectModelElement>();
          var externalModules = new JetHashSet<IModule>();
          foreach (var moduleReference in moduleReferences)
          {
            // A reference that does not resolve, or resolves to an invalid module, adds no module,
            // but its owner is still recorded if the owner is valid.
            var module = moduleReference.ResolveResult();
            if (module != null && module.IsValid())
              externalModules.Add(module);
            var ownerModuleReference = moduleReference.OwnerModule;
            if (ownerModuleReference.IsValid())
              owners.Add(ownerModuleReference);
          }

          viewer.ShowDependenciesToExternalModules(owners, externalModules);
          return;
        }

        // Every selected project model element reaches the viewer here, including ones
        // FilterProjectModelElements would reject.
        viewer.ShowTypesDependencies(projectItems, options);
      }
    }

    /// <summary>
    /// One requirement, built from the data context through CurrentPsiFileRequirement, serves both
    /// the update and the execute interfaces.
    /// </summary>
    public IActionRequirement GetRequirement(IDataContext dataContext)
    {
      return CurrentPsiFileRequirement.FromDataContext(dataContext);
    }

  }

  /// <summary>
  /// Project visitor whose Result becomes true once any visited file's primary PSI tree contains a
  /// declaration of a type element.
  /// </summary>
  class HasTypeElementsCollector : RecursiveProjectVisitor
  {
    private bool myResult;

    public bool Result
    {
      get { return myResult; }
    }

    public override void VisitProjectFile(IProjectFile projectFile)
    {
      // Returning early stops later files from being parsed, and stops them from overwriting a
      // true result with false.
      if (myResult)
        return;
      // Files with no source file, or no primary PSI file, are skipped and leave the result
      // unchanged.
      var sourceFile = projectFile.ToSourceFile();
      if (sourceFile == null)
        return;
      var file = sourceFile.GetPsiServices().Files.GetPrimaryPsiFile(sourceFile);
      if (file == null)
        return;

      myResult = ProcessTreeNode(file);
    }

    /// <summary>
    /// Depth-first search over descendants, not the node itself. It returns true at the first child
    /// declaration whose declared element is an ITypeElement, and otherwise recurses into that
    /// child before moving on.
    /// </summary>
    protected virtual bool ProcessTreeNode(ITreeNode node)
    {
      if (myResult)
        return true;
     
      foreach (var treeNode in node.Children())
      {
        var declaration = treeNode as IDeclaration;
        if (declaration != null)
        {
          var typeElement = declaration.DeclaredElement as ITypeElement;
          if (typeElement != null)
            return true;
        }

        if (ProcessTreeNode(treeNode))
          return true;
      }

      return false;
    }
  }
}
