/*
 * Keeps string ids for graphs, nodes, edges and ports in both directions. The forward maps answer
 * "which id does this item have", and the reverse maps resolve an id back to its item. Q0iO
 * records both directions at once; registering an item or id again overwrites the earlier entry.
 * Ports are indexed per owner, so the same port id may appear under different owners.
 * CreateIdProvider wraps another id provider so that stored ids win and only unknown items fall
 * through to it.
 */
namespace zxGs
{
    using System.Collections.Generic;

    public class ReferenceIdStore : S3tx, U3Xr
    {
        readonly Dictionary<ox6I, string> graphIds = new Dictionary<ox6I, string>();
        readonly Dictionary<zaldaNia.Graph.INode, string> nodeIds = new Dictionary<zaldaNia.Graph.INode, string>();
        readonly Dictionary<txO9, string> edgeIds = new Dictionary<txO9, string>();
        readonly Dictionary<YxZ2, string> portIds = new Dictionary<YxZ2, string>();
        readonly Dictionary<string, ox6I> graphsById = new Dictionary<string, ox6I>();
        readonly Dictionary<string, zaldaNia.Graph.INode> nodesById = new Dictionary<string, zaldaNia.Graph.INode>();
        readonly Dictionary<string, txO9> edgesById = new Dictionary<string, txO9>();
        /// <summary>
        /// The reverse port map is two-level: owner first, then port id within that owner.
        /// </summary>
        readonly Dictionary<Lx9w, Dictionary<string, YxZ2>> portsByOwner = new Dictionary<Lx9w, Dictionary<string, YxZ2>>();

        [Fxfb]
        public IDictionary<ox6I, string> GraphIds
        {
            get
            {
                return graphIds;
            }
        }

        [Fxfb]
        public IDictionary<zaldaNia.Graph.INode, string> NodeIds
        {
            get
            {
                return nodeIds;
            }
        }

        [Fxfb]
        public IDictionary<txO9, string> EdgeIds
        {
            get
            {
                return edgeIds;
            }
        }

        [Fxfb]
        public IDictionary<YxZ2, string> PortIds
        {
            get
            {
                return portIds;
            }
        }

        public void Q0iO(YxaD context, ox6I graph, string id)
        {
            GraphIds[graph] = id;
            graphsById[id] = graph;
        }

        public void Q0iO(YxaD context, zaldaNia.Graph.INode node, string id) 
        { 
            NodeIds[node] = id; nodesById[id] = node; }
        public void Q0iO(YxaD context, txO9 edge, string id)
        { 
            EdgeIds[edge] = id;
            edgesById[id] = edge;
        }
        
        public void Q0iO(YxaD context, YxZ2 port, string id)
        {
            PortIds[port] = id;
            Dictionary<string, YxZ2> ownerPorts;
            // The per-owner dictionary is created lazily the first time a port of that owner is
            // registered.
            if (!portsByOwner.TryGetValue(port.Owner, out ownerPorts))
            {
                ownerPorts = new Dictionary<string, YxZ2>();
                portsByOwner[port.Owner] = ownerPorts;
            }
            ownerPorts[id] = port;
        }

        [Fxfb]
        public f3DX CreateIdProvider([Fxfb] f3DX fallback)
        {
            return new FallbackIdProvider(this, fallback);
        }
        
        public zaldaNia.Graph.INode F0NM(YxaD context, string id)
        {
            // Lookups use the indexer, so an unregistered id raises KeyNotFoundException rather
            // than returning null.
            return nodesById[id];
        }
        
        public ox6I N0NB(YxaD context, string id)
        {
            return graphsById[id];
        }
        
        public YxZ2 g0Nb(YxaD context, string ownerId, string portId)
        {
            // The owner id is first resolved as a node and then cast to Lx9w. Both the owner id
            // and the port id must be registered.
            return portsByOwner[(Lx9w)F0NM(context, ownerId)][portId];
        }
        
        public txO9 X0NR(YxaD context, string id)
        {
            return edgesById[id];
        }
        
        class FallbackIdProvider : f3DX
        { 
            readonly ReferenceIdStore store;
            readonly f3DX fallback;

            internal FallbackIdProvider(ReferenceIdStore store, f3DX fallback)
            {
                this.store = store;
                this.fallback = fallback;
            }
                
            /// <summary>
            /// Each of the four methods prefers the id stored for the item and asks the fallback
            /// provider only when none is recorded.
            /// </summary>
            public string Y0NL(exai context, ox6I graph)
            {
                string id;
                if (!store.GraphIds.TryGetValue(graph, out id))
                {
                    id = fallback.Y0NL(context, graph);
                }
                return id;
            }
                
            public string L0Ny(exai context, zaldaNia.Graph.INode node)
            {
                string id;
                if (!store.NodeIds.TryGetValue(node, out id))
                {
                    id = fallback.L0Ny(context, node);
                }
                return id;
            }
                
            public string X0NZ(exai context, txO9 edge)
            {
                string id;
                if (!store.EdgeIds.TryGetValue(edge, out id))
                {
                    id = fallback.X0NZ(context, edge);
                }
                return id;
            }
                
            public string q0Nl(exai context, YxZ2 port)
            {
                string id;
                if (!store.PortIds.TryGetValue(port, out id))
                {
                    id = fallback.q0Nl(context, port);
                }
                return id;
            }
        }
    }
}
