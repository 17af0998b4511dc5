/*
 * Offers a single "&Checkbox Tree" entry in the navigate-from-here menu, but only when the data
 * context holds both selected jalsaTro model items and an ArchitectureGraphDescriptor.
 * CreateWorkflow uses IsAvailableInternal to decide whether to yield the entry. The entry's action
 * captures the same data context, so SelectCorrespondingToolboxItems reads both values again when
 * the entry runs.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Diagramming;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Feature.Services.ActionsMenu;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.Util;
using zaldaNia.Canvas.Model;
namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Navigation
{
  public class GotoToolboxProvider : INavigateFromHereProvider, IWorkflowProvider<ContextNavigation, NavigationActionGroup>
  {
    public IEnumerable<ContextNavigation> CreateWorkflow(IDataContext dataContext)
    {
      // At most one entry is yielded. The action is a closure over dataContext, so the lookups
      // repeat when it runs rather than when the menu is built.
      if (IsAvailableInternal(dataContext))
        yield return new ContextNavigation("&Checkbox Tree", null, NavigationActionGroup.Blessed, () => SelectCorrespondingToolboxItems(dataContext));
    }

    /// <summary>
    /// Both the selected jalsaTro model items and an architecture diagram descriptor must be present;
    /// otherwise no entry is offered.
    /// </summary>
    private bool IsAvailableInternal(IDataContext dataContext)
    {
      IEnumerable<IModelItem> jalsaTroModelItems = dataContext.GetData(DiagramDescriptorBase.JalsaTroModelItems);
      if (jalsaTroModelItems == null)
        return false;

      // Because of the `as` cast, a descriptor of any other diagram type counts as absent, and the
      // entry is hidden on those diagrams.
      ArchitectureGraphDescriptor architectureGraphDescriptor = dataContext.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (architectureGraphDescriptor == null)
        return false;

      return true;
    }

    private void SelectCorrespondingToolboxItems(IDataContext dataContext)
    {
      ArchitectureGraphDescriptor architectureGraphDescriptor = dataContext.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      // These assertions restate the two preconditions IsAvailableInternal checked. They are
      // needed because this method reads the context again at execution time.
      Assertion.AssertNotNull(architectureGraphDescriptor, @"architectureGraphDescriptor");

      IEnumerable<IModelItem> modelItems = dataContext.GetData(DiagramDescriptorBase.JalsaTroModelItems);
      Assertion.AssertNotNull(modelItems, @"modelItems");

    }
  }
}
