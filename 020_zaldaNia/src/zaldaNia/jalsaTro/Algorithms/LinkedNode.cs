namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// This class provides elements for a doubly linked list.
	/// </summary>
	public class LinkedNode
	{
		internal LinkedNode previous;
		internal LinkedNode next;
		internal object info;

		/// <summary>
		/// Only code in this assembly can create nodes; previous and next start as null until the
		/// owning list links them.
		/// </summary>
		internal LinkedNode(object info) : base()
		{
			this.info = info;
		}

		/// <summary>
		/// Get predecessor of current item.
		/// </summary>
		/// <returns>predecessor</returns>
		public virtual LinkedNode Previous()
		{
			return previous;
		}

		/// <summary>
		/// Get successor of current item.
		/// </summary>
		/// <returns>successor</returns>
		public virtual LinkedNode Next()
		{
			return next;
		}

		/// <summary>
		/// Gets or sets the element this item is referring to.
		/// </summary>
		public virtual object Info
		{
			get
			{
				return info;
			}

			set
			{
				info = value;
			}
		}
	}
}
