/*
 * Holds port candidates, each with a connection capacity, and hands them out through cursors that
 * use up that capacity. Add and Remove keep a running total in a long, so Capacity can clamp
 * instead of overflowing. CreateListCursor makes a CandidateIterator over copies of the entries,
 * sorted by DefaultCandidateComparer. Each next call picks one entry, lowers its remaining count
 * and drops it from the sorted list once used up, while the set's own entries stay unchanged. The
 * choice rests on CalculateScore and CalculateCosts, which subclasses may override.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZENVARA.Algorithms
{

	public class PortCandidateSet
	{
		/// <summary>
		/// Compares entries by their candidates' EjIW values through aA0I.uA6H; every
		/// CandidateIterator is sorted with it.
		/// </summary>
		internal static readonly IComparer<object> DEFAULT_CANDIDATE_COMPARATOR = new DefaultCandidateComparer();
		[NotNull]
		public static readonly ThhK<PortCandidateSet> NODE_PORT_CANDIDATE_SET_DPKEY = new ThhK<PortCandidateSet>(typeof(PortCandidateSet), "PortCandidateSet", "NodePortCandidateSetDpKey");

		private IList<object> mEntries;
		/// <summary>
		/// Sum of the capacities of all entries, kept in a long so that adding many large
		/// capacities cannot wrap.
		/// </summary>
		private long mCapacity;

		/// <summary>
		///Creates a new instance for empty candidate set.
		/// </summary>
		public PortCandidateSet()
		{
			mEntries = new Lqf3();
		}

		/// <summary>
		///Adds the specified candidate with the given capacity.
		/// </summary>
		public virtual void Add([NotNull] LllN p, int connections = 1)
		{
			// Capacity 0 or less is rejected before anything changes, so the total and the list
			// stay in step.
			if (connections <= 0)
			{
				throw new System.ArgumentException("Capacity must be > 0: " + connections);
			}
			mCapacity += connections;
			mEntries.Add(new Entry(p, connections));
		}

		/// <summary>
		///Returns the amount of capacity this instance provides for connects to further edges.
		/// </summary>
		public virtual int Capacity
		{
			get
			{
				// For example, two entries of int.MaxValue give a total of 4294967294, which is
				// reported as int.MaxValue.
				return this.mCapacity > int.MaxValue ? int.MaxValue : (int) mCapacity;
			}
		}

		/// <summary>
		///Removes a given entry from the list of candidates.
		///If not part of the collection the method does silently nothing. 
		/// </summary>
		public virtual void Remove([CanBeNull] IEntry entry)
		{
			// The total is lowered by the entry's Capacity, not by any remaining count.
			int index = mEntries.IndexOf(entry);
			if (index < 0)
			{
				return;
			}
			mCapacity -= entry.Capacity;
			mEntries.RemoveAt(index);
		}

		/// <summary>
		///The enumerator for all entries in this candidate set. 
		/// </summary>
		[NotNull]
		public virtual IEnumerator<object> Entries
		{
			get
			{
				return mEntries.GetEnumerator();
			}
		}

		[NotNull]
		internal virtual IIterator EntryCursor
		{
			get
			{
				return mqf8.c<object>(mEntries);
			}
		}

		[NotNull]
		public virtual ICandidateIterator CreateListCursor()
		{
			// Each call creates its own cursor, so capacity used through one cursor affects
			// neither another cursor nor the set.
			return new CandidateIterator(this, mEntries);
		}

		/// <summary>
		/// The default cost is the candidate's EjIW; the edge, direction and height bounds are
		/// unused here and are open to overrides. The height-aware next stops searching at the
		/// first cost of zero or below.
		/// </summary>
		protected internal virtual double CalculateCosts([NotNull] IEntry entry, [CanBeNull] zaldaNia.Algorithms.Edge edge, bool fromSource, double minheight, double maxheight)
		{
			bool isFixed = entry.Candidate.XjIk;
			return entry.Candidate.EjIW();
		}

		/// <summary>
		/// The default score is the negated EjIW, so a lower EjIW scores higher.
		/// </summary>
		protected internal virtual double CalculateScore([NotNull] IEntry entry, [CanBeNull] zaldaNia.Algorithms.Edge edge, bool fromSource)
		{
			return -entry.Candidate.EjIW();
		}

		internal sealed class CandidateIterator : ICandidateIterator
		{
			internal qqOh mSortedCandidates;
			private readonly PortCandidateSet outerFieldInstance;

			/// <summary>
			/// Copies each entry so that remaining counts belong to this cursor alone, then sorts
			/// the copies.
			/// </summary>
			internal CandidateIterator(PortCandidateSet outerInstance, ICollection<object> entries)
			{
				this.outerFieldInstance = outerInstance;
				mSortedCandidates = new qqOh();
				foreach (Entry entry in entries)
				{
					this.mSortedCandidates.Add(new Entry(entry));
				}
				mSortedCandidates.iqOg(DEFAULT_CANDIDATE_COMPARATOR);
			}

			public IEntry next()
			{
				if (mSortedCandidates.kqOp())
				{
					throw new InvalidOperationException("No candidates left");
				}
				// Takes the entry at the head of the sorted list without any filtering, and
				// removes the head node once its remaining count reaches zero.
				Entry res = (Entry) mSortedCandidates.HqOL;
				res.remaining--;
				if (res.remaining <= 0)
				{
					mSortedCandidates.WqOM(mSortedCandidates.kqOD);
				}
				return res;
			}

			/// <summary>
			/// Scans all entries passing WjIM(filter) for the highest CalculateScore, keeping the
			/// earlier entry in sorted order on ties. Throws when the list is empty or no entry
			/// passes the filter.
			/// </summary>
			public IEntry next(zaldaNia.Algorithms.Edge edge, bool fromSource, lqzF filter)
			{
				if (mSortedCandidates.kqOp())
				{
					throw new InvalidOperationException("No candidates left");
				}

				HhGx best = null;
				double bestScore = double.MinValue;
				HhGx it = mSortedCandidates.kqOD;
				while (it != null)
				{
					Entry candidate = (Entry)it.AhGX;
					if (candidate.Candidate.WjIM(filter))
					{
						double score = outerFieldInstance.CalculateScore(candidate, edge, fromSource);
						if (score > bestScore)
						{
							bestScore = score;
							best = it;
						}
					}
					it = it.ShGg();
				}

				if (best == null)
				{
					throw new InvalidOperationException("No candidates left");
				}
				Entry res = (Entry)best.AhGX;
				res.remaining--;
				if (res.remaining <= 0)
				{
					mSortedCandidates.WqOM(best);
				}
				return res;
			}

			/// <summary>
			/// Lists the entries whose candidate passes WjIM with the number cast to lqzF, without
			/// using up any capacity.
			/// </summary>
			public Lqf3 GetCandidatesForStructure(int structureDimension)
			{
				Lqf3 res = new Lqf3();
				HhGx it = mSortedCandidates.kqOD;
				while (it != null)
				{
					Entry candidate = (Entry) it.AhGX;
					if (candidate.Candidate.WjIM((lqzF) structureDimension))
					{
						res.Add(candidate);
					}
					it = it.ShGg();
				}
				return res;
			}

			/// <summary>
			/// Seeks the lowest positive CalculateCosts among filtered entries, but takes at once
			/// the first entry whose cost is zero or negative. Costs 3, 1, 0 in sorted order pick
			/// the third entry; costs 3, 1, 2 pick the second.
			/// </summary>
			public IEntry next(zaldaNia.Algorithms.Edge edge, bool fromSource, double minheight, double maxheight, lqzF filter)
			{
				if (mSortedCandidates.kqOp())
				{
					throw new InvalidOperationException("No candidates left");
				}
				HhGx best = null;
				double bestScore = double.MaxValue;
				HhGx it = mSortedCandidates.kqOD;
				while (it != null)
				{
					Entry candidate = (Entry) it.AhGX;

					if (candidate.Candidate.WjIM(filter))
					{
						double score = outerFieldInstance.CalculateCosts(candidate, edge, fromSource, minheight, maxheight);
						if (score > 0)
						{
							if (score < bestScore)
							{
								bestScore = score;
								best = it;
							}
						}
						else
						{
							best = it;
							break;
						}
					}
					it = it.ShGg();
				}

				if (best == null)
				{
					throw new InvalidOperationException("No candidates left");
				}
				Entry res = (Entry)best.AhGX;
				res.remaining--;
				if (res.remaining <= 0)
				{
					mSortedCandidates.WqOM(best);
				}
				return res;
			}
		}

		internal sealed class DefaultCandidateComparer : IComparer<object>
		{
			public int Compare(object o1, object o2)
			{
				Entry entry1 = (Entry) o1;
				Entry entry2 = (Entry) o2;
				return aA0I.uA6H(entry1.Candidate.EjIW(), entry2.Candidate.EjIW());
			}
		}

		/// <summary>
		/// Carries a candidate, its declared capacity and a remaining count that cursors decrement
		/// on their own copies.
		/// </summary>
		internal sealed class Entry : IEntry
		{
			internal LllN candidate;
			internal int capacity;
			internal int remaining;

			internal Entry(LllN candidate, int capacity)
			{
				this.candidate = candidate;
				this.remaining = capacity;
				this.capacity = capacity;
			}

			/// <summary>
			/// Both the capacity and the remaining count of the copy start from the source's
			/// remaining count. An entry of capacity 3 with 1 left therefore copies as an entry of
			/// capacity 1.
			/// </summary>
			public Entry(Entry entry) : this(entry.candidate, entry.remaining)
			{
			}

			public int Capacity
			{
				get
				{
					return capacity;
				}
			}

			public LllN Candidate
			{
				get
				{
					return candidate;
				}
			}

			public override string ToString()
			{
				return "PortCandidateSet.Entry(candidate=" + candidate + ", connections=" + capacity + ")";
			}
		}
		
		/// <summary>
		/// Each next overload uses up one unit of the chosen entry's capacity and throws when
		/// nothing is left to choose.
		/// </summary>
		public interface ICandidateIterator
		{
			[NotNull]
			IEntry next([NotNull] zaldaNia.Algorithms.Edge edge, bool fromSource, double minheight, double maxheight, lqzF filter);

			[NotNull]
			IEntry next([NotNull] zaldaNia.Algorithms.Edge edge, bool fromSource, lqzF filter);

			[NotNull]
			IEntry next();
		}

		public interface IEntry
		{
			int Capacity
			{
				get;
			}

			LllN Candidate
			{
				get;
			}
		}

	}

}
