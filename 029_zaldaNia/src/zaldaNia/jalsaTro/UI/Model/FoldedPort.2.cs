using System.Windows;
using System.Windows.Controls;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Provides access to a port in a master graph. The corresponding port is not necessarily part of a local graph.
    /// </summary>
    public struct FoldedPort
    {
        internal readonly IPort Port;
        internal readonly bool IsDummy;

        internal FoldedPort(IPort A_0, bool A_1)
        {
            this.Port = A_0;
            this.IsDummy = A_1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.Model.FoldedPort" />
        /// </summary>
        /// <param name="masterPort">The master port for which the instance is created.</param>
        public FoldedPort(IPort masterPort)
            : this(masterPort, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:zaldaNia.jalsaTro.UI.Model.FoldedPort" />.
        /// </summary>
        /// <param name="foldedGraph">The folded graph the port belongs to.</param>
        /// <param name="localPort">The local port for which the instance is created.
        /// The corresponding port in the master graph can be retrieved from this port.</param>
        public FoldedPort(IFoldingView foldedGraph, IPort localPort)
        {
            this.Port = foldedGraph.FindOwnedItem(localPort);
            this.IsDummy = !foldedGraph.IsExpandable((INode)localPort.Owner);
        }

        /// <summary>
        /// Gets the corresponding port in the master graph.
        /// </summary>
        /// <value>
        /// The corresponding port.
        /// </value>
        public IPort MasterPort
        {
            get
            {
                return this.Port;
            }
        }

        /// <summary>
        /// Indicates whether this instance just represents a dummy.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is a dummy; otherwise, <c>false</c>.
        /// </value>
        public bool AtDummy
        {
            get
            {
                return this.IsDummy;
            }
        }
    }
}
