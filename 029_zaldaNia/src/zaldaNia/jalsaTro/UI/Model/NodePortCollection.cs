/*
 * Keeps a node's ports in a list and exposes them read-only by index and by enumeration. AddPort
 * builds a Port through CreatePort and then appends or inserts it through Add. CreatePort gets the
 * port's location from the node-scaled location model as an offset from the node, and subclasses
 * can override it to build ports differently.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Holds the ports of a node.
    /// </summary>
    public class NodePortCollection : IListEnumerable<IPort>
    {
        /// <summary>
        /// CreatePort passes this node to the location model and casts it to IPortOwner, so the
        /// node must implement IPortOwner or port creation throws InvalidCastException.
        /// </summary>
        protected readonly INode node;

        /// <summary>
        /// The caller's list is kept by reference, so changes made through it also appear here.
        /// </summary>
        private readonly IList<IPort> ports;

        /// <summary>
        /// Creates a new instance of this class with the given list instance for storage.
        /// </summary>
        /// <param name="node">The owning node.</param>
        /// <param name="ports">The list used for internal buffering.</param>
        public NodePortCollection(INode node, [NotNull]
                                IList<IPort> ports)
        {
            // Only the list is checked; the node may be null at this point.
            if (ports == null) throw new System.ArgumentNullException("ports");

            this.node = node;
            this.ports = ports;
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="node">The owning node.</param>
        public NodePortCollection(INode node)
            : this(node, new List<IPort>())
        {
        }

        public void Add(IPort port)
        {
            ports.Add(port);
        }

        /// <summary>
        /// With the default List, pos must lie between 0 and Count inclusive, otherwise Insert
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void Add(int pos, IPort port)
        {
            ports.Insert(pos, port);
        }

        public IPort AddPort(PointD relativeLocation)
        {
            IPort port = CreatePort(relativeLocation);
            Add(port);
            return port;
        }

        public IPort AddPort(int pos, PointD relativeLocation)
        {
            IPort port = CreatePort(relativeLocation);
            Add(pos, port);
            return port;
        }

        protected virtual Port CreatePort(PointD offset)
        {
            IPortLocationModelParameter locationParameter = NodeScaledPortLocationModel.Instance.CreateOffsetParameter(node, offset);
            return new Port(locationParameter, (IPortOwner) node);
        }

        public void Remove(IPort port)
        {
            // For List, this removes only the first matching entry and does nothing if the port is
            // absent.
            ports.Remove(port);
        }

        public void Remove(int index)
        {
            // Removal by index always throws, so callers must remove by port instead.
            throw new System.NotSupportedException();
        }

        public int Count
        {
            get { return ports.Count; }
        }

        public IPort this[int i]
        {
            get { return ports[i]; }
        }

        public IEnumerator<IPort> GetEnumerator()
        {
            return ports.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ports.GetEnumerator();
        }
    }
}
