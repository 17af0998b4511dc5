namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// A simple implementation representing a data pair that corresponds to a master node and boolean flag whether or not it is collapsed.
    /// </summary>
    public struct FoldedNodeInfo
    {
        internal readonly INode node;

        internal readonly bool isCollapsed;

        internal FoldedNodeInfo(INode masterNode, bool collapsed)
        {
            this.node = masterNode;
            this.isCollapsed = collapsed;
        }

        /// <summary>
        /// Convenient constructor.
        /// </summary>
        public FoldedNodeInfo(INode masterNode) : this(masterNode, true)
        { }

        /// <summary>
        /// Convenient constructor to create a collapsed node from a local node and a certain <see cref="FoldedGraph"/>.
        /// </summary>
        public FoldedNodeInfo(FoldedGraph foldedGraph, INode localNode)
        {
            this.node = foldedGraph.GetFoldingView<INode>(localNode);
            this.isCollapsed = true;
        }

        /// <summary>
        /// The master node in this data model. 
        /// </summary>
        public INode MasterNode
        {
            get { return node; }
        }

        /// <summary>
        /// Whether or not the master node is collapsed.
        /// </summary>
        internal bool Collapsed
        {
            get { return isCollapsed; }
        }
    }

    /// <summary>
    /// A simple implementation representing a data pair that corresponds to a master port and a boolean flag whether or not it is located at a dummy node.
    /// </summary>
    public struct FoldedPortInfo
    {
        internal readonly Port port;

        internal readonly bool isAtDummy;

        internal FoldedPortInfo(Port masterPort, bool atDummy)
        {
            this.port = masterPort;
            this.isAtDummy = atDummy;
        }

        /// <summary>
        /// Convenient constructor.
        /// </summary>
        public FoldedPortInfo(Port masterPort) : this(masterPort, true)
        { }

        /// <summary>
        /// Convenient constructor to create a dummy port from a local port and a certain <see cref="FoldedGraph"/>.
        /// </summary>
        public FoldedPortInfo(FoldedGraph foldedGraph, Port localPort)
        {
            this.port = foldedGraph.GetFoldingView<Port>(localPort);
            this.isAtDummy = !foldedGraph.IsFolderNode((INode)localPort.Owner);
        }

        /// <summary>
        /// The master port in this data model. 
        /// </summary>
        public Port MasterPort
        {
            get { return port; }
        }

        /// <summary>
        /// Whether or not the master port is located at a dummy node.
        /// </summary>
        public bool AtDummy
        {
            get { return isAtDummy; }
        }
    }
}
