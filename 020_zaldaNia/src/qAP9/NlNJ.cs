using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;
using Lang=System;
using Ext=System.Linq;

namespace qAP9
{
	/// <summary>
	/// Class representing an API that allows for modifications of the current routes
	/// on a higher level of abstraction.
	/// <para/>
	/// It allows for collapsing and expansion of whole edges or just single bends again at
	/// once.
	/// </summary>
	public class NlNJ
	{
		private readonly QlNU context;
		private readonly XqXT paths; //Edge
		private readonly Bqwq collapsedByPath; //Path
		private readonly XqXT markedCollapses; //Edge
		private readonly XqXT cachedCollapses; //Edge
		private bool changed;
		/// <summary>
		/// Creates a new instance for the given context.
		/// </summary>
		public NlNJ(QlNU context)
		{
			this.context = context;
			paths = uhOT.ahOd();
			collapsedByPath = new Bqwq();
			markedCollapses = uhOT.ahOd();
			cachedCollapses = uhOT.ahOd();
		}

		/// <summary>
		/// Returns a representation of <code>edge</code> in form of an
		/// instance of <seealso cref="ElbN"/> or <code>null</code> if there is none.
		/// <para/>
		/// If <code>edge</code> has been marked with <seealso cref="dYht(Edge,ElbN)"/>, the
		/// marked instance is returned.
		/// </summary>
		public virtual ElbN wYhr([NotNull] Edge edge)
		{
			Path path = hja6(edge);
			ElbN s = null;
			eAsJ e = context.Hjkq();
			if (path != null)
			{
				s = (ElbN) collapsedByPath.get_Item(path);
				if (s != null)
				{
					return s;
				}
				s = new ElbN(edge, path, context);
				collapsedByPath.set_Item(path, s);
				return s;
			}
			// check marked collapse
			if (markedCollapses.Get(edge) != null)
			{
				return (ElbN) markedCollapses.Get(edge);
			}
			if (e.fjbI(edge))
			{
				return s;
			}
			s = (ElbN) cachedCollapses.Get(edge);
			if (s != null)
			{
				return s;
			}
			ElbN candidate = new ElbN(edge, context);
			if (candidate.SegmentCount() <= 0)
			{
				return s;
			}
			if (!IsConsistent(context.XjKM, edge, candidate))
			{
				return s;
			}
			s = candidate;
			cachedCollapses.Set(edge, s);
			if (s.blbW != null)
			{
				paths.Set(edge, s.blbW);
				collapsedByPath.set_Item(s.blbW, s);
			}
			return s;
		}

		private static bool IsConsistent(LqyC graph, Edge edge, ElbN collapsed)
		{
			int expected = graph.Pj2h(edge).Jjep() + 1;
			if (collapsed.SegmentCount() == expected)
			{
				return true;
			}
			if (collapsed.SegmentCount() > 1)
			{
				ql7P g = collapsed.VYq8(1);
				ql7P previous = collapsed.VYq8(0);
				while (g != null)
				{
					if (!AreConnected(previous, g))
					{
						return false;
					}
					previous = g;
					g = collapsed.fYqf(g);
				}
			}
			return true;
		}

		private static bool AreConnected(ql7P first, ql7P second)
		{
			if (first.WjI7() == hqSe.cqSx)
			{
				if (second.WjI7() == hqSe.cqSx)
				{
					if (first.NjDB != second.NjDB)
					{
						return false;
					}
					return first.tYVU().fYlu() == second.tYVU().BYlO();
				}

				if (second.WjI7() == hqSe.Right)
				{
					if (first.NjDB != second.tYVU().fYlu())
					{
						return false;
					}
					return second.NjDB == first.tYVU().fYlu();
				}

				if (second.WjI7() == hqSe.nqSg)
				{
					if (first.NjDB != second.NjDB)
					{
						return false;
					}
					return first.tYVU().fYlu() == second.tYVU().fYlu();
				}

				if (second.WjI7() == hqSe.Left)
				{
					if (first.NjDB != second.tYVU().BYlO())
					{
						return false;
					}
					return second.NjDB == first.tYVU().fYlu();
				}
			}
			else if (first.WjI7() == hqSe.nqSg)
			{
				if (second.WjI7() == hqSe.cqSx)
				{
					if (first.NjDB != second.NjDB)
					{
						return false;
					}
					return first.tYVU().BYlO() == second.tYVU().BYlO();
				}

				if (second.WjI7() == hqSe.Right)
				{
					if (first.NjDB != second.tYVU().fYlu())
					{
						return false;
					}
					return second.NjDB == first.tYVU().BYlO();
				}

				if (second.WjI7() == hqSe.nqSg)
				{
					if (first.NjDB != second.NjDB)
					{
						return false;
					}
					return first.tYVU().BYlO() == second.tYVU().fYlu();
				}

				if (second.WjI7() == hqSe.Left)
				{
					if (first.NjDB != second.tYVU().BYlO())
					{
						return false;
					}
					return second.NjDB == first.tYVU().BYlO();
				}
			}
			else if (first.WjI7() == hqSe.Right)
			{
				if (second.WjI7() == hqSe.cqSx)
				{
					if (first.NjDB != second.tYVU().BYlO())
					{
						return false;
					}
					return second.NjDB == first.tYVU().BYlO();
				}

				if (second.WjI7() == hqSe.Right)
				{
					if (first.NjDB != second.NjDB)
					{
						return false;
					}
					return first.tYVU().BYlO() == second.tYVU().fYlu();
				}

				if (second.WjI7() == hqSe.nqSg)
				{
					if (first.NjDB != second.tYVU().fYlu())
					{
						return false;
					}
					return second.NjDB == first.tYVU().BYlO();
				}

				if (second.WjI7() == hqSe.Left)
				{
					if (first.NjDB != second.NjDB)
					{
						return false;
					}
					return first.tYVU().BYlO() == second.tYVU().BYlO();
				}
			}
			else if (first.WjI7() == hqSe.Left)
			{
				if (second.WjI7() == hqSe.cqSx)
				{
					if (first.NjDB != second.tYVU().BYlO())
					{
						return false;
					}
					return second.NjDB == first.tYVU().fYlu();
				}

				if (second.WjI7() == hqSe.Right)
				{
					if (first.NjDB != second.NjDB)
					{
						return false;
					}
					return first.tYVU().fYlu() == second.tYVU().fYlu();
				}

				if (second.WjI7() == hqSe.nqSg)
				{
					if (first.NjDB != second.tYVU().fYlu())
					{
						return false;
					}
					return second.NjDB == first.tYVU().fYlu();
				}

				if (second.WjI7() == hqSe.Left)
				{
					if (first.NjDB != second.NjDB)
					{
						return false;
					}
					return first.tYVU().fYlu() == second.tYVU().BYlO();
				}
			}

			throw new Lang.InvalidOperationException("Illegal Segment Direction!");
		}

		/// <summary>
		/// Defines an alternate route for the specified edge.
		/// <para/>
		/// The <code>Path</code> instance has to be created first and configured carefully as
		/// to not create crossings etc. If it is not specified routing will be overridden
		/// by default behaviour and edges will be routed as usual.
		/// </summary>
		public virtual void HjaB(Edge edge, Path path)
		{
			paths.Set(edge, path);
		}

		/// <summary>
		/// Returns an alternate route for the specified edge or <code>null</code> if there is
		/// none.
		/// </summary>
		public virtual Path hja6(Edge edge)
		{
			return (Path) paths.Get(edge);
		}

		internal virtual void dYht(Edge edge, ElbN collapsed)
		{
			markedCollapses.Set(edge, collapsed);
			Path path = collapsed.blbW;
			if (path != null)
			{
				collapsedByPath.set_Item(path, collapsed);
				paths.Set(edge, path);
			}
		}

		internal virtual bool GYhL()
		{
			return changed;
		}

		internal virtual void OYhn(bool value)
		{
			changed = value;
		}
	}
}
