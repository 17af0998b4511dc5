/*
 * Lets layout algorithms place an edge or port label by building a throwaway copy of the label's
 * owner: two NodeBuilder nodes with one PortLocator each, an EdgeRealizer between them, and a
 * LabelItem that carries the original label's style and tag. BuildLabelItem picks the port or edge
 * variant from the label's owner. It then copies the layout's node boxes, end points and bends
 * onto that copy. CreateLabelBounds, CollectLabelPlacements and RenderLabel each build a fresh
 * copy this way. They then hand it to the label model, or to an ILabelModelProvider or
 * ILabelPlacer looked up on the label.
 */
using AlgorithmCore;
using GraphCore;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph.LabelModels;

namespace GraphLayout
{
/// <summary> Places the label of an edge or a port for the layout algorithms by building temporary graph items that mirror the label's owner. </summary>
class EdgeLabelBuilder : ILabelModelInstance
{
    /// <summary>
    /// originalEdge, portStyle and isSourcePort are set only by the port-label constructor, and
    /// stay null and false otherwise. CreatePortLabelItem reads originalEdge's tag, so port labels
    /// need that constructor.
    /// </summary>
    private readonly IEdge originalEdge;
    private readonly IPortStyle portStyle;
    /// <summary>
    /// True puts the port label, portStyle and the owner node's tag on the source end of the
    /// temporary edge; false puts them on the target end.
    /// </summary>
    private readonly bool isSourcePort;
    private readonly ILabel label;
    /// <summary>
    /// Receives the label, its temporary item and each candidate parameter in
    /// CollectLabelPlacements, and returns the candidate objects, or null for ones to skip.
    /// </summary>
    private readonly LayoutGraphAdapter adapter;
    /// <summary>
    /// Applied to the temporary edge and both temporary nodes by both builder methods.
    /// </summary>
    private readonly IEdgeStyle edgeStyle;
    private readonly INodeStyle sourceNodeStyle;
    private readonly INodeStyle targetNodeStyle;
    
    /// <summary> Creates an instance for a label that belongs to an edge.
    /// </summary>
    public EdgeLabelBuilder(ILabel label, LayoutGraphAdapter adapter, [NotNull] IEdgeStyle edgeStyle, [NotNull] INodeStyle sourceNodeStyle, [NotNull] INodeStyle targetNodeStyle)
    {
        this.label = label;
        this.adapter = adapter;
        this.edgeStyle = edgeStyle;
        this.sourceNodeStyle = sourceNodeStyle;
        this.targetNodeStyle = targetNodeStyle;
    }

    /// <summary> Creates an instance for a label that belongs to a port at one end of the given edge.
    /// </summary>
    public EdgeLabelBuilder(ILabel label, LayoutGraphAdapter adapter, IEdgeStyle edgeStyle, INodeStyle sourceNodeStyle, INodeStyle targetNodeStyle, IEdge edge, IPortStyle portStyle, bool isSourcePort) : this(label, adapter, edgeStyle, sourceNodeStyle, targetNodeStyle)
    {
        originalEdge = edge;
        this.portStyle = portStyle;
        this.isSourcePort = isSourcePort;
    }

    /// <summary>
    /// Builds the copy for a label whose owner is an edge. The label item sits on the temporary
    /// edge with InteriorLabelModel.Center. The ports, nodes and edge receive the tags of the
    /// original edge's ports, their owner nodes and the edge itself. Casting label.Owner to IEdge
    /// throws InvalidCastException for any other owner type.
    /// </summary>
    private LabelItem CreateEdgeLabelItem(ILabel sourceLabel)
    {
        NodeBuilder sourceBuilder = new NodeBuilder();
        sourceBuilder.G3C5(new MutableRectangle());
        sourceBuilder.A3C9(new BendList<IPort>());
        NodeBuilder sourceNode = sourceBuilder;
        NodeBuilder targetBuilder = new NodeBuilder();
        targetBuilder.G3C5(new MutableRectangle());
        targetBuilder.A3C9(new BendList<IPort>());
        NodeBuilder targetNode = targetBuilder;
        // Both ports start at the node-center anchor; BuildLabelItem moves them later. Each node
        // gets exactly one port here, because BuildLabelItem reads the port at index 0 of H0yA.
        PortLocator sourcePort = new PortLocator(sourceNode, FreeNodePortLocationModel.NodeCenterAnchored);
        PortLocator targetPort = new PortLocator(targetNode, FreeNodePortLocationModel.NodeCenterAnchored);
        ((System.Collections.Generic.List<IPort>) ((BendList<IPort>) sourceNode.H0yA()).ExAX()).Add(sourcePort);
        ((System.Collections.Generic.List<IPort>) ((BendList<IPort>) targetNode.H0yA()).ExAX()).Add(targetPort);
        sourcePort.Tag = ((ITaggable) ((IEdge) label.Owner).SourcePort).Tag;
        targetPort.Tag = ((ITaggable) ((IEdge) label.Owner).TargetPort).Tag;
        EdgeRealizer edge = new EdgeRealizer(sourcePort, targetPort);
        edge.u3C3(new BendList<IBend>());
        edge.Tag = ((ITaggable) label.Owner).Tag;
        LabelItem labelItem = new LabelItem(edge, string.Empty, InteriorLabelModel.Center);
        labelItem.cxkt(sourceLabel.Style);
        labelItem.Tag = ((ITaggable) sourceLabel).Tag;
        // This is the same edge as label.Owner, because BuildLabelItem passes this.label. Its port
        // styles are copied onto the temporary ports below.
        IEdge owner = (IEdge) sourceLabel.Owner;
        edge.J3Cx(edgeStyle);
        sourceNode.D3C4(sourceNodeStyle);
        sourceNode.Tag = ((ITaggable) ((IEdge) label.Owner).SourcePort.Owner).Tag;
        targetNode.D3C4(targetNodeStyle);
        targetNode.Tag = ((ITaggable) ((IEdge) label.Owner).TargetPort.Owner).Tag;
        ((PortLocator) edge.SourcePort).A3BZ(owner.SourcePort.Style);
        ((PortLocator) edge.TargetPort).A3BZ(owner.TargetPort.Style);
        return labelItem;
    }

    /// <summary>
    /// Builds the copy for a label whose owner is a port. Both temporary ports use the original
    /// port's h0yy value. Only the end chosen by isSourcePort gets portStyle, the port's tag and
    /// its owner node's tag; the other end gets VoidPortStyle and null tags. The label item hangs
    /// on the chosen port, with the V0LJ result of FreePortLabelModel.Instance as its parameter.
    /// </summary>
    private void CreatePortLabelItem(IPort port, ILabel sourceLabel, out LabelItem labelItem, out EdgeRealizer edge)
    {
        System.Collections.Generic.List<IPort> sourcePorts = new System.Collections.Generic.List<IPort>();
        NodeBuilder sourceBuilder = new NodeBuilder();
        sourceBuilder.G3C5(new MutableRectangle());
        sourceBuilder.D3C4(sourceNodeStyle);
        sourceBuilder.Tag = isSourcePort ? ((ITaggable) port.Owner).Tag : null;
        // The port lists are handed to BendList while still empty; the ports are added to them
        // further down, once the locators exist.
        sourceBuilder.A3C9(new BendList<IPort>(sourcePorts));
        NodeBuilder sourceNode = sourceBuilder;
        System.Collections.Generic.List<IPort> targetPorts = new System.Collections.Generic.List<IPort>();
        NodeBuilder targetNode = new NodeBuilder();
        targetNode.G3C5(new MutableRectangle());
        targetNode.D3C4(targetNodeStyle);
        targetNode.Tag = !isSourcePort ? ((ITaggable) port.Owner).Tag : null;
        targetNode.A3C9(new BendList<IPort>(targetPorts));
        PortLocator sourceLocator = new PortLocator(sourceNode, port.h0yy());
        if (isSourcePort)
        {
            sourceLocator.A3BZ(portStyle);
        }
        else
        {
            sourceLocator.A3BZ(zaldaNia.Graph.Styles.VoidPortStyle.Instance);
        }

        sourceLocator.Tag = isSourcePort ? ((ITaggable) port).Tag : null;
        IPort sourcePort = sourceLocator;
        PortLocator targetLocator = new PortLocator(targetNode, port.h0yy());
        if (isSourcePort)
        {
            targetLocator.A3BZ(zaldaNia.Graph.Styles.VoidPortStyle.Instance);
        }
        else
        {
            targetLocator.A3BZ(portStyle);
        }

        targetLocator.Tag = !isSourcePort ? ((ITaggable) port).Tag : null;
        IPort targetPort = targetLocator;
        sourcePorts.Add(sourcePort);
        targetPorts.Add(targetPort);
        // The label follows the original port's side, so a target-side port label is attached to
        // targetPort.
        LabelItem item = new LabelItem(isSourcePort ? sourcePort : targetPort, string.Empty, FreePortLabelModel.Instance.V0LJ());
        item.cxkt(sourceLabel.Style);
        item.Tag = ((ITaggable) sourceLabel).Tag;
        labelItem = item;
        EdgeRealizer realizer = new EdgeRealizer(sourcePort, targetPort);
        realizer.u3C3(new BendList<IBend>());
        realizer.Tag = ((ITaggable) originalEdge).Tag;
        realizer.J3Cx(edgeStyle);
        edge = realizer;
    }

    /// <summary>
    /// Derives the parameter from the original label's LayoutParameter through G0Lv and V0LJ.
    /// RenderLabel also returns this when the label has no ILabelPlacer.
    /// </summary>
    public object CreateLayoutParameter()
    {
        return label.LayoutParameter.G0Lv().V0LJ();
    }

    /// <summary>
    /// Accepts only an ILabelLayout parameter; anything else, including null, throws
    /// ArgumentException. It builds a copy sized by labelSize's RxR6 and YxRv values. It then lets
    /// the parameter's G0Lv model compute the geometry with R0LH, and ToLabelBox converts that
    /// result back.
    /// </summary>
    public ILabelBounds CreateLabelBounds(LayoutSize labelSize, IEdgeLayout edgeLayout, IBox sourceBox, IBox targetBox, object parameter)
    {
        if (parameter is ILabelLayout labelLayout)
        {
            ILabel labelItem = BuildLabelItem(edgeLayout, sourceBox, targetBox, labelSize.RxR6(), labelSize.YxRv());
            return GeometryExtensions.ToLabelBox(labelLayout.G0Lv().R0LH(labelItem, labelLayout));
        }
        else
        {
            throw new System.ArgumentException("Wrong parameter type");
        }
    }

    /// <summary>
    /// Shared by the three public placement methods. After choosing the port or edge copy, it
    /// passes each box's X, Y, qSlj and zSl8 values to GeometryHelper.Vxo5 for the temporary node's
    /// layout. It then sets the label size, places each port relative to its box, and replaces the
    /// bends with the layout's bend points.
    /// </summary>
    private LabelItem BuildLabelItem(IEdgeLayout edgeLayout, IBox sourceBox, IBox targetBox, double width, double height)
    {
        LabelItem labelItem = null;
        EdgeRealizer edge = null;
        if (label.Owner is IPort port)
        {
            CreatePortLabelItem(port, label, out labelItem, out edge);
        }
        else
        {
            labelItem = CreateEdgeLabelItem(label);
            edge = (EdgeRealizer) labelItem.Owner;
        }

        // Reads the nodes back from the edge. This works for both variants, because each builder
        // connected the edge to its two NodeBuilder nodes.
        NodeBuilder sourceNode = (NodeBuilder) EdgeEndpoints.GetSourceIndex(edge);
        NodeBuilder targetNode = (NodeBuilder) EdgeEndpoints.GetTargetIndex(edge);
        double sourceX = sourceBox.X;
        double sourceY = sourceBox.Y;
        double sourceWidth = sourceBox.qSlj();
        double sourceHeight = sourceBox.zSl8();
        GeometryHelper.Vxo5((ILayout) sourceNode.Layout, sourceX, sourceY, sourceWidth, sourceHeight);
        double targetX = targetBox.X;
        double targetY = targetBox.Y;
        double targetWidth = targetBox.qSlj();
        double targetHeight = targetBox.zSl8();
        GeometryHelper.Vxo5((ILayout) targetNode.Layout, targetX, targetY, targetWidth, targetHeight);
        labelItem.Lxkz(new zaldaNia.Geometry.SizeD(width, height));
        // The end point is an offset from the box's midpoint. With box X 100, qSlj 40 and a TxGM
        // of 5, the port's x is 5 + 100 + 40 * 0.5 = 125; y is worked out the same way from Y,
        // zSl8 and sxGB.
        LayoutPoint sourcePoint = edgeLayout.SourcePoint;
        ((PortLocator) sourceNode.H0yA()[0]).W3By(new zaldaNia.Geometry.PointD(sourcePoint.TxGM() + sourceX + sourceWidth * 0.5, sourcePoint.sxGB() + sourceY + sourceHeight * 0.5));
        LayoutPoint targetPoint = edgeLayout.TargetPoint;
        ((PortLocator) targetNode.H0yA()[0]).W3By(new zaldaNia.Geometry.PointD(targetPoint.TxGM() + targetX + targetWidth * 0.5, targetPoint.sxGB() + targetY + targetHeight * 0.5));
        // Inserting at index i into a list that already holds i bends appends, so the bends keep
        // the mSlL order. A count of zero leaves the edge with an empty bend list.
        int bendCount = edgeLayout.eSld();
        System.Collections.Generic.List<IBend> bends = new System.Collections.Generic.List<IBend>(bendCount);
        edge.u3C3(new BendList<IBend>(bends));
        for (int index = 0; index < bendCount; index++)
        {
            LayoutPoint bendPoint = edgeLayout.mSlL(index);
            bends.Insert(index, new Bend(edge, new zaldaNia.Geometry.PointD(bendPoint.TxGM(), bendPoint.sxGB())));
        }

        return labelItem;
    }

    /// <summary>
    /// Returns an empty list when the label has no ILabelModelProvider. Otherwise one copy is built
    /// at the size of the labelLayout's kSlr box. Each candidate from x0LA is set on that same item
    /// with gxkh before the adapter is called. Null results are dropped, so the list can hold fewer
    /// entries than there were candidates.
    /// </summary>
    public ResultList CollectLabelPlacements(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, IBox sourceBox, IBox targetBox)
    {
        ResultList placements = new ResultList();
        ILabelModelProvider provider = ((ILookup) label).Lookup(typeof(ILabelModelProvider)) as ILabelModelProvider;
        if (provider != null)
        {
            LabelItem labelItem = BuildLabelItem(edgeLayout, sourceBox, targetBox, ((ILayoutBox) labelLayout).kSlr().qSlj(), ((ILayoutBox) labelLayout).kSlr().zSl8());
            foreach (ILabelLayout parameter in provider.x0LA(labelItem, label.LayoutParameter.G0Lv()))
            {
                labelItem.gxkh(parameter);
                EdgeLabelLayoutBase candidate = adapter.CreateEdgeLabelLayout(label, labelItem, parameter, labelLayout);
                if (candidate != null)
                {
                    placements.Add(candidate);
                }
            }
        }

        return placements;
    }

    /// <summary>
    /// With an ILabelPlacer, a copy sized to the bounds goes to p04q together with the bounds
    /// converted by ToQxot. Without one, the label's derived parameter is returned and the bounds
    /// are ignored.
    /// </summary>
    public object RenderLabel(ILabelBounds bounds, IEdgeLayout edgeLayout, IBox sourceBox, IBox targetBox)
    {
        ILabelPlacer placer = ((ILookup) label).Lookup(typeof(ILabelPlacer)) as ILabelPlacer;
        if (placer != null)
        {
            ILabel labelItem = BuildLabelItem(edgeLayout, sourceBox, targetBox, bounds.qSlj(), bounds.zSl8());
            return placer.p04q(labelItem, label.LayoutParameter.G0Lv(), GeometryExtensions.ToQxot(bounds));
        }

        return CreateLayoutParameter();
    }

    /// <summary>
    /// Returns the original label, not a temporary copy.
    /// </summary>
    internal ILabel GetLabelItem()
    {
        return label;
    }
}
}
