/*
 * Holds eight lists, a plain and a distant one for each of north, south, west and east. Each list
 * has an Add method and a Last accessor, and the lists are public fields, so callers may also
 * change them directly.
 */
namespace qAP9
{
	internal class SideEdgeLists
	{
		/// <summary>
		/// Each side's plain and distant lists are separate, and nothing shown moves items between
		/// them.
		/// </summary>
		public qqOh north;
		public qqOh northDistant;
		public qqOh south;
		public qqOh southDistant;
		public qqOh west;
		public qqOh westDistant;
		public qqOh east;
		public qqOh eastDistant;

		public SideEdgeLists()
		{
			north = new qqOh();
			northDistant = new qqOh();
			south = new qqOh();
			southDistant = new qqOh();
			west = new qqOh();
			westDistant = new qqOh();
			east = new qqOh();
			eastDistant = new qqOh();
		}

		public virtual void AddNorth(object item)
		{
			north.Add(item);
		}

		public virtual void AddNorthDistant(object item)
		{
			northDistant.Add(item);
		}

		public virtual void AddSouth(object item)
		{
			south.Add(item);
		}

		public virtual void AddSouthDistant(object item)
		{
			southDistant.Add(item);
		}

		public virtual void AddWest(object item)
		{
			west.Add(item);
		}

		public virtual void AddWestDistant(object item)
		{
			westDistant.Add(item);
		}

		public virtual void AddEast(object item)
		{
			east.Add(item);
		}

		public virtual void AddEastDistant(object item)
		{
			eastDistant.Add(item);
		}

		/// <summary>
		/// Each Last accessor returns the list's AqOs element, or null when kqOp is true. A stored
		/// null element therefore cannot be told apart from the null returned in that case.
		/// </summary>
		public virtual object LastNorth()
		{
			if (!north.kqOp())
			{
				return north.AqOs;
			}
			return null;
		}

		public virtual object LastNorthDistant()
		{
			if (!northDistant.kqOp())
			{
				return northDistant.AqOs;
			}
			return null;
		}

		public virtual object LastSouth()
		{
			if (!south.kqOp())
			{
				return south.AqOs;
			}
			return null;
		}

		public virtual object LastSouthDistant()
		{
			if (!southDistant.kqOp())
			{
				return southDistant.AqOs;
			}
			return null;
		}

		public virtual object LastWest()
		{
			if (!west.kqOp())
			{
				return west.AqOs;
			}
			return null;
		}

		public virtual object LastWestDistant()
		{
			if (!westDistant.kqOp())
			{
				return westDistant.AqOs;
			}
			return null;
		}

		public virtual object LastEast()
		{
			if (!east.kqOp())
			{
				return east.AqOs;
			}
			return null;
		}

		public virtual object LastEastDistant()
		{
			if (!eastDistant.kqOp())
			{
				return eastDistant.AqOs;
			}
			return null;
		}

		/// <summary>
		/// Reports only the eight counts, not the items.
		/// </summary>
		public override string ToString()
		{
			return "[north=" + north.Count + ";northDistant=" + northDistant.Count + ";south=" + south.Count + ";southDistant=" + southDistant.Count + ";west=" + west.Count + ";westDistant=" + westDistant.Count + ";east=" + east.Count + ";eastDistant=" + eastDistant.Count + "]";
		}
	}
}
