/*
 * A node whose layout, style, ports, labels, tag and lookup context can all be set directly. The
 * indicator renderer uses it as the owner of its port copies and writes view-coordinate layouts
 * into it.
 */
using System;
using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Utils;
namespace zxGs
{
   public partial class DummyNode : zaldaNia.Graph.INode, Lx9w, GxZi, VxaX, Mxyi, zxZu
   {
      IListEnumerable<YxZ2> ports;
      IListEnumerable<sxyv> labels;
      GxoV layout;
      Fxkm style;
      object tag;
      VxaX lookupContext;
      /// <summary>
      /// The lookup context is created first. The layout then starts as RectD.Empty, ports and
      /// labels start as qxAJ&lt;T&gt;.OxA1, and the style starts as VoidNodeStyle.
      /// </summary>
      public DummyNode()
      {
         O3CO = new j3rh(nxtG.GxuV.Lookup, this);
         Layout = (GxoV)RectD.Empty;
         A3C9(qxAJ<YxZ2>.OxA1);
         Labels = qxAJ<sxyv>.OxA1;
         Style = zaldaNia.Graph.Styles.VoidNodeStyle.Instance;
      }

      public GxoV Layout {
         get { return layout; }
         set { layout = value; }
      }

      public Fxkm Style {
         get { return style; }
         set { style = value; }
      }

      public IListEnumerable<YxZ2> H0yA()
      {
         return ports;
      }

      public void A3C9(IListEnumerable<YxZ2> a)
      {
         // Null ports are rejected, as labels are below.
         if(a == null) throw new ArgumentNullException("value");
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
      public VxaX O3CO
      {
         get { return lookupContext; }
         set { lookupContext = value; }
      }
   }
}
