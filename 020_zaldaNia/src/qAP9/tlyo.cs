/*
 * Holds an optional layout algorithm, a placement policy and a root node; zY9c prefers a root set
 * through sY9k over one found from the graph's El8O owner data.
 */
namespace qAP9
{
	using zaldaNia.Algorithms;

	public class tlyo
	{
		private jAYF layoutAlgorithm;
		private rAp6 presetRoot;

		private sbyte placementPolicy = 2;

		public tlyo([CanBeNull] jAYF layoutAlgorithm = null, XlDn a = XlDn.LEAVE_RANK_POLICY)
		{
			placementPolicy = (sbyte)a;
			this.layoutAlgorithm = layoutAlgorithm;
		}

		[CanBeNull]
		public virtual jAYF hY92
		{
			get
			{
				return layoutAlgorithm;
			}
			set
			{
				layoutAlgorithm = value;
			}
		}

		public virtual XlDn LY9N()
		{
			return (XlDn)placementPolicy;
		}

		public virtual void gY97(XlDn a)
		{
			// Any other policy throws and leaves the stored value unchanged.
			switch (a)
			{
				case XlDn.LEAVE_RANK_POLICY:
				case XlDn.ROOTS_ONLY:
				case XlDn.SINKS_ONLY:
				{
					placementPolicy = (sbyte)a;
					break;
				}

				default:
				{
					throw new System.ArgumentException("Unsupported placement policy");
				}
			}
		}

		internal virtual void sY9k(rAp6 a)
		{
			presetRoot = a;
		}

		[CanBeNull]
		public virtual rAp6 zY9c([NotNull] LqyC graph)
		{
			if (presetRoot != null)
			{
				return presetRoot;
			}
			IDataProvider startData = graph.ijb7(rlDQ.El8O);
			if (startData == null)
			{
				return null;
			}
			rAp6 root = null;
			fqJR portCandidates = graph.Cjbp();
			// the root is the single unowned node that is connected to this instance
			for (;portCandidates.vj5N(); portCandidates.fj57())
			{
				Edge e = portCandidates.SjnK;
				rAp6 n1 = e.Source;
				rAp6 n2 = e.Target;
				System.Object owner1 = startData.Get(n1);
				System.Object owner2 = startData.Get(n2);
				rAp6 candidate = null;
				if (owner1 == this)
				{
					candidate = n2;
				}
				else if (owner2 == this)
				{
					candidate = n1;
				}

				// A candidate that has any owner is skipped. A second distinct candidate makes the
				// root ambiguous and returns null, and null also comes back when no edge touches a
				// node owned by this instance.
				if (candidate == null || startData.Get(candidate) != null)
				{
					continue;
				}
				if (root == null)
				{
					root = candidate;
				}
				else if (root != candidate)
				{
					return null;
				}
			}
			return root;
		}
	}

}
