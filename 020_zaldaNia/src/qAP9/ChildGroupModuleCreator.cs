/*
 * Turns child groups into layout module contexts. QjWX reads a style value from gVC3 and runs a
 * DelegatingChildFilter, which routes the filter hooks back to this creator's c, a and DjWJ
 * members. It then wraps each resulting group in a context class chosen by style:
 * HVLayoutModuleContext for 4, oVL1 for 3 or 8, RVr2 otherwise.
 */
using System.Collections.Generic;

namespace qAP9
{
	internal class ChildGroupModuleCreator : XVCj
	{
		internal ChildGroupModuleCreator(wl5v layout, NqCc nodeMap) : base(layout, nodeMap)
		{
			this.TVCp = layout.TYjk();
		}

		internal override IList<object> QjWX(LqyC graph)
		{
			sbyte style = (sbyte)this.gVC3.fYjm();
			bool considerDirection = style == 4;
			// The direction map is fetched only for style 4, the only case in which the filter
			// uses direction.
			IDataProvider directedMap = considerDirection ? graph.ijb7(wl5v.Bl5g) : null;
			// CreateChildGroups throws below 2, so this call needs TVCp of at least 3; TVCp 4, for
			// example, keeps buckets of 3 or more children.
			Lqf3 groups = new ChildGroupModuleCreator.DelegatingChildFilter(this).CreateChildGroups(graph, this.TVCp - 1, directedMap, considerDirection);
			IList<object> list = new Lqf3(groups.get_Count());
			IIterator cursor = groups.ri();
			while (cursor.HasNext())
			{
				Cqsf group = (Cqsf)cursor.Next();
				RVCM item;
				if (considerDirection)
				{
					item = new HVLayoutModuleContext(group, graph, this.gVC3);
				}
				else
				{
					if (style == 3 || style == 8)
					{
						item = new oVL1(group, graph, this.gVC3);
					}
					else
					{
						item = new RVr2(group, graph, this.gVC3);
					}
				}
				list.Add(item);
			}
			return list;
		}

		protected internal override object DjWJ(rAp6 node)
		{
			// When gVC3.WYj3() is false, every node gets the same XVCj.iVCY id, so children are
			// not split by id.
			return this.gVC3.WYj3() ? base.DjWJ(node) : XVCj.iVCY;
		}

		private sealed class DelegatingChildFilter : ChildCreatorFilter
		{
			private readonly XVCj creator;

			internal DelegatingChildFilter(XVCj creator)
			{
				this.creator = creator;
			}

			internal override bool AcceptNode(rAp6 node)
			{
				return this.creator.c(node);
			}

			internal override bool AcceptChild(rAp6 child, rAp6 parent)
			{
				return this.creator.a(child, parent);
			}

			internal override object GetGroupId(rAp6 node)
			{
				return this.creator.DjWJ(node);
			}
		}
	}
}
