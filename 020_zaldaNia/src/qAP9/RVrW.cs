/*
 * Places nodes in concentric rings around a center node located at the origin. hjWZ first captures
 * a swimlane id provider. yjWw then optionally splits nodes into lane groups and fills rings
 * outward group by group, laying out each ring with a cVfv configured from the distance settings.
 * Each ring's radius depends on the radius the previous ring ended at and on the size of the nodes
 * on both sides of the gap.
 */
using System;
namespace qAP9
{
	internal class RVrW : IVCf
	{
		private IDataProvider swimlaneIds;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool a() => mergeSmallGroups;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(bool A_0)
		{
			mergeSmallGroups = A_0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double b() => nodeDistance;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(double A_0)
		{
			nodeDistance = A_0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double c() => centerDistance;
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(double A_0)
		{
			centerDistance = A_0;
		}
		/// <summary>
		/// Returns the only node with EApx() above 1, or null when no node exceeds 1. A second such
		/// node throws, so only star-shaped graphs pass.
		/// </summary>
		private rAp6 FindCenter(LqyC graph)
		{
			rAp6 center = null;
			gqJh cursor = graph.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (node.EApx() > 1)
				{
					if (center != null)
					{
						throw new InvalidOperationException("Not a star structure");
					}
					center = node;
				}
				cursor.fj57();
			}
			return center;
		}
		internal override void hjWZ(RVCM e, LqyC f)
		{
			swimlaneIds = f.ijb7(mVrX);
		}
		internal static readonly ThhK<int> mVrX = new ThhK<int>(typeof(RVrW), "RadialStarLayouter", "SwimlaneIdDpKey");
		protected internal override void yjWw(LqyC e)
		{
			// Spacing has a floor of 5.0 even when nodeDistance is set lower.
			double minDistance = Math.Max(5.0, nodeDistance);
			cVfv ringLayout = new cVfv();
			ringLayout.RjiQ(false);
			ringLayout.MjKZ(true);
			ringLayout.bjcK(gqw7.a(minDistance));
			chOO hider = new chOO(e);
			rAp6 center = FindCenter(e);
			if (center != null)
			{
				hider.xjbP(center);
			}
			// The larger centerDistance gap is used only between a real center and the first ring.
			// The loop below replaces it with minDistance after the first ring.
			double distance = center != null ? Math.Max(centerDistance, minDistance) : minDistance;
			Cqsf[] groups = GetGroups(e);
			if (center == null)
			{
				// With no star center, the first node taken out of the first group serves as the
				// center at the origin.
				center = groups[0].GqsS();
			}
			e.djKu(center, 0.0, 0.0);
			double innerSize = EVnq.a(e, center);
			double radius = 0.0;
			for (int i = 0; i < groups.Length; i++)
			{
				Cqsf group = groups[i];
				double nodeSize = EVnq.a(e, group.CqsZ());
				double ringRadius = radius + (innerSize + nodeSize) * 0.5 + distance;
				// Example: with radius 0, center size 30, node size 30 and gap 5, ringRadius is
				// 0+30+5=35. The circumference 2π·35≈219.9 divided by 35 gives 6.28, so 6 nodes
				// fit. The count never drops below 5.
				int ringSize = Math.Max(5, gqw7.a(Math.Floor(6.2831853071795862 * ringRadius / (nodeSize + minDistance))));
				hider.bY6B();
				while (!group.kqOp())
				{
					// Only the ring's nodes are handed to the hider for this pass. xjbP then sets
					// them aside again before the next ring is formed.
					Cqsf ring = TakeRing(group, ringSize);
					hider.vY6M(ring, true);
					double ringNodeSize = EVnq.a(e, ring);
					double layoutRadius = radius + (innerSize + ringNodeSize) * 0.5 + distance;
					ringLayout.SjKI(layoutRadius);
					ringLayout.ApplyLayout(e);
					hider.xjbP(ring);
					distance = minDistance;
					innerSize = ringNodeSize;
					// The next ring starts from the radius the ring layout reports, not from the
					// planned layoutRadius.
					radius = ringLayout.vjKz();
					if (!group.kqOp())
					{
						nodeSize = EVnq.a(e, group.CqsZ());
						ringRadius = radius + (nodeSize + innerSize) * 0.5 + distance;
						ringSize = Math.Max(5, gqw7.a(Math.Floor(6.2831853071795862 * ringRadius / (nodeSize + minDistance))));
					}
				}
			}
			hider.xY6i();
			VlAI.blAz(e, true);
		}
		private Cqsf[] GetGroups(LqyC graph)
		{
			// GetGroups runs after the center is passed to the hider. Without lane ids, all
			// remaining nodes form one group.
			if (swimlaneIds != null)
			{
				IDataProvider laneMap = new SwimlaneIdMap(this);
				Cqsf[] groups = UVra.a(graph, laneMap);
				if (a())
				{
					return MergeSmallGroups(groups);
				}
				return groups;
			}
			return new Cqsf[1]
			{
				new Cqsf(graph.Vjbm())
			};
		}
		/// <summary>
		/// Walks from the last group backwards and folds any group with fewer than 5 nodes into the
		/// one before it. For sizes [3,7,2,6], the 2 joins the 7 to give 9. The leading 3 has no
		/// predecessor, so it goes into result.HqOL.
		/// </summary>
		private Cqsf[] MergeSmallGroups(Cqsf[] groups)
		{
			qqOh result = new qqOh();
			Cqsf current = new Cqsf();
			for (int i = groups.Length - 1; i >= 0; i--)
			{
				Cqsf previous = groups[i];
				if (current.Count < 5)
				{
					previous.sqOo(current);
				}
				else
				{
					result.bqOR(current);
				}
				current = previous;
			}
			if (result.kqOp() || current.Count >= 5)
			{
				result.bqOR(current);
			}
			else
			{
				((Cqsf)result.HqOL).sqOo(current);
			}
			return (Cqsf[])result.fqOd(new Cqsf[0]);
		}
		private Cqsf TakeRing(Cqsf group, int maxCount)
		{
			Cqsf ring = new Cqsf();
			// Remainders of 1 to 4 nodes are added to this ring rather than left as a tiny last
			// ring. For example, 13 nodes with a limit of 10 are taken as one ring of 13. With 16
			// nodes, 10 are taken and 6 remain.
			int count = Math.Min(maxCount, group.Count);
			int rest = group.Count - count;
			switch (rest)
			{
			case 1:
			case 2:
			case 3:
			case 4:
				count += rest;
				break;
			}
			for (int i = 0; i < count; i++)
			{
				ring.Add(group.GqsS());
			}
			return ring;
		}
		private double nodeDistance = 5.0;
		private double centerDistance = 5.0;
		private bool mergeSmallGroups = true;
		public RVrW()
		{
		}

		private sealed class SwimlaneIdMap : DataProviderBase
		{
			private readonly RVrW owner;

			public SwimlaneIdMap(RVrW e)
			{
				owner = e;
			}

			public override int GetInt(object e)
			{
				// Lane ids are read for the node owner.c returns, not for the node passed in.
				rAp6 node = owner.c((rAp6)e);
				return owner.swimlaneIds.GetInt(node);
			}
		}
	}
}
