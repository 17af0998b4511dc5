/*
 * Finds the group node containing an element, or null if none.
 */
using JetBrains.UI.Diagramming.API;

namespace JetBrains.Diagramming.DiagramsAPI.GraphGrouping
{
	public interface IGraphGrouping
	{
		IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph);
	}
}
