/*
 * Module context for a parent and its children when the layout considers edge direction. The
 * constructor takes the first node whose EApx() exceeds 1 as the parent, removes it from the
 * module's nodes, and sorts the rest into aVtX groups by the id that a(edge, outgoing) returns. If
 * groups remain, sjWt obtains a hubNode and calls fjbV between it and the nodes mapped from the
 * LVCC edges. HubLayouter then adds the hub to AVC7 and installs a grouping map, and gjWD sets a
 * shared bend on each grouped child's edge before passing the hub to ejbq.
 */
using System.Collections.Generic;

namespace qAP9
{
	internal class HVLayoutModuleContext : RVCM
	{
		private rAp6 hubNode;

		private readonly rAp6 parentNode;

		private readonly wl5v layout;

		internal HVLayoutModuleContext(Cqsf nodes, LqyC graph, wl5v layout) : base(nodes, graph)
		{
			this.layout = layout;
			// The parent must be removed before grouping, because AssignChildGroups treats every
			// remaining node as a child reached through parentNode.MApN.
			this.parentNode = this.FindParent();
			nodes.Remove(this.parentNode);
			this.AssignChildGroups();
			this.GVCd = !mqf8.b<object>(this.IVCc);
		}

		private void AssignChildGroups()
		{
			if (!this.d())
			{
				return;
			}
			bool hasGroupedChildren = false;
			Bqwq groupsById = new Bqwq();
			gqJh nc = this.AVC7.iqsw();
			while (nc.vj5N())
			{
				rAp6 child = nc.qjnJ;
				zaldaNia.Algorithms.Edge edge = this.parentNode.MApN(child);
				// The id is taken from a() with the edge and with whether that edge starts at
				// parentNode.
				object groupId = this.a(edge, edge.Source == this.parentNode);
				if (!groupsById.ContainsKey(groupId))
				{
					aVtX group = new aVtX(groupId, child);
					groupsById.set_Item(groupId, group);
					this.IVCc.Add(group);
				}
				else
				{
					((aVtX)groupsById.get_Item(groupId)).a(child);
					// Only a second member in a group whose id is not wVCN counts as real
					// grouping; children that all fall under wVCN still count as ungrouped.
					if (groupId != RVCM.wVCN)
					{
						hasGroupedChildren = true;
					}
				}
				nc.fj57();
			}
			// With no multi-member group carrying a real id, all groups are cleared.
			if (!hasGroupedChildren)
			{
				this.IVCc.Clear();
				return;
			}
			if (this.IVCc.Count > 1)
			{
				// Groups are sorted by GroupSizeComparer, which treats wVCN groups as size 0. Each
				// member's node is then tagged with its group's index, and AVC7 is sorted by that
				// index so members of one group sit together in group order.
				Eqfc.a(this.IVCc, new HVLayoutModuleContext.GroupSizeComparer());
				NqCc groupIndices = uhOT.chOk();
				for (int i = 0; i < this.IVCc.Count; i++)
				{
					aVtX group = (aVtX)this.IVCc[i];
					gqJh members = group.b();
					while (members.vj5N())
					{
						groupIndices.SetInt(members.qjnJ, i);
						members.fj57();
					}
				}
				Eqfc.a(this.AVC7, new HVLayoutModuleContext.GroupIndexComparer(groupIndices));
			}
		}

		private rAp6 FindParent()
		{
			gqJh nc = this.AVC7.iqsw();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				// Returns null when no node has EApx() above 1.
				if (node.EApx() > 1)
				{
					return node;
				}
				nc.fj57();
			}
			return null;
		}

		internal override IVCf CjWs()
		{
			HVLayoutModuleContext.HubLayouter layouter = new HVLayoutModuleContext.HubLayouter(this);
			layouter.a(GenTreeUtils.GetMinimumDistance(this.layout));
			layouter.a(IVCf.a(this));
			return layouter;
		}

		public override void sjWt()
		{
			base.sjWt();
			if (!mqf8.b<object>(this.IVCc))
			{
				if (this.LVCC != null)
				{
					this.hubNode = this.a(this.AVC7.CqsZ());
					fqJR ec = this.LVCC.thhs();
					while (ec.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = ec.SjnK;
						rAp6 node = (rAp6)this.hVCr.Get(edge);
						// The argument order passed to fjbV depends on whether the edge's source
						// is RVCK.
						if (edge.Source == this.RVCK)
						{
							this.GVCk.fjbV(node, this.hubNode);
						}
						else
						{
							this.GVCk.fjbV(this.hubNode, node);
						}
						ec.fj57();
					}
				}
			}
		}

		public override void gjWD(chOO hider)
		{
			base.gjWD(hider);
			if (this.hubNode != null)
			{
				fhpl hubCenter = this.GVCk.JjK9(this.hubNode);
				IIterator cursor = mqf8.c<object>(this.IVCc);
				while (cursor.HasNext())
				{
					aVtX group = (aVtX)cursor.Next();
					if (group.a() != RVCM.wVCN)
					{
						fhpl bend = GenTreeUtils.GetCenter(group.b(), this.GVCk);
						double distance = hubCenter.XhpR(bend);
						// Only group centers farther than 10 from the hub are shifted, by a vector
						// along hub-to-center that tYvc and EjfS derive using a quarter of that
						// distance.
						if (distance > 10)
						{
							nhpx direction = new nhpx(hubCenter, bend);
							direction.tYvc();
							direction.EjfS(distance * 0.25);
							bend = nhpx.Add(bend, direction);
						}
						// Every child edge in the group receives the same point through
						// Pj2h(edge).ojeF, so the group's edges share one bend.
						gqJh nc = group.b();
						while (nc.vj5N())
						{
							zaldaNia.Algorithms.Edge edge = nc.qjnJ.MApN(this.parentNode);
							this.GVCk.Pj2h(edge).ojeF(bend.X, bend.Y);
							nc.fj57();
						}
					}
				}
				// The hub is passed to ejbq only after all bends are set, since hubCenter was read
				// from it above.
				this.GVCk.ejbq(this.hubNode);
			}
		}

		private sealed class GroupSizeComparer : IComparer<object>
		{
			public GroupSizeComparer()
			{
			}

			public int Compare(object first, object second)
			{
				aVtX firstGroup = (aVtX)first;
				aVtX secondGroup = (aVtX)second;
				int firstSize = (firstGroup.a() == RVCM.wVCN) ? 0 : firstGroup.c();
				int secondSize = (secondGroup.a() == RVCM.wVCN) ? 0 : secondGroup.c();
				return -aA0I.a(firstSize, secondSize);
			}
		}

		private sealed class GroupIndexComparer : IComparer<object>
		{
			private readonly NqCc groupIndices;

			public GroupIndexComparer(NqCc groupIndices)
			{
				this.groupIndices = groupIndices;
			}

			public int Compare(object first, object second)
			{
				return aA0I.a(this.groupIndices.GetInt(first), this.groupIndices.GetInt(second));
			}
		}

		private class HubLayouter : RVrW
		{
			private readonly HVLayoutModuleContext context;

			internal override void vjWy(RVCM module, LqyC graph, LqyC original)
			{
				base.vjWy(module, graph, original);
				// Any RVrW.mVrX map is removed after the base step; hjWZ installs one when
				// GetGroupingMap returns a map.
				if (graph.ijb7(RVrW.mVrX) != null)
				{
					graph.Ijbk(RVrW.mVrX);
				}
			}

			internal override void hjWZ(RVCM module, LqyC graph)
			{
				if (this.context.hubNode != null)
				{
					// The hub joins AVC7 before the grouping map is built and before the base step
					// runs.
					this.context.AVC7.Add(this.context.hubNode);
				}
				IDataProvider map = GenTreeUtils.GetGroupingMap(module);
				if (map != null)
				{
					graph.ujeh(RVrW.mVrX, map);
				}
				base.hjWZ(module, graph);
			}

			internal HubLayouter(HVLayoutModuleContext context)
			{
				this.context = context;
			}
		}
	}
}
