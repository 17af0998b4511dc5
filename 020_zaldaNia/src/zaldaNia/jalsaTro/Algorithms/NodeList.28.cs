using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
    /// <summary>
    /// A list containing <see cref="T:zaldaNia.jalsaTro.Algorithms.Node"/>s.
    /// <seealso cref="T:zaldaNia.jalsaTro.Algorithms.INodeCursor"/>
    /// </summary>	
    public class NodeList : ListBase, IEnumerable<Node>
    {
        /// <summary>
        /// Creates an empty list of Node objects.
        /// </summary>	
        public NodeList()			 
        { }

        /// <summary>
        /// Creates a list of Node objects initialized with the contents
        /// of the given array.
        /// </summary>	
        public NodeList( zaldaNia.jalsaTro.Algorithms.Node[] nc )			 
        {
            for (int i = 0; i < nc.Length; i++)
            {
                AddLast(nc[i]);
            }
        }

        /// <summary>
        /// Creates a list of Node objects initialized with the contents
        /// of the given cursor.
        /// </summary>	
        public NodeList( INodeCursor c ) : base( c )			 
        { }

        public NodeList( INodeCursor nc, DataAccessorBase predicate ) : base( nc, predicate )			 
        { }

        public NodeList( ItemSource it ) : base( it ) 		 
        { }

        /// <summary>
        /// Creates a One-element list containing the given node.
        /// </summary>
        public NodeList( Node v ) : this()
        {
            AddLast(v);
        }

        /// <summary>
        /// Creates a copy of the given list.
        /// </summary>
        public NodeList( NodeList list ) : this( list.Nodes() )
        { }

        /// <summary>
        /// Returns a node cursor to iterate over all elements
        /// of this list.
        /// </summary>
        /// <seealso cref="T:zaldaNia.jalsaTro.Algorithms.Node"/>
        public virtual INodeCursor Nodes()			 
        {
            return new NodeCursor(this);
        }

        /// <summary>
        /// Returns the first node object in this list assuming there is such a
        /// node object, that is, this list is non-empty.
        /// </summary>
        public virtual Node FirstNode()
        {
            return (Node) First;
        }

        /// <summary>
        /// Returns the last node object in this list assuming there is such a
        /// node object, that is, this list is non-empty.
        /// </summary>
        public virtual Node LastNode()
        {
            return (Node) Last;
        }

        /// <summary>
        /// Returns the first node object of this
        /// list and removes that object from the list --
        /// assuming there is such an object, i.e. this list is non-empty.
        /// </summary>
        public virtual Node PopNode()
        {
            return (Node) base.Pop();
        }

        /// <summary>
        /// Converts this list to an array and returns that array.
        /// </summary>
        public virtual Node[] ToNodeArray()
        {
            return (Node[]) base.ToArray(new Node[Count]);
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return new Enumeration.EnumeratorWrapper<Node>(GetTrueEnumerator());
        }

        /// <summary>
        /// Implementation of INodeCursor interface to iterate over the
        /// nodes of this list.
        /// </summary>
        internal class NodeCursor : ListBase.ListCursorBase, INodeCursor
        {
            /// <summary>
            /// Returns the current node in this cursor.
            /// </summary>
            public virtual Node Node
            {
                get
                {
                    return (Node) Current;
                }
				 
            }

            /// <summary>
            /// Advances the cursor to the next node object in this cursor,
            /// wrapping around to the first one at the end.
            /// </summary>			 
            public virtual void MoveNextNode()
            {
                Next();
                if( !Ok )
                    toBegin();
            }
			 

            /// <summary>
            /// Moves the cursor to the previous node object in this cursor,
            /// wrapping around to the last one at the beginning.
            /// </summary>			 
            public virtual void MovePreviousNode()
            {
                Prev();
                if( !Ok )
                    toEnd();
            }
			 

            internal NodeCursor(NodeList enclosingInstance) : base(enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            private readonly NodeList enclosingInstance;
        }
    }
}
