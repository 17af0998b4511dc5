/*
 * Two immutable structs each pair an element of the master graph with a flag: FoldedNode stores a
 * master node and whether it is collapsed, and FoldedPort stores a master port and whether it is
 * at a dummy. Each can be built from the master element directly, with the flag set to true, or
 * from a ceroksagedtt plus a local element, whose master is obtained through mpkisnpje.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
    public struct FoldedNode
    {
        internal readonly zaldaNia.jalsaTro.Graph.INode masterNode;
        internal readonly bool isCollapsed;
        internal FoldedNode(zaldaNia.jalsaTro.Graph.INode masterNode, bool isCollapsed)
        {
            this.masterNode = masterNode;
            this.isCollapsed = isCollapsed;
            return;
        }
        /// <summary>
        /// Outside the assembly this overload yields collapsed nodes, because the constructor that
        /// takes the flag is internal.
        /// </summary>
        public FoldedNode(zaldaNia.jalsaTro.Graph.INode masterNode) : this(masterNode, true)
        {
            return;
        }
        public FoldedNode(zaldaNia.jalsaTro.UI.Model.ceroksagedtt foldedGraph, zaldaNia.jalsaTro.Graph.INode localNode)
        {
            this.masterNode = foldedGraph.mpkisnpje<zaldaNia.jalsaTro.Graph.INode>(localNode);
            this.isCollapsed = true;
            return;
        }

        public zaldaNia.jalsaTro.Graph.INode MasterNode { get { return this.masterNode; } }
        internal bool Collapsed { get { return this.isCollapsed; } }
    }

    public struct FoldedPort
    {
        internal readonly Port masterPort;
        internal readonly bool isAtDummy;
        internal FoldedPort(Port masterPort, bool isAtDummy)
        {
            this.masterPort = masterPort;
            this.isAtDummy = isAtDummy;
            return;
        }
        public FoldedPort(Port masterPort) : this(masterPort, true)
        {
            return;
        }
        public FoldedPort(zaldaNia.jalsaTro.UI.Model.ceroksagedtt foldedGraph, Port localPort)
        {
            this.masterPort = foldedGraph.mpkisnpje<Port>(localPort);
            // The flag is the negation of ohagbbldkr on the local port's owner, so a false result
            // there marks the port as at a dummy.
            this.isAtDummy = !foldedGraph.ohagbbldkr((zaldaNia.jalsaTro.Graph.INode)localPort.Owner);
            return;
        }

        public Port MasterPort { get { return this.masterPort; } }
        public bool AtDummy { get { return this.isAtDummy; } }
    }
}
