/*
 * Keeps a geometry object for every node and edge and an array of label layouts for each, all in
 * maps created from the graph itself. Node and edge layouts, and empty label arrays, are created
 * on first read and stored, so later reads return the same object. Label layouts are indexed both
 * ways: the node or edge maps to its array, and a feature map takes each label layout back to its
 * owner. SetNodeLabelLayouts and SetEdgeLabelLayouts update both directions together.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout
{
    public class DefaultLayoutGraph : LayoutGraph
    {
        /// <summary>
        /// Node layouts, filled either by SetLayout(Node, …) or on first read by GetLayout(Node).
        /// </summary>
        INodeMap nlm;
        IEdgeMap elm;
        protected INodeMap nodeLabelMap;
        protected IEdgeMap edgeLabelMap;
        /// <summary>
        /// Maps each node label layout back to its node, the reverse of nodeLabelMap. Only
        /// SetNodeLabelLayouts writes it, and GetNodeForLabelLayout reads it.
        /// </summary>
        protected DataMap nodeLabelFeatureMap;
        protected DataMap edgeLabelFeatureMap;
        public DefaultLayoutGraph() : base()
        {
            nodeLabelFeatureMap = new HashMapping();
            edgeLabelFeatureMap = new HashMapping();
            this.nlm = CreateNodeMap();
            nodeLabelMap = CreateNodeMap();
            this.elm = CreateEdgeMap();
            edgeLabelMap = CreateEdgeMap();
        }
        /// <summary>
        /// Takes a cursor over all nodes of the source graph, so the new graph covers the whole of
        /// it.
        /// </summary>
        public DefaultLayoutGraph(LayoutGraph argGraph) : this(argGraph, argGraph.GetNodeCursor())
        {
        }
        public DefaultLayoutGraph(LayoutGraph graph, ICursor nodeSubset) : base(graph, nodeSubset)
        {
            nodeLabelFeatureMap = new HashMapping();
            edgeLabelFeatureMap = new HashMapping();
            this.nlm = CreateNodeMap();
            this.elm = CreateEdgeMap();
            nodeLabelMap = CreateNodeMap();
            edgeLabelMap = CreateEdgeMap();
        }
        protected override Algorithms.Util.DataProviderAdapters.AdapterBase CreateAdapter()
        {
            return new LayoutAdapters.GenericLayoutDataProviderAdapter();
        }
        public DefaultLayoutGraph(DefaultLayoutGraph graph, ICursor nodeSubset) : this((LayoutGraph)graph, nodeSubset)
        {
        }
        /// <summary>
        /// A missing layout is made by CreateNodeLayout and stored at once, so changes made through
        /// the returned object stay with the node.
        /// </summary>
        public override INodeLayout GetLayout(Node v)
        {
            var layout = (INodeLayout)nlm.Get(v);
            if(layout == null)
            {
                layout = CreateNodeLayout();
                nlm.Set(v, layout);
            }
            return layout;
        }
        public virtual void SetLayout(Node v, INodeLayout layout)
        {
            nlm.Set(v, layout);
        }
        public virtual void SetLayout(Edge e, IEdgeLayout layout)
        {
            elm.Set(e, layout);
        }
        public override IEdgeLayout GetLayout(Edge e)
        {
            IEdgeLayout layout = (IEdgeLayout)elm.Get(e);
            if(layout == null)
            {
                layout = CreateEdgeLayout();
                elm.Set(e, layout);
            }
            return layout;
        }
        /// <summary>
        /// The empty array is stored as well. No reverse entry is made, because it holds no labels.
        /// </summary>
        public override INodeLabelLayout[] GetNodeLabelLayouts(Node node)
        {
            INodeLabelLayout[] layout = (INodeLabelLayout[])nodeLabelMap.Get(node);
            if(layout == null)
            {
                layout = new INodeLabelLayout[0];
                nodeLabelMap.Set(node, layout);
            }
            return layout;
        }
        /// <summary>
        /// Replaces every label of the node with this one, so the reverse entries for the node's
        /// earlier labels are dropped too.
        /// </summary>
        public virtual void SetNodeLabelLayout(Node node, INodeLabelLayout layout)
        {
            var layouts = new INodeLabelLayout[1];
            layouts[0] = layout;
            SetNodeLabelLayouts(node, layouts);
        }
        /// <summary>
        /// The old array's reverse entries are removed before the new array is stored. Without that
        /// step, GetNodeForLabelLayout would still send removed labels to this node. On the first
        /// call the map holds no array, the type test fails and nothing is removed.
        /// </summary>
        public virtual void SetNodeLabelLayouts(Node node, INodeLabelLayout[] llayout)
        {
            var layouts = nodeLabelMap.Get(node);
            if(layouts is INodeLabelLayout[])
            {
                INodeLabelLayout[] lls = (INodeLabelLayout[])layouts;
                for(int cnt = 0; cnt < lls.Length; cnt++)
                {
                    var l = lls[cnt];
                    nodeLabelFeatureMap.Remove(l);
                }
            }
            nodeLabelMap.Set(node, llayout);
            for(int i = 0; i < llayout.Length; ++i)
            {
                nodeLabelFeatureMap.Put(llayout[i], node);
            }
        }
        /// <summary>
        /// The same two-step replacement as SetNodeLabelLayouts: remove the old labels' reverse
        /// entries, then store the array and register each new label under this edge.
        /// </summary>
        public virtual void SetEdgeLabelLayouts(Edge edge, IEdgeLabelLayout[] layout)
        {
            var lld = edgeLabelMap.Get(edge);
            if(lld is IEdgeLabelLayout[])
            {
                IEdgeLabelLayout[] lls = (IEdgeLabelLayout[])lld;
                for(int cnt = 0; cnt < lls.Length; cnt++)
                {
                    var l = lls[cnt];
                    edgeLabelFeatureMap.Remove(l);
                }
            }
            edgeLabelMap.Set(edge, layout);
            for(int i = 0; i < layout.Length; ++i)
            {
                edgeLabelFeatureMap.Put(layout[i], edge);
            }
        }
        public override IEdgeLabelLayout[] GetEdgeLabelLayouts(Edge edge)
        {
            IEdgeLabelLayout[] layout = (IEdgeLabelLayout[])edgeLabelMap.Get(edge);
            if(layout == null)
            {
                layout = new IEdgeLabelLayout[0];
                edgeLabelMap.Set(edge, layout);
            }
            return layout;
        }
        /// <summary>
        /// Answers only for label layouts registered through SetNodeLabelLayouts or
        /// SetNodeLabelLayout. Empty arrays created by GetNodeLabelLayouts add no entries.
        /// </summary>
        public override Node GetNodeForLabelLayout(INodeLabelLayout labelLayout)
        {
            return (Node)nodeLabelFeatureMap.Get(labelLayout);
        }
        public override Edge GetEdgeForLabelLayout(IEdgeLabelLayout labelLayout)
        {
            return (Edge)edgeLabelFeatureMap.Get(labelLayout);
        }
        /// <summary>
        /// Factory used by GetLayout(Edge). Subclasses can override it to supply another layout
        /// type.
        /// </summary>
        protected virtual IEdgeLayout CreateEdgeLayout()
        {
            return new EdgeLayoutData();
        }
        protected virtual INodeLayout CreateNodeLayout()
        {
            return new NodeLayout();
        }
    }
}
