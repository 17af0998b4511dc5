/*
 * Holds a key with the list of nodes collected under it, in insertion order; jVtC reads the list
 * through b and ranks groups by the count from c.
 */
namespace qAP9
{
    internal class aVtX
	{
		private readonly object key;
		private readonly Cqsf nodes;

		internal aVtX(object key)
		{
			this.key = key;
			nodes = new Cqsf();
		}

		internal aVtX(object key, rAp6 node) : this(key)
		{
			a(node);
		}

		internal virtual object a()
		{
			return key;
		}

		internal virtual void a(rAp6 node)
		{
			nodes.Add(node);
		}

		internal virtual gqJh b()
		{
			return nodes.iqsw();
		}

		internal virtual int c()
		{
			return nodes.Count;
		}
	}
}
