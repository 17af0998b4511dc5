/*
 * Exposes the current solution, the project model elements selected in the hierarchy and the
 * selected references folder to the action manager as data rules. The constructor stores the
 * interop and locator services and queues a solution-load task of the Done kind. The four rules
 * are registered only when that task runs, and all of them are bound to the component's lifetime.
 * The two selection rules turn descriptors from the selected-hierarchy interop into backend
 * objects through the locator. They are main-thread rule types that receive the threading service,
 * and each returns null when nothing resolves.
 */
using System.Collections.Immutable;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.model2.References;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.DataContexts
{
  [SolutionComponent(InstantiationEx.LegacyDefault)]
  public class ProjectModelDataRulesSolution
  {
    private readonly ILogger myLogger;
    [NotNull] private readonly ISelectedHierarchyInterop mySelectedHierarchyInterop;
    [NotNull] private readonly IBackendProjectModelLocator myBackendProjectModelLocator;

    public ProjectModelDataRulesSolution(Lifetime lifetime, ILogger logger, IActionManager actionManager, IThreading threading,
      ISolution solution, [NotNull] ISelectedHierarchyInterop selectedHierarchyInterop,
      [NotNull] IBackendProjectModelLocator backendProjectModelLocator, ISolutionLoadTasksScheduler scheduler)
    {
      myLogger = logger;
      mySelectedHierarchyInterop = selectedHierarchyInterop;
      myBackendProjectModelLocator = backendProjectModelLocator;

      // GetType() supplies both the task's owner type and its name, so registration waits for the
      // Done stage of solution loading.
      scheduler.EnqueueTask(new SolutionLoadTask(GetType(), GetType().Name, SolutionLoadTaskKinds.Done, () =>
      {
        // The same solution is published under one rule name both as a selection-ambient rule and
        // as an application-ambient rule.
        actionManager.DataContexts.RegisterDataRule(lifetime, new AmbientSelectionDataRule<ISolution>(
          "SolutionManagersCurrentSolution", ProjectModelDataConstants.SOLUTION, _ => solution));
        actionManager.DataContexts.RegisterDataRule(lifetime, new AmbientApplicationDataRule<ISolution>(
          "SolutionManagersCurrentSolution", ProjectModelDataConstants.SOLUTION, _ => solution));
        actionManager.DataContexts.RegisterDataRule(lifetime, new AmbientSelectionMainThreadDataRule<IProjectModelElement[]>(
          "VsHierarchyFromVsMonitorSelection", ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS, threading,
          _ => GetSelectedProjectModelElements()));
        actionManager.DataContexts.RegisterDataRule(lifetime, new AmbientSelectionMainThreadDataRule<ReferencesFolder>(
          "GetReferencesFolderDescriptor", ProjectModelDataConstants.REFERENCES_FOLDER, threading,
          _ => GetReferencesFolder()));
      }));
    }

    [CanBeNull]
    private IProjectModelElement[] GetSelectedProjectModelElements()
    {
      var elementDescriptors = mySelectedHierarchyInterop.SelectedProjectModelElements.Value;
      // Both a null selection and an empty selection yield null rather than an empty array.
      if (elementDescriptors == null || elementDescriptors.Length == 0)
        return null;

      LocalList<IProjectModelElement> elements = new LocalList<IProjectModelElement>(elementDescriptors.Length);
      foreach (var descriptor in elementDescriptors)
      {
        // One descriptor can map to several elements, and all of them are kept. A descriptor that
        // matches nothing is only traced.
        var descriptorElements = myBackendProjectModelLocator.TryFindProjectModelElements(descriptor);
        if (descriptorElements.Count == 0)
          myLogger.Trace("Can't find project model elements by {0}", descriptor);
        foreach (var element in descriptorElements)
        {
          // Null entries are logged as errors and skipped rather than added.
          if (element == null)
            myLogger.Error("Null project model element by {0}", descriptor);
          else
            elements.Add(element);
        }
      }

      // If no descriptor resolved, null is returned, which is the same result as having no
      // selection. For example, three descriptors where one resolves to two elements and two
      // resolve to nothing give a two-element array.
      return elements.Count == 0 ? null : elements.ToArray();
    }

    [CanBeNull]
    private ReferencesFolder GetReferencesFolder()
    {
      var referencesFolderDescriptor = mySelectedHierarchyInterop.SelectedReferencesFolder.Value;
      if (referencesFolderDescriptor == null)
        return null;
      // The owning project is looked up with no search preferences. If it is not found the result
      // is null; otherwise the ReferencesFolder pairs the project with the descriptor's Kind.
      var project = myBackendProjectModelLocator.TryFindProject(referencesFolderDescriptor.OwnerProject,
        ProjectSearchPreferences.NoPreferences);
      return project != null ? new ReferencesFolder(project, referencesFolderDescriptor.Kind) : null;
    }
  }
}
