/*
 * Two value types each pair a master graph element with a flag. FoldedNode holds a master node and
 * a collapsed flag, and FoldedPort holds a master port and an at-dummy flag. Either can be built
 * from the master directly, with the flag set to true, or from a local element that a FoldedGraph
 * maps to its master.
 */
using System.Windows;

namespace zaldaNia.jalsaTro.UI.Model
{
	public struct FoldedNode
	{
		internal readonly INode Master;
		internal readonly bool IsCollapsed;

		internal FoldedNode(INode master, bool isCollapsed)
		{
			Master = master;
			IsCollapsed = isCollapsed;
		}

		public FoldedNode(INode masterNode) : 
			this(masterNode, true)
		{
		}

		/// <summary>
		/// Sets the collapsed flag to true without asking the graph whether the node is expanded.
		/// </summary>
		public FoldedNode(FoldedGraph foldedGraph, INode localNode) 
		{
			Master = foldedGraph.GetMaster<INode>(localNode);
			IsCollapsed = true;
		}

		public INode MasterNode
		{
			get
			{
				return Master;
			}
		}

		internal bool Collapsed
		{
			get
			{
				return IsCollapsed;
			}
		}
	}

	public struct FoldedPort
	{
		internal readonly Port Port;
		internal readonly bool IsAtDummy;

		internal FoldedPort(Port port, bool isAtDummy)
		{
			Port = port;
			IsAtDummy = isAtDummy;
		}

		public FoldedPort(Port masterPort) : this(masterPort, true)
		{
		}

		public FoldedPort(FoldedGraph foldedGraph, Port localPort)
		{
			Port = foldedGraph.GetMaster<Port>(localPort);
			// The flag is true when the port's owner is not expanded in the folded graph; an owner
			// that is not an INode makes the cast throw.
			IsAtDummy = !foldedGraph.IsExpanded((INode)localPort.Owner);
		}

		public Port MasterPort
		{
			get
			{
				return Port;
			}
		}

		public bool AtDummy
		{
			get
			{
				return IsAtDummy;
			}
		}
	}
}
