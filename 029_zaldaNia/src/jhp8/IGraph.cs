/*
 * Graph model that creates, removes and edits nodes, edges, ports, bends and labels, and keeps the
 * parent and group-node hierarchy of nodes. Creation, removal, style, tag, layout, location, text,
 * parameter, parent and group-flag changes each have a matching event declared here, so listeners
 * can follow the model. Items expose further services through the inherited type lookup.
 */
using System;

namespace jhp8
{
	public interface IGraph : ILookup, ShB5
	{
		[Lh03]
		zaldaNia.Utils.IListEnumerable<HhBW> Labels { get; }

		/// <summary>
		/// Overload without a parent and with a required layout; the parent-aware CreateNode
		/// further down makes both optional.
		/// </summary>
		[Lh03]
		zaldaNia.Graph.INode CreateNode(zaldaNia.Geometry.RectD layout, [CanBeNull] VhLs style = null, [CanBeNull] object tag = null);

		/// <summary>
		/// Moves an existing edge onto new source and target ports.
		/// </summary>
		void SetEdgePorts([Lh03] Thdi edge, [Lh03] IPort sourcePort, [Lh03] IPort targetPort);

		/// <summary>
		/// Both EdgesAt overloads default to AdjacencyTypes.All when no type is given.
		/// </summary>
		[Lh03]
		zaldaNia.Utils.IListEnumerable<Thdi> EdgesAt([Lh03] IPort port, AdjacencyTypes type = AdjacencyTypes.All);

		/// <summary>
		/// Overload taking the port owner rather than a single port.
		/// </summary>
		[Lh03]
		zaldaNia.Utils.IListEnumerable<Thdi> EdgesAt([Lh03] WhNV owner, AdjacencyTypes type = AdjacencyTypes.All);

		/// <summary>
		/// Edges are created either between explicit ports or, in the next overload, between two
		/// nodes without naming ports.
		/// </summary>
		[Lh03]
		Thdi CreateEdge([Lh03] IPort sourcePort, [Lh03] IPort targetPort, [CanBeNull] Kh8a style = null, [CanBeNull] object tag = null);

		[Lh03]
		Thdi CreateEdge([Lh03] zaldaNia.Graph.INode source, [Lh03] zaldaNia.Graph.INode target, [CanBeNull] Kh8a style = null, [CanBeNull] object tag = null);

		/// <summary>
		/// Removes any graph item through the common item type.
		/// </summary>
		void Remove([Lh03] mhE5 item);

		event EventHandler<thD9<IGraph, object>> GraphTagChanged;

		event EventHandler<GhD1<zaldaNia.Graph.INode>> NodeCreated;

		event EventHandler<EventArgs> DisplaysInvalidated;

		void InvalidateDisplays();

		/// <summary>
		/// Removal events use their own argument types, unlike creation events, which use GhD1 of
		/// the created item.
		/// </summary>
		event EventHandler<GRP4> NodeRemoved;

		event EventHandler<thD9<zaldaNia.Graph.INode, VhLs>> NodeStyleChanged;

		/// <summary>
		/// Node layout changes, like bend location changes, use a dedicated delegate type instead
		/// of EventHandler.
		/// </summary>
		event DRjq NodeLayoutChanged;

		event EventHandler<thD9<zaldaNia.Graph.INode, object>> NodeTagChanged;

		event EventHandler<GhD1<Thdi>> EdgeCreated;

		event EventHandler<dRjl> EdgeRemoved;

		event EventHandler<thD9<Thdi, Kh8a>> EdgeStyleChanged;

		/// <summary>
		/// EdgePortsChanged shares its argument type with EdgeRemoved.
		/// </summary>
		event EventHandler<dRjl> EdgePortsChanged;

		event EventHandler<thD9<Thdi, object>> EdgeTagChanged;

		event EventHandler<GhD1<Thvs>> BendAdded;

		event EventHandler<SRj9> BendRemoved;

		event PRj6 BendLocationChanged;

		event EventHandler<thD9<Thvs, object>> BendTagChanged;

		event EventHandler<GhD1<HhBW>> LabelAdded;

		event EventHandler<ihDb> LabelRemoved;

		event EventHandler<thD9<HhBW, xhEo>> LabelStyleChanged;

		event EventHandler<thD9<HhBW, zaldaNia.Geometry.SizeD>> LabelPreferredSizeChanged;

		event EventHandler<thD9<HhBW, string>> LabelTextChanged;

		event EventHandler<thD9<HhBW, JhF0>> LabelLayoutParameterChanged;

		event EventHandler<thD9<HhBW, object>> LabelTagChanged;

		event EventHandler<GhD1<IPort>> PortAdded;

		event EventHandler<DRjv> PortRemoved;

		event EventHandler<thD9<IPort, YhE8>> PortStyleChanged;

		event EventHandler<thD9<IPort, IPortLocationParameter>> PortLocationParameterChanged;

		event EventHandler<thD9<IPort, object>> PortTagChanged;

		/// <summary>
		/// SetStyle is overloaded by item kind; node, label, edge and port each take their own
		/// style type.
		/// </summary>
		void SetStyle([Lh03] zaldaNia.Graph.INode node, [Lh03] VhLs style);

		void SetStyle([Lh03] HhBW label, [Lh03] xhEo style);

		void SetStyle([Lh03] Thdi edge, [Lh03] Kh8a style);

		void SetStyle([Lh03] IPort port, [Lh03] YhE8 style);

		/// <summary>
		/// Its parameter is marked CanBeNull, so a null item may be passed.
		/// </summary>
		bool Contains([CanBeNull] mhE5 item);

		/// <summary>
		/// index defaults to -1 when omitted.
		/// </summary>
		[Lh03]
		Thvs AddBend([Lh03] Thdi edge, zaldaNia.Geometry.PointD location, int index = -1);

		void SetBendLocation([Lh03] Thvs bend, zaldaNia.Geometry.PointD location);

		/// <summary>
		/// Location parameter, style and tag are optional and may be null.
		/// </summary>
		[Lh03]
		IPort AddPort([Lh03] WhNV owner, [CanBeNull] IPortLocationParameter locationParameter = null, [CanBeNull] YhE8 style = null, [CanBeNull] object tag = null);

		/// <summary>
		/// preferredSize is nullable and defaults to no value; layout parameter, style and tag may
		/// be null.
		/// </summary>
		[Lh03]
		HhBW AddLabel([Lh03] ILabelOwner owner, [Lh03] string text, [CanBeNull] JhF0 layoutParameter = null, [CanBeNull] xhEo style = null, zaldaNia.Geometry.SizeD? preferredSize = default(zaldaNia.Geometry.SizeD?), [CanBeNull] object tag = null);

		void SetLabelText([Lh03] HhBW label, [Lh03] string text);

		void SetLabelPreferredSize([Lh03] HhBW label, zaldaNia.Geometry.SizeD preferredSize);

		void SetLabelLayoutParameter([Lh03] HhBW label, [Lh03] JhF0 layoutParameter);

		void SetPortLocationParameter([Lh03] IPort port, [Lh03] IPortLocationParameter locationParameter);

		void SetNodeLayout([Lh03] zaldaNia.Graph.INode node, zaldaNia.Geometry.RectD layout);

		/// <summary>
		/// Shares its parameter list with the parent-aware CreateNode below; parent and layout may
		/// both be omitted.
		/// </summary>
		[Lh03]
		zaldaNia.Graph.INode CreateGroupNode([CanBeNull] zaldaNia.Graph.INode parent = null, [CanBeNull] zaldaNia.Geometry.RectD? layout = default(zaldaNia.Geometry.RectD?), [CanBeNull] VhLs style = null, [CanBeNull] object tag = null);

		/// <summary>
		/// parent is marked CanBeNull, so a node may be given no parent.
		/// </summary>
		void SetParent([Lh03] zaldaNia.Graph.INode node, [CanBeNull] zaldaNia.Graph.INode parent);

		[Lh03]
		zaldaNia.Graph.INode CreateNode([CanBeNull] zaldaNia.Graph.INode parent = null, [CanBeNull] zaldaNia.Geometry.RectD? layout = default(zaldaNia.Geometry.RectD?), [CanBeNull] VhLs style = null, [CanBeNull] object tag = null);

		/// <summary>
		/// node is marked CanBeNull here, unlike in GetParent.
		/// </summary>
		[Lh03]
		zaldaNia.Utils.IListEnumerable<zaldaNia.Graph.INode> GetChildren([CanBeNull] zaldaNia.Graph.INode node);

		[CanBeNull]
		zaldaNia.Graph.INode GetParent([Lh03] zaldaNia.Graph.INode node);

		/// <summary>
		/// Accepts null; ParentChanged and IsGroupNodeChanged below use the same argument type as
		/// NodeRemoved.
		/// </summary>
		bool IsGroupNode([CanBeNull] zaldaNia.Graph.INode node);

		void SetIsGroupNode([Lh03] zaldaNia.Graph.INode node, bool isGroupNode);

		event EventHandler<GRP4> ParentChanged;

		event EventHandler<GRP4> IsGroupNodeChanged;
	}
}
