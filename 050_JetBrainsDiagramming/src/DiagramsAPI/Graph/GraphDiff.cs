/*
 * Holds two sets of diagram elements: elements to add and elements to remove. Both properties
 * return the live sets, so callers fill them directly, and Clear empties both.
 */
using System.Collections.Generic;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.Diagramming.DiagramsAPI.Graph
{
	public class GraphDiff
	{
		public ICollection<IDiagramGraphElement> NewElements
		{
			get { return myNewElements; }
		}

		public ICollection<IDiagramGraphElement> ElementsToRemove
		{
			get { return myElementsToRemove; }
		}

		/// <summary>
		/// These are hash sets, so adding the same element twice keeps only one entry.
		/// </summary>
		protected readonly JetHashSet<IDiagramGraphElement> myNewElements = new JetHashSet<IDiagramGraphElement>();
		protected readonly JetHashSet<IDiagramGraphElement> myElementsToRemove = new JetHashSet<IDiagramGraphElement>();

		public bool IsEmpty()
		{
			return myElementsToRemove.IsEmpty() && myNewElements.IsEmpty();
		}

		public void Clear()
		{
			myNewElements.Clear();
			myElementsToRemove.Clear();
		}
	}
}
