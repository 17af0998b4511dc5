/*
 * Draws a label as two layers: the adapter's node style fills the label's layout as a background,
 * and the adapter's label style is drawn on top inside a box shrunk by insets. Each Get* lookup
 * accepts only a NodeStyleLabelStyleAdapter, stores it and the label in shared fields, and returns
 * this same instance, so IsHit, GetBounds, CreateVisual and the rest act on whichever label was
 * configured last. UpdateInternalState refreshes the cached layout, a dummy node sized to it and
 * the inner label box from those fields. Visuals are a canvas with the node visual at index 0 and
 * the label visual at index 1, with RenderData attached so UpdateVisual can reuse both.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.Styles;

namespace zxGs
{
  internal class F373 : bxTa, Lx1I, v3CP, ixDF, ix1k, VxaX, mx2Q
  {
    /// <summary>
    /// Used only to ask the node style for its insets; UpdateInternalState gives it the current
    /// node style and resizes it to the label layout at the origin.
    /// </summary>
    private readonly S3Co dummyNode;
    /// <summary>
    /// Reused for every label, so UpdateRenderLabel overwrites its style, tag and text each time;
    /// its layout parameter comes from the FreeLabelModel bound to labelBox.
    /// </summary>
    private readonly YxkF dummyLabel;
    /// <summary>
    /// Inner area left after insets, recomputed by UpdateLabelModelParameterProxy and copied into
    /// each visual's own box.
    /// </summary>
    private readonly m3lT labelBox;
    /// <summary>
    /// Cached from the label in UpdateInternalState; IsHit, IsInBox, GetBounds, CreateVisual and
    /// UpdateVisual read it without refreshing it.
    /// </summary>
    private qxot layout;
    private NodeStyleLabelStyleAdapter adapter;
    private sxyv currentLabel;

    internal F373()
    {
      dummyNode = new S3Co
             {
                 Layout = new SxoS()
             };
      labelBox = new m3lT();
      FreeLabelModel model = new FreeLabelModel();
      // CreateVisual later reads the FreeLabelModel back from this label's layout parameter to
      // bind fresh labels to their own boxes.
      dummyLabel = new YxkF(null, string.Empty, model.h3qz(labelBox));
    }

    protected NodeStyleLabelStyleAdapter NodeStyleLabelStyleAdapter
    {
      get { return adapter; }
      set { adapter = value; }
    }

    protected sxyv Label
    {
      get { return currentLabel; }
      set { currentLabel = value; }
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual mx2Q GetVisualCreator(sxyv label, WxZ6 style)
    {
      // Any other style gets a shared fallback object, and the fields of this instance are left
      // untouched.
      NodeStyleLabelStyleAdapter nodeStyleLabelStyleAdapter = style as NodeStyleLabelStyleAdapter;
      if (nodeStyleLabelStyleAdapter == null)
      {
        return fx2C.Ex2q;
      }
      // Adapter and label must be stored before UpdateInternalState, which reads both.
      NodeStyleLabelStyleAdapter = nodeStyleLabelStyleAdapter;
      Label = label;
      UpdateInternalState();
      // The returned object is this shared instance, so a Get* call for another label replaces the
      // state it works on.
      return this;
    }


    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual Lx1I GetBoundsProvider(sxyv label, WxZ6 style)
    {
      NodeStyleLabelStyleAdapter nodeStyleLabelStyleAdapter = style as NodeStyleLabelStyleAdapter;
      if (nodeStyleLabelStyleAdapter == null)
      {
        return kxT5.QxT9;
      }
      NodeStyleLabelStyleAdapter = nodeStyleLabelStyleAdapter;
      Label = label;
      UpdateInternalState();
      return this;
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual ix1k GetHitTestable(sxyv label, WxZ6 style)
    {
      NodeStyleLabelStyleAdapter nodeStyleLabelStyleAdapter = style as NodeStyleLabelStyleAdapter;
      if (nodeStyleLabelStyleAdapter == null)
      {
        return Vxka.Yxkf;
      }
      NodeStyleLabelStyleAdapter = nodeStyleLabelStyleAdapter;
      Label = label;
      UpdateInternalState();
      return this;
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual ixDF GetMarqueeTestable(sxyv label, WxZ6 style)
    {
      NodeStyleLabelStyleAdapter nodeStyleLabelStyleAdapter = style as NodeStyleLabelStyleAdapter;
      if (nodeStyleLabelStyleAdapter == null)
      {
        return i37l.Q37o;
      }
      NodeStyleLabelStyleAdapter = nodeStyleLabelStyleAdapter;
      Label = label;
      UpdateInternalState();
      return this;
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual v3CP GetVisibilityTestable(sxyv label, WxZ6 style)
    {
        var nodeStyleLabelStyleAdapter = style as NodeStyleLabelStyleAdapter;
        if (nodeStyleLabelStyleAdapter == null)
        {
            // The fallback reports every rectangle as not visible.
            return B375.p379;
        }
        // No UpdateInternalState here, because IsVisible takes the layout from the label itself.
        NodeStyleLabelStyleAdapter = nodeStyleLabelStyleAdapter;
      Label = label;
      return this;
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual VxaX GetContext(sxyv label, WxZ6 style)
    {
      NodeStyleLabelStyleAdapter nodeStyleLabelStyleAdapter = style as NodeStyleLabelStyleAdapter;
      if (nodeStyleLabelStyleAdapter == null)
      {
        return hx8r.ix82;
      }
      NodeStyleLabelStyleAdapter = nodeStyleLabelStyleAdapter;
      // State is not refreshed here; Lookup refreshes it when the requested type matches.
      Label = label;
      return this;
    }

    public virtual object Lookup(Type type)
    {
      // Returns null for any type this renderer does not implement.
      if (!type.IsInstanceOfType(this))
      {
        return null;
      }
      // Refreshed here because GetContext stored the label without updating the cached layout and
      // label box.
      UpdateInternalState();
      return this;
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual bool IsHit(ex9E context, PointD location)
    {
      return G3OP.S3Oc(layout, location, context.R0Zr);
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual bool IsInBox(ex9E context, RectD rectangle)
    {
      return rectangle.Qxr2(layout, context.R0Zr);
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual RectD GetBounds(rxOl context)
    {
      return G3OP.N3Ob(layout);
    }

    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public virtual bool IsVisible(rxOl context, RectD rectangle)
    {
      // Reads the layout straight from currentLabel rather than the cached field, so it is correct
      // even when only GetVisibilityTestable ran.
      return rectangle.Qxr2(Xx6i.Lxv3(currentLabel), 2.0);
    }


    public SizeD GetPreferredSize(sxyv label, WxZ6 style)
    {
      // A direct cast: unlike the Get* methods, a style that is not an adapter throws
      // InvalidCastException here instead of falling back.
      NodeStyleLabelStyleAdapter = (NodeStyleLabelStyleAdapter) style;
      Label = label;
      UpdateInternalState();
      return ComputePreferredSize();
    }

    /// <summary>
    /// Adds insets to the label style's own preferred size; when the node style's context supplies
    /// a P3Gr, its insets for the dummy node are merged with LabelStyleInsets through Nxlb. Without
    /// it, a preferred size of 40x10 and LabelStyleInsets of left 2, right 3, top 1, bottom 1 give
    /// 45x12. Relies on UpdateInternalState having sized the dummy node first.
    /// </summary>
    protected virtual SizeD ComputePreferredSize()
    {
      SizeD preferredSize = adapter.LabelStyle.Renderer.GetPreferredSize(currentLabel, adapter.LabelStyle);
      P3Gr p3Gr = adapter.NodeStyle.Renderer.GetContext(dummyNode, adapter.NodeStyle).Lookup(typeof (P3Gr)) as P3Gr;
      if (p3Gr != null)
      {
        InsetsD a1 = p3Gr.b0e4(dummyNode);
        InsetsD a2 = a1.Nxlb(GetLabelStyleInsets());
        return new SizeD(preferredSize.Width + a2.HorizontalInsets, preferredSize.Height + a2.VerticalInsets);
      }
      InsetsD labelStyleInsets = GetLabelStyleInsets();
      return new SizeD(preferredSize.Width + labelStyleInsets.HorizontalInsets, preferredSize.Height + labelStyleInsets.VerticalInsets);
    }

    protected virtual void UpdateInternalState()
    {
      // Order matters: the layout sizes the dummy node, and the dummy node must carry the current
      // style and size before UpdateLabelModelParameterProxy asks it for insets.
      layout = Xx6i.Lxv3(currentLabel);
      dummyNode.Style = adapter.NodeStyle;
      mxor.Vxo5((cxkp) dummyNode.Layout, 0.0, 0.0, layout.Width, layout.Height);
      var renderLabel = dummyLabel;
      UpdateRenderLabel(renderLabel);
      UpdateLabelModelParameterProxy();
    }

    private void UpdateRenderLabel(YxkF l)
    {
      l.Style = adapter.LabelStyle;
      // The tag is cleared when the label has no Mxyi, so a previous label's tag never stays on
      // the reused label.
      Mxyi mxyi = currentLabel.Lookup(typeof (Mxyi)) as Mxyi;
      if (mxyi != null)
      {
        l.Tag = mxyi.Tag;
      }
      else
      {
        l.Tag = null;
      }
      l.Text = currentLabel.Text;
    }

    private void UpdateLabelModelParameterProxy()
    {
      // The box is the layout minus insets, anchored at the inner left edge and at the inner
      // bottom edge. Without P3Gr, a 100x30 layout with insets left 4, right 6, top 2, bottom 3
      // gives a 90x25 box anchored at (4, 27). Nothing clamps the result, so insets wider than the
      // layout give a negative width.
      P3Gr p3Gr = adapter.NodeStyle.Renderer.GetContext(dummyNode, adapter.NodeStyle).Lookup(typeof (P3Gr)) as P3Gr;
      InsetsD a2 = GetLabelStyleInsets();
      if (p3Gr != null)
      {
        var labelInsets = p3Gr.b0e4(dummyNode);
        labelInsets = labelInsets.Nxlb(a2);
        labelBox.Width = layout.Width - labelInsets.HorizontalInsets;
        labelBox.Height = layout.Height - labelInsets.VerticalInsets;
        labelBox.AnchorX = labelInsets.Left;
        labelBox.AnchorY = layout.Height - labelInsets.Bottom;
      }
      else
      {
        labelBox.Width = layout.Width - a2.HorizontalInsets;
        labelBox.Height = layout.Height - a2.VerticalInsets;
        labelBox.AnchorX = a2.Left;
        labelBox.AnchorY = layout.Height - a2.Bottom;
      }
    }

    protected virtual InsetsD GetLabelStyleInsets()
    {
      return adapter.LabelStyleInsets;
    }

    /// <summary>
    /// A negative width or height yields no visual at all.
    /// </summary>
    public virtual Visual CreateVisual(BxAn context)
    {
      var d = layout.Height;
      if (layout.Width < 0.0)
      {
        return null;
      }
      if (d < 0.0)
      {
        return null;
      }
      var nodeStyle = adapter.NodeStyle;
      var labelStyle = adapter.LabelStyle;
      var canvas = new lxAF();
      // Each visual gets its own node rather than dummyNode, and keeps it in RenderData so
      // UpdateVisual can change it without touching other visuals.
      var s = new S3Co
              {
                  Layout = new SxoS(),
                  Style = adapter.NodeStyle,
                  Tag = currentLabel.Tag
              };
      mxor.Vxo5((cxkp) s.Layout, 0.0, 0.0, layout.Width, layout.Height);
      var node = nodeStyle.Renderer.GetVisualCreator(s, nodeStyle).CreateVisual(context);
      // An empty Canvas stands in for a missing child so the node stays at index 0 and the label
      // at index 1; UpdateVisual recreates any child that is such a Canvas.
      if (node != null)
      {
        canvas.Add(node);
      }
      else
      {
        canvas.Add(new Canvas());
      }

      // A private copy of labelBox, so later UpdateInternalState calls for other labels do not
      // move this visual's label.
      var l = new m3lT();
      l.AnchorX = labelBox.AnchorX;
      l.AnchorY = labelBox.AnchorY;
      l.Width = labelBox.Width;
      l.Height = labelBox.Height;
      var label = new YxkF(null, string.Empty, ((FreeLabelModel) dummyLabel.LayoutParameter.D0L6).h3qz(l));
      UpdateRenderLabel(label);
      var fromParameter = labelStyle.Renderer.GetVisualCreator(label, labelStyle);
      var labelVisual = fromParameter.CreateVisual(context);
      if (labelVisual != null)
      {
        canvas.Add(labelVisual);
      }
      else
      {
        canvas.Add(new Canvas());
      }

      // Places the whole canvas on the label layout, rotating it and, if AutoFlip is on, flipping
      // it as n37Q.O37C decides.
      n37Q.O37C(context, canvas, layout, GetAutoFlip());
      dxTS.axTM<RenderData>(canvas,
          new RenderData
          {
              Node = s,
              Label = label,
              LabelBox = l,
              NodeStyle = nodeStyle,
              LabelStyle = labelStyle
          });
      gxTG.TxT8(context, canvas, new wxTR(canvas.hxAh));
      return canvas;
    }

    public virtual Visual UpdateVisual(BxAn context, Visual oldVisual)
    {
      // Uses the same size check as CreateVisual; the old visual goes to gxTG.JxTj, as every
      // discarded visual does here.
      var d = layout.Height;
      var d1 = layout.Width;
      if (d1 < 0.0 || d < 0.0)
      {
        if (oldVisual != null)
        {
          gxTG.JxTj(context, oldVisual);
        }
        return null;
      }
      var canvas = oldVisual as lxAF;
      RenderData v = null;
      // Falls back to a full rebuild when the old visual is not a canvas made by CreateVisual:
      // wrong type, not exactly two children, or no RenderData.
      if (canvas == null || canvas.pxT3.Count != 2 || (v = dxTS.RxTB<RenderData>(canvas)) == null)
      {
        gxTG.JxTj(context, oldVisual);
        return CreateVisual(context);
      }
      var node = v.Node;
      node.Style = NodeStyleLabelStyleAdapter.NodeStyle;
      node.Tag = currentLabel.Tag;
      mxor.Vxo5((cxkp) node.Layout, 0.0, 0.0, d1, d);
      var destinationStyle = adapter.NodeStyle;
      var labelStyle = adapter.LabelStyle;
      var nodeCreator = destinationStyle.Renderer.GetVisualCreator(node, destinationStyle);
      var nodeVisual = canvas.pxT3[0];
      // Styles are compared by reference; a placeholder Canvas or a changed style means a fresh
      // visual, otherwise the style updates the old one.
      if (nodeVisual is Canvas || v.NodeStyle != destinationStyle)
      {
        v.NodeStyle = destinationStyle;
        nodeVisual = nodeCreator.CreateVisual(context);
      }
      else
      {
        nodeVisual = nodeCreator.UpdateVisual(context, nodeVisual);
      }
      if (nodeVisual == null)
      {
        nodeVisual = new Canvas();
      }
      // Only when the creator returned a different object is the child swapped and the old one
      // passed to gxTG.JxTj.
      if (nodeVisual != canvas.pxT3[0])
      {
        var replacedNodeVisual = canvas.pxT3[0];
        canvas.pxT3[0] = nodeVisual;
        gxTG.JxTj(context, replacedNodeVisual);
      }

      var label = v.Label;
      var box = v.LabelBox;
      // The stored label was built on this box in CreateVisual, so the box is updated in place
      // rather than a new label being created.
      box.AnchorX = labelBox.AnchorX;
      box.AnchorY = labelBox.AnchorY;
      box.Width = labelBox.Width;
      box.Height = labelBox.Height;
      UpdateRenderLabel(label);
      var labelCreator = labelStyle.Renderer.GetVisualCreator(label, labelStyle);
      var labelVisual = canvas.pxT3[1];
      if (labelVisual is Canvas || v.LabelStyle != labelStyle)
      {
        v.LabelStyle = labelStyle;
        labelVisual = labelCreator.CreateVisual(context);
      }
      else
      {
        labelVisual = labelCreator.UpdateVisual(context, labelVisual);
      }
      if (labelVisual == null)
      {
        labelVisual = new Canvas();
      }
      if (labelVisual != canvas.pxT3[1])
      {
        var replacedLabelVisual = canvas.pxT3[1];
        canvas.pxT3[1] = labelVisual;
        gxTG.JxTj(context, replacedLabelVisual);
      }

      n37Q.O37C(context, canvas, layout, GetAutoFlip());
      gxTG.TxT8(context, canvas, new wxTR(canvas.hxAh));
      return canvas;
    }

    /// <summary>
    /// Overridable, like GetLabelStyleInsets, so the adapter's values can be replaced.
    /// </summary>
    protected virtual bool GetAutoFlip()
    {
      return adapter.AutoFlip;
    }

    /// <summary>
    /// Per-visual record of the node, label, box and styles used last time; the style fields decide
    /// between update and rebuild.
    /// </summary>
    private class RenderData
    {
      public S3Co Node;
      public YxkF Label;
      public m3lT LabelBox;
      public Fxkm NodeStyle;
      public WxZ6 LabelStyle;
    }
  }
}
