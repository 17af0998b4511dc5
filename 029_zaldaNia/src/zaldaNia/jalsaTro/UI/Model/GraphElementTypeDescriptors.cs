/*
 * Declares contracts for copying, cutting and pasting single items, the context those calls
 * receive, folding dummy edges, and key/value type reporting. Each Can* check takes the same
 * context and item as the matching Copy, Cut or Paste call. The context is itself an ITypeLookup
 * and exposes the clipboard plus the source and target graphs.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IClipboardHandler
	{
		/// <summary>
		/// Context may be null per the annotation while the item may not, so implementations must
		/// handle a null context.
		/// </summary>
		bool CanCopy([CanBeNull] IClipboardContext context, [NotNull] object item);
		bool CanCut([CanBeNull] IClipboardContext context, [NotNull] object item);
		bool CanPaste([CanBeNull] IClipboardContext context, [NotNull] object item, [CanBeNull] object userData);
		object Copy([CanBeNull] IClipboardContext context, [NotNull] object item);
		object Cut([CanBeNull] IClipboardContext context, [NotNull] object item);
		void Paste([CanBeNull] IClipboardContext context, [NotNull] object item, object userData);
	}
	public interface IClipboardContext : ITypeLookup
	{
		[NotNull]
		GraphClipboard Clipboard
		{
			get;
		}
		[NotNull]
		IGraph SourceGraph
		{
			get;
		}
		[NotNull]
		IGraph TargetGraph
		{
			get;
		}
	}
	public interface IDummyEdgeProvider
	{
		/// <summary>
		/// May return null per its annotation; sourceDummy and targetDummy are paired with
		/// localSourceNode and localTargetNode.
		/// </summary>
		[CanBeNull]
		IEdge AddDummyEdge([NotNull] IDummyEdgeLookup callback, [NotNull] IFoldingView foldedGraph, [NotNull] IEdge masterEdge, [NotNull] INode localSourceNode, bool sourceDummy, [NotNull] INode localTargetNode, bool targetDummy);
		/// <summary>
		/// This method and CreateDummyEdgeAppearance take the same parameter list and change the
		/// edge through an IEdgeBuilder rather than through the graph.
		/// </summary>
		void UpdateDummyEdgeMasters([NotNull] IEdgeBuilder callback, [NotNull] IFoldingView foldedGraph, [NotNull] IEdge localDummyEdge, [NotNull] IList<IEdge> masterEdges);
		void CreateDummyEdgeAppearance([NotNull] IEdgeBuilder callback, [NotNull] IFoldingView foldedGraph, [NotNull] IEdge localDummyEdge, [NotNull] IList<IEdge> masterEdges);
	}
	public interface IKeyValueTypes
	{
		Type KeyType
		{
			get;
		}
		Type ValueType
		{
			get;
		}
	}
}
