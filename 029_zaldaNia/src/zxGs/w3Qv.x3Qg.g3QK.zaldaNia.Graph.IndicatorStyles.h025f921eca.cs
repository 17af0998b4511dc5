/*
 * Renders an edge through another edge style and decides on each call whether that style works on
 * the real edge in world coordinates or on a copy in view coordinates. A single shared instance
 * serves all edges: every Get* method calls Configure, which stores the decorator and edge, and
 * returns the renderer itself, so the call made on the returned object uses that edge. In view
 * mode the edge, its end ports, their owners and its bends are copied into a reused edge in view
 * coordinates. The wrapped style then renders, measures or tests that copy. Results are mapped
 * back to world coordinates through a group transform for visuals and through ToWorldRect for
 * bounds, while query points and rectangles are converted into view coordinates first.
 */
using System;
using System.Windows;
using System.Windows.Media;
using zxGs;
using Point = zaldaNia.Geometry.PointD;
namespace zxGs
{
   internal class IndicatorEdgeStyleRenderer : cxDn, mx2Q, Lx1I, v3CP, ix1k, ixDF, VxaX
   {
      /// <summary>
      /// The state fields below belong to this one instance, so a Configure call and the call on
      /// its result must run in sequence for one edge at a time.
      /// </summary>
      public static readonly IndicatorEdgeStyleRenderer Instance = new IndicatorEdgeStyleRenderer();
      /// <summary>
      /// WrappedStyle uses this when the decorator has no wrapped style and is itself the edge's
      /// style.
      /// </summary>
      static readonly ExDs DefaultStyle = new zaldaNia.Graph.Styles.PolylineEdgeStyle();

      /// <summary>
      /// Set by Configure. It is null when the style passed in is not an
      /// IndicatorEdgeStyleDecorator.
      /// </summary>
      zaldaNia.Graph.Styles.IndicatorEdgeStyleDecorator decorator;
      txO9 edge;
      /// <summary>
      /// These objects are reused on every call: one edge, two port copies that each have their own
      /// node, and a third port copy that shares the source copy's node.
      /// </summary>
      readonly DummyEdge dummyEdge;
      readonly p3BL sourcePortCopy;
      readonly p3BL targetPortCopy;
      readonly p3BL selfLoopTargetPortCopy;
      readonly IndicatorEdgePathCropper pathCropper;
      readonly VxaX portLookup;
      readonly FixedPortParameter sourceParameter = new FixedPortParameter();
      readonly FixedPortParameter targetParameter = new FixedPortParameter();
      public IndicatorEdgeStyleRenderer()
      {
         // The cropper reads the edge through a delegate, so it sees the edge from the latest
         // Configure call and not the one set at construction.
         pathCropper = new IndicatorEdgePathCropper(() => edge, null);
         portLookup = hx8r.Mx8Q(pathCropper, typeof(cxFp));
         sourcePortCopy = new p3BL(new DummyNode(), sourceParameter);
         targetPortCopy = new p3BL(new DummyNode(), targetParameter);
         // This copy shares sourcePortCopy.Owner but has its own targetParameter, so both ends sit
         // on one node and still keep separate locations.
         selfLoopTargetPortCopy = new p3BL(sourcePortCopy.Owner, targetParameter);
         dummyEdge = new DummyEdge(sourcePortCopy, targetPortCopy){Bends = new kxH7()};
      }

      /// <summary>
      /// Copies the labels, ports, style and tag of the real edge to the reused edge.
      /// UpdateDummyEdge fills in the geometry later. When item is null, the method returns after
      /// updating decorator and edge.
      /// </summary>
      void Configure(txO9 item, ExDs style)
      {
         decorator = style as zaldaNia.Graph.Styles.IndicatorEdgeStyleDecorator;
         edge = item;
         if(edge == null) return;
         dummyEdge.Labels = edge.Labels;
         dummyEdge.c3CS(edge.S0yk);
         dummyEdge.Style = edge.Style;
         dummyEdge.Tag = edge.Tag;
      }

      void UpdateDummyEdge(rxOl context)
      {
         Point point1;
         p3BL targetCopy;
         // Picks the target copy. If both ends use the same port, the target is sourcePortCopy and
         // both ends are one object. If the ports share an owner, the target is
         // selfLoopTargetPortCopy. Otherwise it is targetPortCopy.
         if(edge.SourcePort == edge.TargetPort) targetCopy = sourcePortCopy;
         else if(edge.SourcePort.Owner == edge.TargetPort.Owner) targetCopy = selfLoopTargetPortCopy;
         else targetCopy = targetPortCopy;
         dummyEdge.TargetPort = targetCopy;
         UpdatePort(context, edge.SourcePort, sourcePortCopy, sourceParameter);
         // This update is skipped when both ends use sourcePortCopy, because that copy was already
         // filled from the source port.
         if(targetCopy != sourcePortCopy) UpdatePort(context, edge.TargetPort, targetCopy, targetParameter);
         var bends = edge.Bends;
         var bendList = (kxH7)dummyEdge.Bends;
         // BxHI runs before the list is refilled, and indexes restart at zero.
         bendList.BxHI();
         // Edges on one port or one owner that have no bends take their points from the wrapped
         // style's path. All other edges copy their own bends.
         if(targetCopy != targetPortCopy && bends.Count == 0)
         {
            AddPathBends(bendList, context);
         }
         else
         {
            for(int i = 0; i < bends.Count; i++)
            {
               // Each bend location passes through cxou.Ux5E, is converted to view coordinates and
               // keeps its index i.
               var location = cxou.Ux5E(bends[i].Location);
               point1 = ViewTransforms.ToViewPoint(context, location);
               bendList.dxHU(i, new DummyBend(dummyEdge, (jxy3)point1));
            }
         }

         dummyEdge.Tag = edge.Tag;
      }

      void UpdatePort(rxOl context, YxZ2 port, p3BL portCopy, FixedPortParameter parameter)
      {
         // The port location is converted to view coordinates once. The same value then positions
         // a non-node owner and fixes the parameter.
         var location = ViewTransforms.ToViewPoint(context, Xx6i.yxvw(port));
         DummyNode owner = (DummyNode)portCopy.Owner;
         // Node owners get their layout converted to a view rectangle, along with their style and
         // tag.
         if(port.Owner is zaldaNia.Graph.INode node)
         {
            owner.Layout = (GxoV)ViewTransforms.ToViewRect(context, node.Layout);
            owner.Style = node.Style;
            owner.Tag = node.Tag;
         }
         else 
         {
            // Other owners get a 1 by 1 rectangle built by RectD.Kxrp at the port's view location.
            owner.Layout = (GxoV)zaldaNia.Geometry.RectD.Kxrp(location, new zaldaNia.Geometry.SizeD(1, 1));
            owner.Tag = port.Owner.Tag;
         }
         parameter.SetLocation(location);
         portCopy.Style = port.Style;
         portCopy.Labels = port.Labels;
         portCopy.Tag = port.Tag;
         // Graph is refreshed on each update from the context's Q0Zo when that is a GraphControl.
         // Otherwise it becomes null, and the cropper then uses only its base behavior.
         pathCropper.Graph = (context.Q0Zo as zaldaNia.Controls.GraphControl)?.Graph;
         portCopy.T3B9 = portLookup;
      }


      void AddPathBends(kxH7 bendList, rxOl context)
      {
         var path = 
            WrappedStyle.Renderer.d040(edge, WrappedStyle).qSpo();
         // When the path is null, the bend list stays as BxHI left it.
         if(path == null) return;
         // Each pass adds the point read before a successful Ox5l call and then reads the next
         // one. If reads yield P0, P1, P2 and P3, and Ox5l succeeds three times after the first
         // call, bends P0, P1 and P2 are added, and P3, read last, is not.
         var cursor = path.wxdq();
         cursor.Ox5l();
         var point = cursor.Ox57();
         var index = 0;
         while(cursor.Ox5l())
         {
            var viewPoint = ViewTransforms.ToViewPoint(context, point);
            bendList.dxHU(index, new DummyBend(dummyEdge, (jxy3)viewPoint));
            point = cursor.Ox57();
            index++;
         }
      }
      
      /// <summary>
      /// In view mode the context is wrapped in P35r for the wrapped style. In world mode it is
      /// passed on unchanged.
      /// </summary>
      BxAn CreateViewContext(BxAn context)
      {
         if(!UseWorldCoordinates(context))
         {
            BxAn viewContext = new P35r(context);
            return viewContext;
         }
         return context;
      }

      bool UseWorldCoordinates([Fxfb] rxOl context)
      {
         // WorldCoordinates always returns true. NoDownscaling and Mixed return true only when
         // B0Zl is above 1, so 2 gives true and 0.5 or 1 gives false. ViewCoordinates and any
         // other value give false.
         switch(decorator.ZoomPolicy)
         {
            case zaldaNia.Controls.StyleDecorationZoomPolicy.WorldCoordinates:
            {
               return true;
            }
               
            case zaldaNia.Controls.StyleDecorationZoomPolicy.NoDownscaling:
            {
               return context.B0Zl > 1;
            }
               
            case zaldaNia.Controls.StyleDecorationZoomPolicy.Mixed:
            {
               if(context.B0Zl > 1)
               return true;
               break;
            }
         }
         return false;
      }

      /// <summary>
      /// If this returned the decorator itself, its Renderer would be this class and every
      /// delegated call would come back here, so the default style takes its place.
      /// </summary>
      ExDs WrappedStyle => decorator.Wrapped ?? (edge.Style == decorator ? DefaultStyle : edge.Style);
      void UpdateTransform([Fxfb] BxAn context, [Fxfb] lxAF visual)
      {
         // In view mode the group gets the context's p05I, the same transform ToWorldRect applies
         // to map view results back. The comparison avoids reassigning an equal transform.
         var transform = UseWorldCoordinates(context) ? System.Windows.Media.Transform.Identity : context.p05I;
         if(visual.Transform != transform) visual.Transform = transform;
      }

      public Rxmh d040(txO9 item, ExDs style)
      {
         Configure(item, style);
         // Path queries always go to the wrapped style for the real edge, whatever the zoom
         // policy.
         return WrappedStyle.Renderer.d040(edge, WrappedStyle);
      }

      public mx2Q GetVisualCreator(txO9 item, ExDs style)
      {
         Configure(item, style);
         return this;
      }

      public Visual CreateVisual(BxAn context)
      {
         if(UseWorldCoordinates(context))
            return WrappedStyle.Renderer.GetVisualCreator(edge, WrappedStyle).CreateVisual(context);
         // In view mode the wrapped style's visual, drawn from the view-coordinate copy, is placed
         // in a group whose transform maps it back.
         var group = new R3qN();
         UpdateDummyEdge(context);
         UpdateTransform(context, group);
         var creator = WrappedStyle.Renderer.GetVisualCreator(dummyEdge, WrappedStyle);
         var visual = creator.CreateVisual(CreateViewContext(context));
         if(visual != null) group.pxT3.Add(visual);
         return group;
      }

      public Visual UpdateVisual(BxAn context, Visual oldVisual)
      {
         var group = oldVisual as R3qN;
         // In world mode, a non-group old visual came from the wrapped style and can be updated in
         // place. A group means the mode changed, so the visual is rebuilt.
         if(UseWorldCoordinates(context))
         {
            if(group == null)
               return WrappedStyle.Renderer.GetVisualCreator(edge, WrappedStyle).UpdateVisual(context, oldVisual);
            return CreateVisual(context);
         }
         // Only the single-child group that CreateVisual builds can be updated. Anything else is
         // rebuilt.
         if(group == null || group.pxT3.Count != 1) return CreateVisual(context);
         var child = group.pxT3[0];
         if(child == null) return CreateVisual(context);
         UpdateDummyEdge(context);
         UpdateTransform(context, group);
         var creator = WrappedStyle.Renderer.GetVisualCreator(dummyEdge, WrappedStyle);
         var updated = creator.UpdateVisual(CreateViewContext(context), child);
         if(updated == null) return null;
         // When the wrapped style returns a new visual, it replaces the old child so the group
         // keeps exactly one child.
         if(updated != child)
         {
            group.Remove(child);
            group.Add(updated);
         }
         return group;
      }

      public Lx1I GetBoundsProvider(txO9 item, ExDs style)
      {
         Configure(item, style);
         return this;
      }

      public zaldaNia.Geometry.RectD GetBounds(rxOl context)
      {
         if(UseWorldCoordinates(context))
            return WrappedStyle.Renderer.GetBoundsProvider(edge, WrappedStyle).GetBounds(context);
         UpdateDummyEdge(context);
         var bounds = WrappedStyle.Renderer.GetBoundsProvider(dummyEdge, WrappedStyle).GetBounds(context);
         // The bounds are measured on the view-coordinate copy, so they are mapped back to world
         // coordinates before being returned.
         return ViewTransforms.ToWorldRect(context, bounds);
      }

      public v3CP GetVisibilityTestable(txO9 item, ExDs style)
      {
         Configure(item, style);
         return this;
      }

      public bool IsVisible(rxOl context, zaldaNia.Geometry.RectD rectangle)
      {
         if(UseWorldCoordinates(context))
            return WrappedStyle.Renderer.GetVisibilityTestable(edge, WrappedStyle).IsVisible(context, rectangle);
         UpdateDummyEdge(context);
         // The query rectangle is converted into the copy's view coordinates so both are in the
         // same space.
         var viewRectangle = ViewTransforms.ToViewRect(context, (GxoV)rectangle);
         return WrappedStyle.Renderer.GetVisibilityTestable(dummyEdge, WrappedStyle).IsVisible(context, viewRectangle);
      }

      public ix1k GetHitTestable(txO9 item, ExDs style)
      {
         Configure(item, style);
         return this;
      }

      public bool IsHit(ex9E context, zaldaNia.Geometry.PointD location)
      {
         if(UseWorldCoordinates(context))
            return WrappedStyle.Renderer.GetHitTestable(edge, WrappedStyle).IsHit(context, location);
         UpdateDummyEdge(context);
         var viewLocation = ViewTransforms.ToViewPoint(context, location);
         return WrappedStyle.Renderer.GetHitTestable(dummyEdge, WrappedStyle).IsHit(context, viewLocation);
      }

      public ixDF GetMarqueeTestable(txO9 item, ExDs style)
      {
         Configure(item, style);
         return this;
      }

      public bool IsInBox(ex9E context, zaldaNia.Geometry.RectD box)
      {
         if(UseWorldCoordinates(context))
            return WrappedStyle.Renderer.GetMarqueeTestable(edge, WrappedStyle).IsInBox(context, box);
         UpdateDummyEdge(context);
         var viewBox = ViewTransforms.ToViewRect(context, (GxoV)box);
         return WrappedStyle.Renderer.GetMarqueeTestable(dummyEdge, WrappedStyle).IsInBox(context, viewBox);
      }

      public VxaX GetContext(txO9 item, ExDs style)
      {
         Configure(item, style);
         return this;
      }

      public object Lookup(Type type)
      {
         // Types this renderer implements resolve to the renderer. All others are answered by the
         // wrapped style's context for the real edge.
         if(type.IsInstanceOfType(this)) return this;
         return WrappedStyle.Renderer.GetContext(edge, WrappedStyle).Lookup(type);
      }
   }
}
