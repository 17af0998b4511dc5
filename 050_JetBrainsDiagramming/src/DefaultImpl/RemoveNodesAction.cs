/*
 * Removes a fixed collection of diagram elements from a descriptor as an undoable action, and
 * re-adds the same collection on undo. Both directions refresh the layout afterwards.
 */
using System.Collections.Generic;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.Diagramming.DefaultImpl
{
	public class RemoveNodesAction : IGraphAction
	{
		private readonly ICollection<IDiagramGraphElement> myItemsToDelete;
		private readonly DiagramDescriptorBase myDiagramDescriptorBase;

		public RemoveNodesAction(ICollection<IDiagramGraphElement> itemsToDelete, DiagramDescriptorBase diagramDescriptorBase)
		{
			myItemsToDelete = itemsToDelete;
			myDiagramDescriptorBase = diagramDescriptorBase;
		}

		public void Do()
		{
			// The layout refresh follows the change so the view matches the new element set.
			myDiagramDescriptorBase.RemoveElementsInternal(myItemsToDelete);
			myDiagramDescriptorBase.RefreshLayout();
		}

		public void Undo()
		{
			myDiagramDescriptorBase.AddElementsInternal(myItemsToDelete);
			myDiagramDescriptorBase.RefreshLayout();
		}
	}
}
