using System;

namespace zaldaNia.jalsaTro.UI.Model
{
	public struct FoldedNode
	{
		internal FoldedNode(INode masterNode, bool collapsed)
		{
			MasterNodeRef = masterNode;
			CollapsedFlag = collapsed;
		}

		public FoldedNode(INode masterNode) : this(masterNode, true)
		{
		}

		/// <summary>
		/// Creates a new instance.</summary>
		/// <exception cref="ArgumentException">
		/// If no peer can be found for <paramref name="localNode"/> in <paramref name="foldedGraph"/>'s master graph.</exception>
		public FoldedNode(onedlprisilf foldedGraph, INode localNode)
		{
			MasterNodeRef = foldedGraph.FindAncestor(localNode);
			CollapsedFlag = true;
		}

		internal readonly INode MasterNodeRef;
		/// <summary>
		/// Gets the master node this instance points at.</summary>
		public INode MasterNode
		{
			get
			{
				return MasterNodeRef;
			}
		}

		internal readonly bool CollapsedFlag;
		/// <summary>
		/// Gets a value indicating whether this instance refers to the collapsed state.</summary>
		internal bool Collapsed
		{
			get
			{
				return CollapsedFlag;
			}
		}
	}
}
