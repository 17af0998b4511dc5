/*
 * Supplies the mutable edge and the fixed-location port parameter that the indicator renderer
 * fills with view-coordinate copies, plus a path cropper that can switch to V09o. The edge's
 * bends, ports and labels setters throw ArgumentNullException on null. The cropper reads the
 * current edge through a delegate, and its Graph field decides whether V09o is considered at all.
 */
using System;
using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Utils;
namespace zxGs
{
   public partial class DummyEdge : txO9, Lx9w, GxZi, VxaX, Mxyi, zxZu
   {
      IListEnumerable<WxLX> bends;
      IListEnumerable<YxZ2> ports;
      IListEnumerable<sxyv> labels;
      ExDs style;
      YxZ2 sourcePort;
      YxZ2 targetPort;
      object tag;
      VxaX lookupContext;
      /// <summary>
      /// The constructor fills bends, ports and labels with qxAJ&lt;T&gt;.OxA1, sets VoidEdgeStyle
      /// and builds a j3rh lookup context over this edge.
      /// </summary>
      public DummyEdge([CanBeNull]YxZ2 sourcePort, [CanBeNull]YxZ2 targetPort)
      {
         SourcePort = sourcePort;
         TargetPort = targetPort;
         Bends = qxAJ<WxLX>.OxA1;
         c3CS(qxAJ<YxZ2>.OxA1);
         Labels = qxAJ<sxyv>.OxA1;
         Style = zaldaNia.Graph.Styles.VoidEdgeStyle.Instance;
         H3CB = new j3rh(nxtG.bxu0.Lookup, this);
      }

      public ExDs Style {
         get { return style; }
         set { style = value; }
      }

      public IListEnumerable<WxLX> Bends {
         get { return bends; }
         set
         {
            if(value == null) throw new ArgumentNullException();
            bends = value;
         }
      }

      public YxZ2 SourcePort {
         get { return sourcePort; }
         set { sourcePort = value; }
      }

      public YxZ2 TargetPort {
         get { return targetPort; }
         set { targetPort = value; }
      }

      public IListEnumerable<YxZ2> H0yA()
      {
         return ports;
      }

      public void c3CS(IListEnumerable<YxZ2> a)
      {
         if(a == null) throw new ArgumentNullException();
         ports = a;
      }

      public IListEnumerable<sxyv> Labels {
         get { return labels; }
         set
         {
            if(value == null) throw new ArgumentNullException();
            labels = value;
         }
      }

      public object Tag {
         get { return tag; }
         set { tag = value; }
      }

      [CanBeNull]
      public VxaX H3CB
      {
         get { return lookupContext; }
         set { lookupContext = value; }
      }
   }
   /// <summary>
   /// A port parameter whose location is set directly through SetLocation. It starts at
   /// PointD.Origin.
   /// </summary>
   internal sealed class FixedPortParameter : fxZm, ICloneable
   {
      public void SetLocation(PointD location)
      {
         Location = location;
      }

      public object Clone()
      {
         // Returns the same instance, so every holder of a clone sees later SetLocation calls.
         return this;
      }

      public CxFo G0Lv() => I3ku.I3kz;
      /// <summary>
      /// Returns true for every argument.
      /// </summary>
      public bool S0L2(Lx9w a)
      {
         return true;
      }

      internal PointD Location = PointD.Origin;
   }

   internal sealed class IndicatorEdgePathCropper : oxhW
   {
      readonly Func<txO9> edgeProvider;
      internal ox6I Graph;
      public IndicatorEdgePathCropper(Func<txO9> edgeProvider, rxOl context = null)
      {
         this.edgeProvider = edgeProvider;
         Graph = (context?.Q0Zo as zaldaNia.Controls.GraphControl)?.Graph;
      }

      /// <summary>
      /// V09o is used only when Graph is set, BSo8 holds for both Xx6i values of the current edge,
      /// and grouping.Sxz4 holds for them in the order that matches the cropped end. Every other
      /// case falls through to the base method.
      /// </summary>
      protected override dxfu g09Z(txO9 edge, bool atSource, Wx5L arrow, dxfu path)
      {
         if(Graph != null)
         {
            // The edge comes from the provider, which is the renderer's real edge. The edge
            // parameter may be the reused copy.
            var currentEdge = edgeProvider();
            FxzR grouping = zxzq.yxzO(Graph);
            if(Graph.BSo8(Xx6i.wx61(currentEdge)) && Graph.BSo8(Xx6i.wx6k(currentEdge)))
            {
               if(atSource)
               {
                  // At the source end Sxz4 takes the wx6k value first. At the target end, below,
                  // the order is swapped.
                  if(grouping.Sxz4(Xx6i.wx6k(currentEdge), Xx6i.wx61(currentEdge))) return V09o(edge, atSource, arrow, path);
               }
               else
               {
                  if(grouping.Sxz4(Xx6i.wx61(currentEdge), Xx6i.wx6k(currentEdge))) return V09o(edge, atSource, arrow, path);
               }
            }
         }
         return base.g09Z(edge, atSource, arrow, path);
      }
   }
}
