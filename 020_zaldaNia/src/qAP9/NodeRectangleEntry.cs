namespace qAP9
{
	/// <summary>
	/// Associates a node with a rectangle and an optional user object. </summary>
	internal class NodeRectangleEntry : pAuO
	{
		private rAp6 node;
		private vAxE rectangle;
		private object userObject;

		internal NodeRectangleEntry(rAp6 node, vAxE rectangle)
		{
			this.node = node;
			this.rectangle = rectangle;
		}

		public virtual rAp6 a()
		{
			return node;
		}

		public virtual vAxE sjev()
		{
			return rectangle;
		}

		public virtual object b()
		{
			return userObject;
		}

		public virtual void a(object value)
		{
			userObject = value;
		}
	}
}
