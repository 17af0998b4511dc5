/*
 * Immutable value naming a port by its FoldedGraph master port and whether that port sits on a
 * non-original node.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
	public struct FoldedPortRef
	{
		internal readonly GraphPort masterPort;

		internal readonly bool atDummy;

		internal FoldedPortRef(GraphPort masterPort, bool atDummy)
		{
			this.masterPort = masterPort;
			this.atDummy = atDummy;
		}

		public FoldedPortRef(GraphPort masterPort)
			: this(masterPort, atDummy: true)
		{
		}

		public FoldedPortRef(FoldedGraph foldedGraph, GraphPort localPort)
		{
			masterPort = foldedGraph.GetMaster(localPort);
			// The explicit INode cast throws if the port's owner is not a node; ports on original
			// nodes get false.
			atDummy = !foldedGraph.IsOriginalNode((INode)localPort.Owner);
		}

		public GraphPort MasterPort
		{
			get
			{
				return masterPort;
			}
		}

		public bool AtDummy
		{
			get
			{
				return atDummy;
			}
		}
	}
}
