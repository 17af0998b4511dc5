/*
 * Wraps another UqJ3 and delegates to it, adding a step when the graph carries type data under
 * nhPx.bhPo and settings.BjeZ() is 2. After the core succeeds, the children of each aggregated
 * node that have at least two distinct types are split into one group per type. Each group is a
 * new BqXD built from the parent's info and passed through bjnM to the info each member's original
 * node holds in result.
 */
namespace qAP9
{
	internal class MqCZ : UqJ3
	{
		private readonly UqJ3 core;

		public MqCZ(UqJ3 core)
		{
			this.core = core;
		}

		public virtual bool Gjns(RqtS settings)
		{
			return this.core.Gjns(settings);
		}

		public virtual bool Bjna(zaldaNia.Algorithms.Graph graph, NqCc result, RqtS settings)
		{
			IDataProvider types = graph.ijb7(nhPx.bhPo);
			if (types == null)
			{
				return this.core.Bjna(graph, result, settings);
			}
			if (settings.BjeZ() != 2)
			{
				return this.core.Bjna(graph, result, settings);
			}
			// The core must run first, since the grouping reads and updates the infos it stored in
			// result.
			if (!this.core.Bjna(graph, result, settings))
			{
				return false;
			}
			Aqop aggregation = new Aqop(graph, result);
			gqJh nodes = aggregation.b().Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (node.XApW() != 0)
				{
					BqXD parentInfo = aggregation.c(node);
					Cqsf children = aggregation.f(node);
					Bqwq childrenByType = new Bqwq();
					gqJh childCursor = children.iqsw();
					while (childCursor.vj5N())
					{
						rAp6 child = childCursor.qjnJ;
						BqXD childInfo = aggregation.c(child);
						// Children without info, or whose qqXI flag is set, are skipped, as are
						// those lacking an original node or a type.
						if (childInfo != null && !childInfo.qqXI)
						{
							rAp6 original = aggregation.a(child);
							object type = (original != null) ? types.Get(original) : null;
							if (type != null)
							{
								if (childrenByType.get_Item(type) == null)
								{
									childrenByType.set_Item(type, new Cqsf());
								}
								((Cqsf)childrenByType.get_Item(type)).Add(child);
							}
						}
						childCursor.fj57();
					}
					// With only one type there is nothing to separate, so the children are left as
					// the core placed them.
					if (childrenByType.get_Keys().Count >= 2)
					{
						IIterator typeCursor = mqf8.c<object>(childrenByType.get_Keys());
						while (typeCursor.HasNext())
						{
							Cqsf group = (Cqsf)childrenByType.get_Item(typeCursor.Next());
							BqXD groupInfo = new BqXD(parentInfo, true);
							gqJh groupCursor = group.iqsw();
							while (groupCursor.vj5N())
							{
								rAp6 member = groupCursor.qjnJ;
								rAp6 originalMember = aggregation.a(member);
								if (originalMember != null)
								{
									((BqXD)result.Get(originalMember)).bjnM(groupInfo);
								}
								groupCursor.fj57();
							}
						}
					}
				}
				nodes.fj57();
			}
			aggregation.c();
			return true;
		}

		public override string ToString()
		{
			string prefix = "PartlySeparateTypeAggregation{core=";
			object obj = this.core;
			return prefix + ((obj != null) ? obj.ToString() : null) + "}";
		}
	}
}
