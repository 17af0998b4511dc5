/*
 * Answers type-keyed service requests for a node. Lookup first returns the node's style for
 * INodeStyle, then lets the style renderer's context answer. Only when that context yields null
 * does it build defaults such as hit testers, selection, focus and highlight paintables, resize
 * gestures, handles and port candidates, many of them through factories from ServiceRegistry.h().
 * Requests it does not handle go to lastLookup. It queries nextLookup for companion services, so
 * handle providers and position handles use whatever gesture, rectangle setter or size provider
 * that chain returns.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;


namespace zaldaNia.jalsaTro.UI.Model
{
	  /// <summary>
	  /// Provides the default implementations of the services and support objects of a node.
	  /// </summary>
	  public class NodeLookup : ItemModel<INode>
	  {
		    /// <summary>
		    /// Creates a new instance of this class without a node.
		    /// </summary>
		    public NodeLookup()
		    {
		    }

		    /// <summary>
		    /// Creates a new instance of this class for the given node.
		    /// </summary>
		    /// <param name="node">The node this instance is for.</param>
		    public NodeLookup(INode node) : base(node)
		    {
		    }

		    /// <override></override>
		    protected override object Lookup(INode node, Type type,
		                                     ILookupSource nextLookup, ILookupSource lastLookup)
		    {
			      // INodeStyle is answered before the renderer context is built, so that context
			      // never overrides the style itself.
			      if (type == typeof (INodeStyle))
			      {
				        return node.Style;
			      }

			      var shapeNodeStyle = node.Style;
			      // The renderer context is consulted ahead of every default below, so a style
			      // renderer can replace any of them by returning a non-null value; a null result
			      // falls through to the type checks.
			      var context = shapeNodeStyle.Renderer.GetContext(node, shapeNodeStyle);
			      object lookup = context.Lookup(type);
			      if (lookup != null)
			      {
				        return lookup;
			      }

			      if (type == typeof (IHitTestable))
			      {
				        return node.Style.Renderer.GetHitTestable(node, node.Style);
			      }
			      if (type == typeof (CanvasItemModel))
			      {
				        return new RectangularSelectionPaintable(node.Layout);
			      }
			      if (type == typeof (FocusPaintableKey))
			      {
				        return new RectangularFocusPaintable(node.Layout);
			      }
			      if (type == typeof (IHitTester))
			      {
				        return new NodeContext(node);
			      }
			      if (type == typeof (IBoxHitTester))
			      {
				        return node.Style.Renderer.GetMarqueeTestable(node, node.Style);
			      }
			      if (type == typeof (IFilteredCandidateProvider))
			      {
				        return new PortCandidateProvider(node);
			      }
			      if (type == typeof (HighlightPaintableKey))
			      {
				        return new RectangularHighlightPaintable(node.Layout);
			      }
			      if (type == typeof (IResizeGesture))
			      {
				        IResizeGesture gesture = ServiceRegistry.h().GetNodeResizeGestureFactory().Invoke(node);
				        // For a node with an ITable, the plain node gesture is passed to the table
				        // gesture factory together with the table; otherwise the plain gesture is
				        // returned as is.
				        if (LookupExtensions.Get<ITable>(node) == null)
				        {
					          return gesture;
				        }
				        return ServiceRegistry.h().GetTableResizeGestureFactory().Invoke(gesture, node, LookupExtensions.Get<ITable>(node));
			      }
			      if (type == typeof (IPositionHandle))
			      {
				        // An IRectangleSetter from the next lookup is preferred over the node
				        // layout; if neither provides one, no position handle is returned.
				        var shapeGeometry = nextLookup.Lookup(typeof (IRectangleSetter)) as IRectangleSetter;
				        if (shapeGeometry == null)
				        {
					          shapeGeometry = node.Layout as IRectangleSetter;
				        }
				        if (shapeGeometry == null)
				        {
					          return null;
				        }
				        return ServiceRegistry.h().GetNodeMoveHandleFactory().Invoke(node.Layout, shapeGeometry, node);
			      }
			      if (type == typeof (IShapeGeometry))
			      {
				        return shapeNodeStyle.Renderer.GetShapeGeometry(node, shapeNodeStyle);
			      }
			      if (type == typeof (IStateAccessor))
			      {
				        return LookupResults.StateAccessor;
			      }
			      if (type == typeof (IHandleProvider))
			      {
				        // The handles depend on a resize gesture from the next lookup; without one
				        // the request goes to lastLookup instead of building a provider.
				        var marquee = nextLookup.Lookup(typeof (IResizeGesture)) as IResizeGesture;
				        if (marquee == null)
				        {
					          return lastLookup.Lookup(type);
				        }
				        var nodeCandidates = nextLookup.Lookup(
				            typeof (IItemSizeProvider<INode>)) as IItemSizeProvider<INode>;
				        ResizeHandleProvider createInstance = ServiceRegistry.h().GetResizeHandleProviderFactory().Invoke(
				            marquee, ResizeHandle2.Border,
				            node);
				        // Minimum size, maximum size and minimum enclosed area are set only when
				        // the next lookup supplies a size provider; otherwise they stay as the
				        // factory created them.
				        if (nodeCandidates != null)
				        {
					          createInstance.MinimumSize = (ISize) nodeCandidates.GetMinimumSize(node);
					          createInstance.MaximumSize = (ISize) nodeCandidates.GetMaximumSize(node);
					          createInstance.MinimumEnclosedArea = (IRectangle) nodeCandidates.GetMinimumEnclosedArea(node);
				        }
				        return createInstance;
			      }
			      if (type == typeof (IItemHandler))
			      {
				        return ServiceRegistry.h().GetNodeSnapLineProvider();
			      }
			      if (type == typeof (INodeLayoutHandler))
			      {
				        return ServiceRegistry.h().GetNodeLayoutHandler();
			      }
			      if (type == typeof (INodeReshapeHandler))
			      {
				        return ServiceRegistry.h().GetNodeReshapeHandler();
			      }
			      return lastLookup.Lookup(type);
		    }

		    /// <summary>
		    /// Provides the unconnected port candidates of a node, or its center when there are none.
		    /// </summary>
		    private class PortCandidateProvider : PortCandidateProviderBase
		    {
			      private readonly INode portOwner;

			      public PortCandidateProvider(INode node)
			      {
				        portOwner = node;
			      }

			      /// <summary>
			      /// Falls back to the node's center when the node has no ports, or when none of
			      /// its ports yields an unconnected candidate.
			      /// </summary>
			      protected override IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context)
			      {
				        if (portOwner.Ports.Count != 0)
				        {
					          var portRelocationProvider = new UnconnectedPortCandidateProvider(portOwner);
					          // MoveNext here only tests whether the sequence has any element; a
					          // second call then gives the caller a fresh sequence to enumerate
					          // from the start.
					          if (portRelocationProvider.GetIncomingCandidates(context).GetEnumerator().MoveNext())
					          {
						            return portRelocationProvider.GetIncomingCandidates(context);
					          }
					          return new NodeCenterPortCandidateProvider(portOwner).GetIncomingCandidates(context);
				        }
				        return new NodeCenterPortCandidateProvider(portOwner).GetIncomingCandidates(context);
			      }
		    }
	  }
}
