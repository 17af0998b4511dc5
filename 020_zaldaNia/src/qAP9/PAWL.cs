namespace qAP9
{
	using zaldaNia.Algorithms;

    /// <summary>Node Container class for storing parent edge
    /// </summary>
    internal class PAWL
	{
		/// <summary>the edge that was used to discover the node</summary>
		private Edge edge;
		
		/// <summary>the direction of the edge towards/backwards of the node</summary>
		private AA4F direction;
		
		/// <summary>the source node for the edge</summary>
		private rAp6 source;
		
		/// <summary>a custom User-object.</summary>
		private readonly System.Object userObject;
		
		/// <summary>True as long as this wrapper is still
		/// exploring descending edges.
		/// </summary>
		private bool unprocessed;
		
		/// <summary>Creates a parent wrapper object containing the specified Edge and
		/// Directions and a custom user-object.
		/// </summary>
		internal PAWL(Edge g, AA4F h, rAp6 i, System.Object j)
		{
			this.edge = g;
			this.direction = h;
			this.source = i;
			this.userObject = j;
			unprocessed = true;
		}
		
		/// <returns>the state of the 'unprocessed' flag
		/// </returns>
		internal virtual bool a()
		{
			return unprocessed;
		}

        /// <param name="A_0">the new state of the 'unprocessed' flag
        /// </param>
        internal virtual void a(bool A_0)
        {
            unprocessed = A_0;
        }
        ///<returns>the userdata </returns>
        internal virtual System.Object b()
		{
			return userObject;
		}
	
		/// <summary>Returns the Edge
		/// </summary>
		internal virtual Edge c()
		{
			return edge;
		}
		
		/// <summary>Returns the Direction
		/// </summary>
		internal virtual AA4F d()
		{
			return direction;
		}
		
		/// <summary> returns the source node for the an edge</summary>
		internal virtual rAp6 e()
		{
			return source;
		}
		
		/// <summary>returns whether edge leads backwards or towards the node</summary>
		internal virtual bool f()
		{
			return direction.KjxF();
		}
	}
}
