/*
 * A graph view in which group nodes are collapsed and expanded, with an event for each, and which
 * maps items between the view and the master graph. GetViewItem and GetMasterItem may return null,
 * while GetMasterEdges lists the master edges behind one folding edge. Group nodes can also be
 * created directly in the view.
 */
using System;
using System.ComponentModel;

namespace jhp8
{
	public interface IFoldingView : ILookup, INotifyPropertyChanged
	{
		event EventHandler<GhD1<zaldaNia.Graph.INode>> GroupCollapsed;

		event EventHandler<GhD1<zaldaNia.Graph.INode>> GroupExpanded;

		void Collapse([Lh03] zaldaNia.Graph.INode groupNode);

		void Expand([Lh03] zaldaNia.Graph.INode groupNode);

		bool IsExpanded([Lh03] zaldaNia.Graph.INode groupNode);

		[CanBeNull]
		T GetViewItem<T>([Lh03] T item) where T : class, mhE5;

		bool Contains([Lh03] mhE5 item);

		[Lh03]
		System.Collections.Generic.IEnumerable<Thdi> GetMasterEdges([Lh03] Thdi foldingEdge);

		[CanBeNull]
		T GetMasterItem<T>([Lh03] T item) where T : class, mhE5;

		void Dispose();

		[Lh03]
		zaldaNia.Graph.INode CreateGroupNode([CanBeNull] zaldaNia.Graph.INode parent = null, [CanBeNull] zaldaNia.Geometry.RectD? layout = default(zaldaNia.Geometry.RectD?), [Lh03] VhLs style = null, [CanBeNull] object tag = null);
	}
}
