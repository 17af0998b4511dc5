/*
 * Declares the pluggable parts of multipage layout. A factory builds representative, proxy,
 * proxy-reference, connector and replacement nodes and edges within a MultipageContext. An info
 * provider maps nodes and edges to their info and maps keys to node and edge identities. A handler
 * receives the MultipageResult. The enums select edge distinction, proxy node scope and element
 * kind.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage {
		public interface IMultipageFactory {
				
				Node CreateRepresentativeNode(MultipageContext context, ItemList edgesIds, object representedNodeId);
				
				Node CreateProxyReferenceNode(MultipageContext context, object referringProxyId);
				
				Node CreateProxyNode(MultipageContext context, object origNodeId);
				
				Edge CreateConnectorEdge(MultipageContext context, Node connector, Node opposite, object origEdgeId, bool atTarget);
				
				Edge CreateProxyReferenceEdge(MultipageContext context, Node proxyReference, Node opposite, object referencingCopyId);
				
				Edge CreateReplacementEdge(MultipageContext context, Node proxyNode, Node opposite, object replacingEdgeId, object origNodeId);
		}
		
		/// <summary>
		/// The flags 1, 2 and 4 combine by bitwise OR, for example 3 for multi-edges plus
		/// directions, or 7 for all three; no member has the value 0.
		/// </summary>
		[System.Flags]
		public enum EdgeDistinction : sbyte {
				DistinguishMultiEdges = 1,
				DistinguishDirections = 2,
				DistinguishTypes = 4,
		}
		
		public enum ProxyNodeScope : sbyte {
				Ignore = 0,
				OriginalNodesOnly = 1,
				AllNodes = 2,
		}
		
		public interface IMultipageEdgeInfo {
				
				object Id { get; }
				
				MultipageElementKind Type { get; }
				
				Edge RepresentedEdge { get; }
		}
		
		public interface IMultipageInfoProvider {
				
				IProxyNodeInfo GetNodeInfo(Node n);
				
				IMultipageEdgeInfo GetEdgeInfo(Edge e);
				
				INodeIdentity GetNodeReference(MultipageNodeKey nll);
				
				IEdgeIdentity GetEdgeReference(MultipageEdgeKey ell);
		}
		
		public interface INodeIdentity {
				
				object Id { get; }
		}
		
		public interface IResultHandler {
				
				void Handle(MultipageResult result);
		}
		
		public interface IProxyNodeInfo {
				
				Node RepresentedNode { get; }
				
				int PageNo { get; }
				
				/// <summary>
				/// Node info types this as NodeType, while IMultipageEdgeInfo.Type is a
				/// MultipageElementKind, so the two are not interchangeable.
				/// </summary>
				NodeType Type { get; }
				
				object Id { get; }
				
				Node ReferencingNode { get; }
		}
		
		public enum MultipageElementKind : sbyte {
				Normal = 0,
				Connector = 1,
				ProxyReference = 2,
				Proxy = 3,
		}
		
		public interface IEdgeIdentity {
				
				object Id { get; }
		}
}
