/*
 * Pairs a master-graph port with a flag saying whether it sits on a dummy, so a port can be
 * referred to apart from a folded view; the view-based constructor derives both values from a
 * local port.
 */
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
    public struct FoldedPortReference
    {
        internal readonly Port Port;

        internal readonly bool Dummy;

        internal FoldedPortReference(Port port, bool dummy)
        {
            this.Port = port;
            this.Dummy = dummy;
        }

        public FoldedPortReference(Port masterPort) : this(masterPort, true)
        {
        }

        public FoldedPortReference(FoldedGraph foldedGraph, Port localPort)
        {
            this.Port = foldedGraph.GetMasterItem<Port>(localPort);
            // The owner must be an INode or this cast throws; an owner that is not expanded in the
            // view makes Dummy true.
            this.Dummy = !foldedGraph.IsExpanded((INode)localPort.Owner);
        }

        public Port MasterPort
        {
            get
            {
                return this.Port;
            }
        }

        public bool AtDummy
        {
            get
            {
                return this.Dummy;
            }
        }
    }
}
