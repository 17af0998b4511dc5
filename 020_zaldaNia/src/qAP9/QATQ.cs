/*
 * Searches for a compact packing of a node's children into rows for a range of candidate widths
 * and heights, and records each feasible result in the tables passed in. pjbs sets the shared
 * state (context, root, static limits, root size, child shapes), orders the node's edges, and then
 * calls TryWidth for each candidate width until a time budget runs out. TryWidth packs the
 * children left to right, wrapping to a new row when the candidate width would be exceeded, and
 * hands accepted layouts to Place. ijbD later reads the tables back for one given width to size
 * the node and give each child its row.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class QATQ : zA9V
	{
		/// <summary>
		/// Set from minWidths.a() in Initialize. It is the exclusive bound for the heights Place
		/// iterates and for the height TryWidth accepts. Because it is static, every instance
		/// shares it and each pjbs call overwrites it.
		/// </summary>
		private static int heightLimit;

		/// <summary>
		/// Set from minHeights.a() in Initialize. It is the exclusive bound for widths in Place and
		/// in TryWidth's acceptance check. It is static and shared in the same way.
		/// </summary>
		private static int widthLimit;

		private Bhm5 rootSize;

		private rAp6 root;

		private IntArray[] childShapes;

		private DA9c context;

		/// <summary>
		/// Makes Place write the row numbers into its assignment only once. TryWidth resets it
		/// after each Place, so the next accepted candidate stores its own rows.
		/// </summary>
		private bool assignmentStored;

		public override void pjbs(rAp6 node, IntArray minWidths, IntArray minHeights, IntArray[] placements, DA9c layoutContext)
		{
			// context and root must be set before Initialize, which reads both.
			this.context = layoutContext;
			this.root = node;
			this.Initialize(minWidths, minHeights);
			this.a(layoutContext, node, (IComparer<object>)new QATQ.ChildComparer(this));
			rAp6[] children = new Cqsf(node.LApb()).Mqs4();
			this.CollectShapes(children, this.childShapes);
			int minHeight = this.GetMinimumHeight(children);
			Bhm5 totalSize = this.GetTotalSize(node);
			// The candidate widths run from the root width plus the first child's width, up to the
			// summed width of the whole subtree.
			int maxWidth = gqw7.a(totalSize.Width);
			Bhm5 firstSize = layoutContext.f(children[0]);
			int minWidth = gqw7.a(this.rootSize.Width + firstSize.Width);
			int maxHeight = gqw7.a(totalSize.Height);
			long deadline;
			// The budget is 10000 ticks of gqw7.d() when Vjew().qAm8() is at most 4000 or wA9L is
			// set, and only 100 ticks otherwise.
			if (layoutContext.Vjew().qAm8() <= 4000 || layoutContext.wA9L)
			{
				deadline = gqw7.d() + 10000L;
			}
			else
			{
				deadline = gqw7.d() + 100L;
			}
			for (int width = minWidth; width < maxWidth; width++)
			{
				// Once the deadline passes, the remaining widths are skipped. Results already
				// recorded by earlier widths are kept.
				if (gqw7.d() > deadline)
				{
					break;
				}
				this.TryWidth(children, minWidths, minHeights, minHeight, maxHeight, width, placements);
			}
		}

		private void Initialize(IntArray minWidths, IntArray minHeights)
		{
			QATQ.heightLimit = minWidths.a();
			QATQ.widthLimit = minHeights.a();
			this.rootSize = this.context.f(this.root);
			this.childShapes = new IntArray[this.root.XApW()];
		}

		/// <summary>
		/// Visits node and every node reached by following each visited node's GApt/gAyd edge
		/// chain. It sums the widths and heights of all visited nodes for which context.b is false.
		/// </summary>
		private Bhm5 GetTotalSize(rAp6 node)
		{
			Cqsf queue = new Cqsf(node);
			double width = 0.0;
			double height = 0.0;
			while (!queue.kqOp())
			{
				rAp6 current = queue.GqsS();
				Bhm5 size = this.context.f(current);
				if (!this.context.b(current))
				{
					width += size.Width;
					height += size.Height;
				}
				zaldaNia.Algorithms.Edge edge = current.GApt;
				while (edge != null)
				{
					queue.zqOU(edge.Target);
					edge = edge.gAyd;
				}
			}
			return new Bhm5(width, height);
		}

		/// <summary>
		/// Here maxWidth is the candidate width. Each row starts with rootSize.Width as an offset,
		/// and each row adds 0.5 of spacing. Example: root 10x5, width 50, children 20x8, 25x6,
		/// 15x4. Row 1 gives rowWidth 30 and usedHeight 13.5. The second child wraps, giving rowTop
		/// 13.5, usedHeight 20 and rowWidth 35. The third child fits, so rowWidth becomes 50. The
		/// final width is 50.
		/// </summary>
		private void TryWidth(rAp6[] children, IntArray minWidths, IntArray minHeights, int minHeight, int maxHeight, int maxWidth, IntArray[] placements)
		{
			for (int height = minHeight; height < maxHeight; height++)
			{
				double width = this.rootSize.Width;
				double usedHeight = this.rootSize.Height + 0.5;
				double rowWidth = this.rootSize.Width;
				double rowTop = this.rootSize.Height;
				int rows = 1;
				int[] rowOf = new int[children.Length];
				int placed = 0;
				for (int i = 0; i < children.Length; i++)
				{
					IntArray shape = this.childShapes[i];
					int childWidth = this.GetRequiredWidth(children[i], height, shape);
					// No child width keeps its height within the candidate height. Setting width
					// to int.MaxValue makes the acceptance check fail.
					if (childWidth == int.MaxValue)
					{
						width = int.MaxValue;
						break;
					}
					int childHeight = shape.a(childWidth);
					if (childWidth > maxWidth)
					{
						break;
					}
					if (rowWidth + childWidth <= maxWidth)
					{
						rowWidth += childWidth;
						usedHeight = Math.Max(usedHeight, childHeight + rowTop + 0.5);
					}
					else
					{
						// The first child does not fit even beside the root offset. Stopping here
						// leaves placed below the child count, so the candidate is rejected.
						if (placed == 0)
						{
							break;
						}
						rowTop = usedHeight;
						usedHeight += childHeight + 0.5;
						width = Math.Max(width, rowWidth);
						rows++;
						rowWidth = childWidth + this.rootSize.Width;
					}
					rowOf[i] = rows;
					placed++;
				}
				width = gqw7.a(Math.Max(width, rowWidth));
				// A candidate is accepted only when every child is placed, it fits the candidate
				// width and height, and it stays below both static limits.
				if (width <= maxWidth && usedHeight - this.rootSize.Height <= height && placed == this.root.XApW() && width < QATQ.widthLimit && usedHeight < QATQ.heightLimit)
				{
					this.Place(this.root, gqw7.a(Math.Ceiling(usedHeight)), gqw7.a(width), height, rows, children, rowOf, minHeights, minWidths, placements);
					this.assignmentStored = false;
				}
			}
		}

		public override void mjba(int b, int d, IntArray e, IntArray f, IntArray[] g)
		{
			throw new InvalidOperationException("This method should not be called");
		}

		/// <summary>
		/// Walks widths upward from usedWidth. At each width whose recorded minimum height is still
		/// above usedHeight, it writes 3 (the value ujb8 returns), stores rows and assignment, and
		/// lowers that minimum. It stops at the first width that is already as good. The second
		/// loop does the same for heights against minWidths.
		/// </summary>
		private void Place(rAp6 node, int usedHeight, int usedWidth, int heightBound, int rows, rAp6[] children, int[] rowOf, IntArray minHeights, IntArray minWidths, IntArray[] placements)
		{
			NqCc assignment = uhOT.chOk();
			for (int w = usedWidth; w < QATQ.widthLimit; w++)
			{
				if (usedHeight >= minHeights.a(w))
				{
					break;
				}
				if (!this.assignmentStored)
				{
					this.assignmentStored = QATQ.StoreAssignment(children, rowOf, assignment);
				}
				placements[sA9l].a(w, 3);
				this.context.b(heightBound, w, node);
				this.context.a(w, assignment, node);
				this.context.a(rows, w, node);
				minHeights.a(w, Math.Min(minHeights.a(w), usedHeight));
			}
			for (int h = usedHeight; h < QATQ.heightLimit; h++)
			{
				if (usedWidth >= minWidths.a(h))
				{
					break;
				}
				placements[oA9h].a(h, 3);
				minWidths.a(h, Math.Min(minWidths.a(h), usedWidth));
			}
		}

		/// <summary>
		/// Always returns true, so Place fills the assignment at most once.
		/// </summary>
		private static bool StoreAssignment(rAp6[] children, int[] rowOf, NqCc assignment)
		{
			for (int i = 0; i < children.Length; i++)
			{
				assignment.SetInt(children[i], rowOf[i]);
			}
			return true;
		}

		private void CollectShapes(rAp6[] children, IntArray[] shapes)
		{
			for (int i = 0; i < children.Length; i++)
			{
				shapes[i] = this.context.d(children[i]);
			}
		}

		/// <summary>
		/// Uses context.c(width, anchor) as a height bound and takes the narrowest width meeting
		/// it. It then sets the size and placement for that width. When the placement is 3, it
		/// copies each child's int value from the assignment fetched for requiredWidth.
		/// </summary>
		public override void ijbD(rAp6 node, Bhm5 size, DA9c layoutContext)
		{
			rAp6 anchor = node.cAp2().qjnJ;
			IntArray shape = layoutContext.d(node);
			IntArray[] placements = layoutContext.e(node);
			int width = gqw7.a(size.Width);
			int maxHeight = layoutContext.c(width, anchor);
			int requiredWidth = this.GetRequiredWidth(node, maxHeight, shape);
			int height = shape.a(requiredWidth);
			int placement = placements[oA9h].a(height);
			layoutContext.a(node, new Bhm5((double)requiredWidth, (double)height));
			layoutContext.a(node, placement);
			if (placement == 3)
			{
				NqCc assignment = layoutContext.b(requiredWidth, node);
				gqJh children = node.LApb();
				while (children.vj5N())
				{
					rAp6 child = children.qjnJ;
					layoutContext.b(child, assignment.GetInt(child));
					children.fj57();
				}
			}
		}

		public override int ujb8()
		{
			return 3;
		}

		/// <summary>
		/// The lower bound for candidate heights is the root height plus, for each child, the last
		/// entry of its shape, taking the largest such value.
		/// </summary>
		private int GetMinimumHeight(rAp6[] children)
		{
			int result = gqw7.a(this.rootSize.Height);
			for (int i = 0; i < children.Length; i++)
			{
				IntArray shape = this.context.d(children[i]);
				int height = gqw7.a((double)shape.a(shape.a() - 1) + this.rootSize.Height);
				result = Math.Max(result, height);
			}
			return result;
		}

		/// <summary>
		/// A leaf returns its own width. Otherwise it returns the smallest index from 1 upward
		/// whose shape value is neither int.MaxValue nor above maxHeight. Example: shape [x,
		/// MaxValue, 12, 7] with maxHeight 10 returns 3. When no index qualifies, it returns
		/// int.MaxValue.
		/// </summary>
		private int GetRequiredWidth(rAp6 node, int maxHeight, IntArray shape)
		{
			if (node.XApW() == 0)
			{
				return gqw7.a(this.context.f(node).Width);
			}
			for (int width = 1; width < shape.a(); width++)
			{
				if (shape.a(width) == int.MaxValue)
				{
					continue;
				}
				if (shape.a(width) > maxHeight)
				{
					continue;
				}
				return width;
			}
			return int.MaxValue;
		}

		private class ChildComparer : IComparer<object>
		{
			private readonly QATQ owner;

			internal ChildComparer(QATQ owner)
			{
				this.owner = owner;
			}

			public virtual int Compare(object b, object d)
			{
				// Both arguments are cast to edges, so this comparer only works on edge
				// collections. The second target's value is passed to aA0I.a first, which reverses
				// that call's order.
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)b;
				zaldaNia.Algorithms.Edge edge2 = (zaldaNia.Algorithms.Edge)d;
				rAp6 target = edge.Target;
				rAp6 target2 = edge2.Target;
				return aA0I.a(this.owner.context.Vjew(target2), this.owner.context.Vjew(target));
			}
		}
	}
}
