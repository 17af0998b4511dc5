/*
 * Offers find-usages on selected diagram edges. The search applies when every selected model
 * item's Tag is a diagram edge. It is available only if at least one selected reference has a
 * nonzero weight, every item is an IEdge and none carries a ModulesPathEdge tag; after these
 * checks the base class decides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.UI.Diagramming.API;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Navigation.Features.FindDependentCode;
using JetBrains.Util;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics
{
  [ShellFeaturePart]
  public class FindUsagesOnEdgeContextSearch : FindUsagesOfModuleReferenceContextSearch
  {
    public override bool IsContextApplicable(IDataContext dataContext)
    {
      IEnumerable<IModelItem> selectedItems = dataContext.GetData<IEnumerable<IModelItem>>(DiagramDescriptorBase.JalsaTroModelItems);
      if (selectedItems == null)
        return false;
      // All returns true on an empty selection, so an empty list counts as applicable.
      return selectedItems.All<IModelItem>(item => item.Tag is IDiagramGraphEdge);
    }

    protected override bool IsAvailableInternal(IDataContext context)
    {
      IEnumerable<IModelItem> selectedItems = context.GetData<IEnumerable<IModelItem>>(DiagramDescriptorBase.JalsaTroModelItems);
      Assertion.AssertNotNull(selectedItems, "applicability");
      IEnumerable<IModelItem> modelItems = selectedItems.ToList<IModelItem>();
      // When every selected reference has weight zero there are no counted usages to show; an
      // empty selection also returns false here.
      if (modelItems.All<IModelItem>(item => item.Tag is IArchitectureModuleToModuleReference toModuleReference && toModuleReference.Weight == 0))
        return false;
      foreach (IModelItem modelItem in modelItems)
      {
        if (!(modelItem is IEdge edge))
          return false;
        // Edges tagged as module paths are excluded, so one such edge in the selection hides the
        // search.
        ModulesPathEdge tag = edge.Tag as ModulesPathEdge;
        if (tag != null)
          return false;
      }
      return base.IsAvailableInternal(context);
    }
  }
}
