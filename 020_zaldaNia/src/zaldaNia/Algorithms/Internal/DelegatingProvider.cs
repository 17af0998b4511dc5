/*
 * Forwards each member it implements, unchanged, to a wrapped provider, so a subclass overrides
 * only the virtual members it needs to alter and inherits pass-through behaviour for the rest.
 */
namespace zaldaNia.Algorithms.Internal
{
	using zaldaNia.Algorithms;

	internal class DelegatingProvider : IProvider
	{
		private IProvider inner;

		internal DelegatingProvider(IProvider provider)
		{
			// Stored without a null check, so a null provider surfaces only as a
			// NullReferenceException on the first forwarded call.
			this.inner = provider;
		}

		public virtual void HandleEdge(Edge edge)
		{
			this.inner.HandleEdge(edge);
		}

		public virtual ResultData GetResult()
		{
			return this.inner.GetResult();
		}

		public virtual ItemInfo GetItemAt(int index)
		{
			return this.inner.GetItemAt(index);
		}

		public virtual ContextData GetContext()
		{
			return this.inner.GetContext();
		}

		public virtual ItemInfo GetFirstItem(int index)
		{
			return this.inner.GetFirstItem(index);
		}

		public virtual double GetValue(int index)
		{
			return this.inner.GetValue(index);
		}

		public virtual ItemInfo GetLastItem(int index)
		{
			return this.inner.GetLastItem(index);
		}

		public virtual int GetIndex(int index)
		{
			return this.inner.GetIndex(index);
		}
	}
}
