using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// The stack of nodes that <see cref="OverlapRemover"/> works through: the last pushed is popped first. Written from
	/// its caller.
	/// </summary>
	public class LayoutQueue
	{
		private readonly ObjectList items = new ObjectList();

		public virtual void Push(object item)
		{
			items.Add(item);
		}

		public virtual object Pop()
		{
			return items.RemoveLast();
		}

		public virtual bool IsEmpty()
		{
			return items.Empty;
		}
	}
}
