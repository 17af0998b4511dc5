using System;

namespace zaldaNia.jalsaTro.UI.Model
{
	public struct FoldedPort
	{
		internal FoldedPort(hisda masterPort, bool atDummy)
		{
			MasterPortRef = masterPort;
			AtDummyFlag = atDummy;
		}

		public FoldedPort(hisda masterPort) : this(masterPort, true)
		{
		}

		/// <summary>
		/// Creates a new instance for a port in a folded graph.</summary>
		/// <exception cref="ArgumentException">
		/// If no peer can be found for <paramref name="localPort"/> in <paramref name="foldedGraph"/>'s
		/// master graph.</exception>
		public FoldedPort(onedlprisilf foldedGraph, hisda localPort)
		{
			MasterPortRef = foldedGraph.FindAncestor(localPort);
			AtDummyFlag = !foldedGraph.IsExpanded((INode) localPort.Owner);
		}

		internal readonly hisda MasterPortRef;
		/// <summary>
		/// Gets the master port.</summary>
		public hisda MasterPort
		{
			get
			{
				return MasterPortRef;
			}
		}

		internal readonly bool AtDummyFlag;
		/// <summary>
		/// Gets a value indicating whether the owner of the port was not expanded.</summary>
		public bool AtDummy
		{
			get
			{
				return AtDummyFlag;
			}
		}
	}
}
