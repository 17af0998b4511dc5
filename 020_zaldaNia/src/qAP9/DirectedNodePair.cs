/*
 * Holds two nodes, an index for each, and a Direction, all fixed when constructed and exposed
 * through getters.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	internal class DirectedNodePair
	{
		private rAp6 first;
		private rAp6 second;
		private int firstIndex;
		private int secondIndex;
		private Direction direction;

		public virtual rAp6 GetFirst()
		{
			return this.first;
		}

		public virtual rAp6 GetSecond()
		{
			return this.second;
		}

		public virtual int GetFirstIndex()
		{
			return this.firstIndex;
		}

		public virtual int GetSecondIndex()
		{
			return this.secondIndex;
		}

		public virtual Direction GetDirection()
		{
			return this.direction;
		}

		/// <summary>
		/// No field has a setter, so a pair never changes after this constructor.
		/// </summary>
		public DirectedNodePair(rAp6 first, rAp6 second, int firstIndex, int secondIndex, Direction direction)
		{
			this.first = first;
			this.second = second;
			this.firstIndex = firstIndex;
			this.secondIndex = secondIndex;
			this.direction = direction;
		}
	}
}
