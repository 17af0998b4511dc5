/*
 * Registers a find-usages context search for diagram nodes. It counts as applicable when every
 * selected model item is an INode, but IsAvailableInternal asserts that the selection data is
 * present and then returns false for any selection. As a result the base class's availability
 * check is never reached, and the search does not appear for node selections. The constructor only
 * passes its services through to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsages;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics
{
  [ShellFeaturePart]
  public class FindUsagesOnNodesContextSearch : FindUsagesProjectModelElementsContextSearch
  {
    public FindUsagesOnNodesContextSearch(
      Lifetime lifetime,
      TextControlManager textControlManager,
      IShellLocks locks,
      ProductConfigurations configurations)
      : base(lifetime, textControlManager, locks, configurations)
    {
    }

    public override bool IsContextApplicable(IDataContext dataContext)
    {
      IEnumerable<IModelItem> selectedItems = dataContext.GetData<IEnumerable<IModelItem>>(DiagramDescriptorBase.JalsaTroModelItems);
      if (selectedItems == null)
        return false;
      // All returns true on an empty selection, so an empty list counts as applicable.
      return selectedItems.All<IModelItem>(item => item is INode);
    }

    protected override bool IsAvailableInternal(IDataContext context)
    {
      IEnumerable<IModelItem> selectedItems = context.GetData<IEnumerable<IModelItem>>(DiagramDescriptorBase.JalsaTroModelItems);
      Assertion.AssertNotNull(selectedItems, "applicability");
      // Returns false for every selection, so the base class's availability check is never
      // consulted.
      return false;
    }
  }
}
