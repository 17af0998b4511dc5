/*
 * Holds the list of iqcl groups, starting with one per node, and keeps each group's position equal
 * to its slot. splitGroups refreshes every group and then splits along weak edges, mergeAlong
 * joins two groups, and objectiveFunction sums the group totals.
 */
namespace qAP9
{
	internal class aqcX
	{
		private readonly lqaY groups;

		internal aqcX(YqkS[] nodes)
		{
			this.groups = new lqaY();

			for (int i = 0; i < nodes.Length; ++i)
			{
				this.groups.a((object)new iqcl(nodes[i], this.groups.a()));
			}
		}

		private iqcl getGroup(int index)
		{
			var ret = this.groups.b(index);
			return (iqcl)ret;
		}

		internal virtual void splitGroups(tqkL listener, double threshold)
		{
			this.formulateAll();
			for (int i = 0; i < this.groups.a(); ++i)
			{
				iqcl gs = (iqcl)this.groups.b(i);
				Oqke minEdge = gs.mostConstrainedEdgeToLeaveIqcl();
				if (minEdge == null)
				{
					continue;
				}
				// Edges whose i() is not below threshold, NaN included, leave the group unsplit.
				if (!(minEdge.i() < threshold))
				{
					continue;
				}
				iqcl anotherGS = minEdge.g().Vjew();
				lqaY gse = new lqaY();
				iqcl.spanMostConstrainedEdge(minEdge, gse);
				iqcl a = (iqcl)gse.b(0);
				iqcl b = (iqcl)gse.b(1);
				// The two new groups are appended, so the same pass visits them later.
				this.add(a);
				this.add(b);
				this.remove(anotherGS);
				listener.rjLM(minEdge);
			}
		}

		internal virtual void mergeAlong(Oqke edge)
		{
			YqkS sourceNode = edge.g();
			YqkS pNode = edge.h();
			iqcl gS = sourceNode.Vjew();
			iqcl pGS = pNode.Vjew();
			double tF = pNode.a() - sourceNode.a() - edge.d();
			// The group with fewer states is absorbed, and the offset is negated when the
			// direction of absorption flips.
			if (gS.getStates().a() < pGS.getStates().a())
			{
				pGS.spanFinalOrientation(gS, edge, tF);
				this.remove(gS);
			}
			else
			{
				gS.spanFinalOrientation(pGS, edge, -tF);
				this.remove(pGS);
			}
		}

		internal virtual void add(iqcl group)
		{
			group.setPosition(this.groups.a());
			this.groups.a((object)group);
		}

		internal virtual void remove(iqcl group)
		{
			// Moves the last group into the removed group's slot and updates its position, so
			// positions keep matching slots.
			iqcl lastGS = this.getGroup(this.groups.a() - 1);
			this.groups.a(this.groups.a() - 1);
			if (lastGS != group)
			{
				this.groups.a(group.position, (object)lastGS);
				lastGS.setPosition(group.position);
			}
		}

		private void formulateAll()
		{
			for (int i = 0; i < this.groups.a(); ++i)
			{
				((iqcl)this.groups.b(i)).formulateWeigh();
			}
		}

		internal virtual double objectiveFunction()
		{
			double sum = 0.0;
			for (int i = 0; i < this.groups.a(); ++i)
			{
				sum += this.getGroup(i).objectiveFunction();
			}
			return sum;
		}
	}
}
