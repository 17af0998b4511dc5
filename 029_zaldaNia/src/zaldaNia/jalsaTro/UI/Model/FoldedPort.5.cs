/*
 * Holds a master port and a flag saying whether the port sits at a dummy, as an immutable value.
 * The folded-graph constructor sets that flag from whether the port's owner node is expanded.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
    using zaldaNia.Graph;
    using System.Windows;

    public struct FoldedPort
    {
        internal readonly IPort master;
        internal readonly bool isDummy;

        internal FoldedPort(IPort master, bool isDummy)
        {
            this.master = master;
            this.isDummy = isDummy;
        }

        public FoldedPort(IPort masterPort) : this(masterPort, true)
        {
        }

        public FoldedPort(IFoldedGraph foldedGraph, IPort localPort)
        {
            this.master = foldedGraph.GetMaster<IPort>(localPort);
            // Owner is cast to INode, so a non-null owner that is not a node throws
            // InvalidCastException here. A collapsed owner makes IsExpanded return false, so
            // AtDummy is true.
            this.isDummy = !foldedGraph.IsExpanded((INode)localPort.Owner);
        }

        public IPort MasterPort
        {
            get
            {
                return this.master;
            }
        }

        public bool AtDummy
        {
            get
            {
                return this.isDummy;
            }
        }
    }
}
