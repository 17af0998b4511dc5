/*
 * Creates the extra nodes and edges a multi-page layout needs on a page: proxies, connectors and
 * proxy references, plus the edges that attach them. Each creation goes through MultipageContext,
 * so the new element lands in the context's graph and, when an id is passed, is tied to its data
 * element. Node sizes come from GetNodeSize by a numeric type code. Proxies and connectors then
 * take copies of the represented node's labels and grow to fit them.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Multipage;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
		public class MultipageProxyFactory : IMultipageFactory
	{
		/// <summary>
		/// Connector, proxy reference and proxy nodes all start at 40 by 30.
		/// </summary>
		private static readonly Dimension2D ConnectorSize = new Dimension2D(40.0, 30.0);

		private static readonly Dimension2D ProxyReferenceSize = new Dimension2D(40.0, 30.0);

		private static readonly Dimension2D ProxySize = new Dimension2D(40.0, 30.0);

		/// <summary>
		/// Five units are added on every side of the largest label when a node is grown to fit its
		/// labels.
		/// </summary>
		private static readonly Insets LabelInsets = new Insets(5.0, 5.0, 5.0, 5.0);

		public virtual Edge CreateConnectorEdge(MultipageContext context, Node connector, Node opposite, object origEdgeId, bool atTarget)
		{
			Edge created;
			// When atTarget is true, the edge runs from the connector to the opposite node;
			// otherwise it runs the other way. Labels of the input edge are copied in both cases.
			if (atTarget)
			{
				created = context.CreateEdge(connector, opposite, origEdgeId);
			}
			else
			{
				created = context.CreateEdge(opposite, connector, origEdgeId);
			}
			Edge originalEdge = context.GetOriginalEdge(origEdgeId);
			MultiPageLayouter.CopyEdgeLabels(originalEdge, created, context);
			return created;
		}

		public virtual Node CreateConnector(MultipageContext context, DoublyLinkedList edgeIds, object representedNodeId)
		{
			// Created with a null id, so the connector is not tied to any data element.
			Node connector = context.CreateNode(null);
			context.Graph.SetSize(connector, GetNodeSize(context, representedNodeId, 4));
			Node representedNode = context.GetOriginalNode(representedNodeId);
			MultipageProxyFactory.CopyNodeLabels(representedNode, connector, context, true);
			return connector;
		}

		public virtual Node CreateProxyReference(MultipageContext context, object referringProxyId)
		{
			Node proxyReference = context.CreateNode(null);
			context.Graph.SetSize(proxyReference, GetNodeSize(context, referringProxyId, 3));
			return proxyReference;
		}

		public virtual Node CreateProxy(MultipageContext context, object origNodeId)
		{
			// Unlike connectors, the proxy is created with the input node's id, so it gets tied to
			// that node.
			Node proxy = context.CreateNode(origNodeId);
			context.Graph.SetSize(proxy, GetNodeSize(context, origNodeId, 2));
			Node originalNode = context.GetOriginalNode(origNodeId);
			MultipageProxyFactory.CopyNodeLabels(originalNode, proxy, context, true);
			return proxy;
		}

		public virtual Edge CreateReferenceEdge(MultipageContext context, Node proxyReference, Node opposite, object referencingCopyId)
		{
			// A registered copy is preferred; the input node is the fallback. If that node has
			// outgoing edges, the new edge points into the proxy reference, else out of it.
			Node referencingCopy = context.GetNode(referencingCopyId);
			if (referencingCopy == null)
			{
				referencingCopy = context.GetOriginalNode(referencingCopyId);
			}
			if (referencingCopy.OutDegree > 0)
			{
				return context.CreateEdge(opposite, proxyReference, null);
			}
			return context.CreateEdge(proxyReference, opposite, null);
		}

		public virtual Edge CreateReplacementEdge(MultipageContext context, Node proxyNode, Node opposite, object replacingEdgeId, object origNodeId)
		{
			zaldaNia.jalsaTro.Algorithms.Edge edge = context.GetEdge(replacingEdgeId);
			if (edge == null)
			{
				edge = context.GetOriginalEdge(replacingEdgeId);
			}
			// Keeps direction relative to the opposite node. If the replaced edge ended at
			// opposite, the replacement runs proxy to opposite, otherwise opposite to proxy.
			Edge replacement = (edge.Target == opposite) ? context.CreateEdge(proxyNode, opposite, replacingEdgeId) : context.CreateEdge(opposite, proxyNode, replacingEdgeId);
			MultiPageLayouter.CopyEdgeLabels(edge, replacement, context);
			return replacement;
		}

		/// <summary>
		/// Type 4 is passed by CreateConnector, 3 by CreateProxyReference and 2 by CreateProxy. Any
		/// other code gets 30 by 30.
		/// </summary>
		protected virtual Dimension2D GetNodeSize(MultipageContext context, object id, sbyte type)
		{
			if (type == 4)
			{
				return MultipageProxyFactory.ConnectorSize;
			}
			if (type == 3)
			{
				return MultipageProxyFactory.ProxyReferenceSize;
			}
			if (type == 2)
			{
				return MultipageProxyFactory.ProxySize;
			}
			return new Dimension2D(30.0, 30.0);
		}

		/// <summary>
		/// Returns at once when the original has no labels.
		/// </summary>
		internal static void CopyNodeLabels(Node original, Node copy, MultipageContext context, bool fitLabels)
		{
			INodeWithLabels[] labels = ((LayoutGraph)original.Graph).GetNodeLabelLayouts(original);
			if (labels == null || labels.Length == 0)
			{
				return;
			}
			if (fitLabels)
			{
				double maxWidth = 0.0;
				double maxHeight = 0.0;
				for (int i = 0; i < labels.Length; i++)
				{
					RectangleD box = labels[i].Box;
					maxHeight = System.Math.Max(maxHeight, box.Height);
					maxWidth = System.Math.Max(maxWidth, box.Width);
				}
				LayoutGraph graph = (LayoutGraph)copy.Graph;
				Dimension2D size = graph.GetSize(copy);
				// Each side only grows, never shrinks. For a 40 by 30 copy with labels 60 by 12
				// and 25 by 12, the width becomes max(40, 70) = 70 and the height stays max(30,
				// 22) = 30.
				graph.SetSize(copy, System.Math.Max(size.WidthValue, maxWidth + MultipageProxyFactory.LabelInsets.left + MultipageProxyFactory.LabelInsets.right), System.Math.Max(size.HeightValue, maxHeight + MultipageProxyFactory.LabelInsets.bottom + MultipageProxyFactory.LabelInsets.top));
			}
			INodeLayout nodeLayout = ((LayoutGraph)copy.Graph).GetNodeLayout(copy);
			for (int j = 0; j < labels.Length; j++)
			{
				INodeWithLabels labelCopy = MultipageProxyFactory.CopyNodeLabel(labels[j], copy, context);
				zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle orientedBox = labels[j].OrientedBox;
				// The box is centered on the copy before the model parameter is derived, so each
				// label starts at the node center.
				orientedBox.SetCenter(nodeLayout.X + nodeLayout.Width * 0.5, nodeLayout.Y + nodeLayout.Height * 0.5);
				object value = labelCopy.LabelModel.CreateModelParameter(orientedBox, nodeLayout);
				labelCopy.UserData = value;
			}
		}

		/// <summary>
		/// Copies box, user data and model into a new holder. If the source label has a key, the
		/// copy gets a new key built from it. The copy is added through AddNodeLabel, which only
		/// attaches it on an EmptyLayoutGraph.
		/// </summary>
		internal static INodeWithLabels CopyNodeLabel(INodeWithLabels label, Node node, MultipageContext context)
		{
			LabelModelHolder labelCopy = new LabelModelHolder();
			labelCopy.OrientedBox = label.OrientedBox;
			labelCopy.UserData = label.UserData;
			labelCopy.LabelModel = label.LabelModel;
			INodeKey key = context.GetNodeKey(label);
			if (key != null)
			{
				context.SetInfo((INodeWithLabels)labelCopy, (INodeKey)new MultiPageLayouter.NodeLabelKey((INodeWithLabels)labelCopy, key));
			}
			context.AddNodeLabel(labelCopy, node);
			return labelCopy;
		}
	}
}
