using System.Collections.Generic;

using qAP9;
using sqF6;
using xqQr;

namespace qAP9
{
	/// <summary>
	/// Class that defines an ordering of the edge geometries of a layout model.
	/// The edges of a chain are first grouped by the sides at which they connect
	/// and then ordered by the extent of their control points. This ordering
	/// can then be used to find an appropriate set of channels or routing
	/// lines to route the edges.
	/// </summary>
	internal class EdgeChainComparer : IComparer<object>
	{
		/// <summary>
		/// Constructor with layout model.
		/// </summary>
		internal EdgeChainComparer(NlNJ model)
		{
			this.model = model;

			this.categories = uhOT.ehOg();
			policy = 1;
		}

		/// <summary>
		/// Gets the value indicating whether the edges should be ordered in such
		/// a way that crossings within chains don't occur.
		/// </summary>
		internal virtual bool AvoidCrossings()
		{
			return this.avoidCrossings;
		}

		/// <summary>
		/// Sets the value indicating whether the edges should be ordered in such
		/// a way that crossings within chains don't occur.
		/// </summary>
		internal virtual void SetAvoidCrossings(bool value)
		{
			this.avoidCrossings = value;
		}

		/// <summary>
		/// Returns the policy (0, 1 or 2) that determines which coordinates
		/// are compared when ordering edges.
		/// </summary>
		internal virtual int Policy()
		{
			return this.policy;
		}

		/// <summary>
		/// Sets the policy (0, 1 or 2) that determines which coordinates
		/// are compared when ordering edges.
		/// </summary>
		internal virtual void SetPolicy(int value)
		{
			this.policy = value;
		}

		/// <summary>
		/// Assigns a category to each edge of the specified chain according to the
		/// sides at which the edge connects. The categories are used by <see cref="Compare"/>.
		/// </summary>
		internal virtual void Prepare(sl2m chain)
		{
			lqaY edges = chain.lYVo();
			ql7P edge;
			int category;
			for (int index = 0; index < edges.a(); index++)
			{
				edge = (ql7P)edges.b(index);
				category = 0;

				if (edge.SjnK != null)
				{
					ElbN info = this.model.wYhr(edge.SjnK);
					qhe first = info.nYqI(edge);
					qhe second = info.fYqf(edge);

					if (first != null && second != null)
					{
						if (first.WjI7() == hqSe.cqSx && second.WjI7() == hqSe.nqSg || first.WjI7() == hqSe.Left && second.WjI7() == hqSe.Right)
						{
							category = 2;
						}
						else if (first.WjI7() == hqSe.nqSg && second.WjI7() == hqSe.cqSx || first.WjI7() == hqSe.Right && second.WjI7() == hqSe.Left)
						{
							category = 1;
						}
					}
					else if (first != null)
					{
						category = first.WjI7() == hqSe.cqSx || first.WjI7() == hqSe.Left ? 2 : 1;
					}
					else if (second != null)
					{
						category = second.WjI7() == hqSe.cqSx || second.WjI7() == hqSe.Left ? 1 : 2;
					}
				}

				this.categories.SetInt(edge, category);
			}
		}

		/// <summary>
		/// Compares two edges of a prepared chain.
		/// </summary>
		public virtual int Compare(object x, object y)
		{
			ql7P e = (ql7P)x;
			ql7P f = (ql7P)y;
			int g = this.categories.GetInt(e);
			int h = this.categories.GetInt(f);
			if (!AvoidCrossings())
			{
				int j = CompareByPolicy(e, f);
				if (j != 0)
				{
					return j;
				}
				if (g != h)
				{
					return aA0I.a(g, h);
				}
				return this.CompareByExtent(e, f);
			}
			else
			{
				if (g != h)
				{
					return aA0I.a(g, h);
				}
				int i = this.CompareByExtent(e, f);
				if (i != 0)
				{
					return i;
				}
				else
				{
					return CompareByPolicy(e, f);
				}
			}
		}

		private int CompareByPolicy(ql7P first, ql7P second)
		{
			vliw e = first.dYVT();
			vliw f = second.dYVT();
			switch (Policy())
			{
				case 0:
				{
					int g = aA0I.uA6H(e.NYl1, f.NYl1);
					if (g != 0)
					{
						return g;
					}
					return aA0I.uA6H(e.lj5o, f.lj5o);
				}

				case 2:
				{
					int h = aA0I.uA6H(e.BYlO(), f.BYlO());
					if (h != 0)
					{
						return h;
					}
					return aA0I.uA6H(e.fYlu(), f.fYlu());
				}

				case 1:
				{
					int i = aA0I.uA6H(e.fYlu(), f.fYlu());
					if (i != 0)
					{
						return i;
					}
					return aA0I.uA6H(e.BYlO(), f.BYlO());
				}
			}

			return 0;
		}

		private static double Extent(vliw segment)
		{
			if (segment == null)
			{
				return 0d;
			}
			return segment.BYlO() - segment.fYlu();
		}

		private int CompareByExtent(ql7P first, ql7P second)
		{
			int category = this.categories.GetInt(first);
			if (category != 1 && category != 2)
			{
				return 0;
			}

			double f;
			double g;
			if (first.jYVm() != null || second.jYVm() != null)
			{
				f = Extent(first.jYVm());
				g = Extent(second.jYVm());
			}
			else
			{
				f = Extent(first.tYVU());
				g = Extent(second.tYVU());
			}

			if (category == 1)
			{
				return aA0I.uA6H(f, g);
			}
			return -aA0I.uA6H(f, g);
		}

		private readonly NlNJ model;
		private readonly CAMh categories;
		private bool avoidCrossings;
		private int policy;
	}
}
