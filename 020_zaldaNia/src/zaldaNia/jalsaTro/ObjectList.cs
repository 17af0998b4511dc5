using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro
{
	/// <summary>
	/// The general list of objects that the library's algorithms fill and read by index; it is kept as a
	/// <see cref="DoublyLinkedList"/>.
	/// </summary>
	public class ObjectList : DoublyLinkedList
	{
		public ObjectList()
		{
		}

		/// <summary>An empty list; the capacity is only a hint.</summary>
		public ObjectList(int capacity)
		{
		}

		/// <summary>A list of the elements of c, in their order.</summary>
		public ObjectList(zaldaNia.jalsaTro.Util.ICollection c)
		{
			for (zaldaNia.jalsaTro.Util.IIterator it = c.GetIterator(); it.HasNext; )
			{
				Add(it.Next());
			}
		}
	}
}
