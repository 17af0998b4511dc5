/*
 * Keeps, per port candidate, the list of routed paths assigned to it and compares each list's
 * count with the candidate entry's djLR() value. The two-argument methods register and unregister
 * paths, and a candidate's list is created the first time a path is added to it. The query methods
 * walk the entries of the eqUe given to the constructor and split them into candidates still below
 * that value and those that have reached it.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Annotations;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Layout;
using zaldaNia.Layout.HierarchicLayout;
using zaldaNia.Layout.Labeling;
using zaldaNia.Layout.Orthogonal;
using zaldaNia.Layout.Router.Polyline;
using zaldaNia.Layout.Router.VisibilityGraph;
using zaldaNia.Layout.Tree;
using zaldaNia.Utils;

namespace qAP9 {
	internal class BA8j
	{
		private readonly Bqwq pathsByCandidate;
		private eqUe candidates;

		internal BA8j(eqUe portCandidates)
		{
			candidates = portCandidates;
			pathsByCandidate = new Bqwq();
		}

		internal virtual Lqf3 a(LllN candidate)
		{
			return (Lqf3) pathsByCandidate.get_Item(candidate);
		}

		/// <summary>
		/// Lists the candidates still below their value: those with no registered list, or with
		/// fewer paths than djLR(). With djLR() at 2, one path keeps a candidate in the result and
		/// two drop it.
		/// </summary>
		internal virtual IList<object> a()
		{
			Lqf3 result = new Lqf3();
			if (candidates != null)
			{
				IIterator iterator = candidates.PjL3;
				while (iterator.HasNext())
				{
					eqUe.zqUN entry = (eqUe.zqUN) iterator.Next();
					Lqf3 paths = a(entry.OjL9);
					if (paths != null && entry.djLR() <= paths.get_Count())
					{
						continue;
					}
					result.Add(entry.OjL9);
				}
			}
			return result;
		}

		/// <summary>
		/// This is the opposite split to a(), except that a candidate with no list is left out
		/// here.
		/// </summary>
		internal virtual IList<object> b()
		{
			Lqf3 result = new Lqf3();
			if (candidates != null)
			{
				IIterator iterator = candidates.PjL3;
				while (iterator.HasNext())
				{
					eqUe.zqUN entry = (eqUe.zqUN) iterator.Next();
					Lqf3 paths = a(entry.OjL9);
					if (paths == null)
					{
						continue;
					}
					if (entry.djLR() > paths.get_Count())
					{
						continue;
					}
					result.Add(entry.OjL9);
				}
			}
			return result;
		}

		internal virtual void a(zaldaNia.Layout.Router.Polyline.Path path, LllN candidate)
		{
			if (!pathsByCandidate.ContainsKey(candidate))
			{
				return;
			}
			a(candidate).Remove(path);
		}

		internal virtual void b(zaldaNia.Layout.Router.Polyline.Path path, LllN candidate)
		{
			if (!pathsByCandidate.ContainsKey(candidate))
			{
				pathsByCandidate.set_Item(candidate, new Lqf3());
			}
			a(candidate).Add(path);
		}

		/// <summary>
		/// Returns true for a candidate with no list, or when no entry matches it; otherwise it
		/// returns whether its entry's djLR() still exceeds the path count.
		/// </summary>
		internal virtual bool b(LllN candidate)
		{
			if (pathsByCandidate.ContainsKey(candidate) && candidates != null)
			{
				IIterator iterator = candidates.PjL3;
				while (iterator.HasNext())
				{
					eqUe.zqUN entry = (eqUe.zqUN) iterator.Next();
					if ((Object) entry.OjL9 != (Object) candidate)
					{
						continue;
					}
					return entry.djLR() > a(candidate).get_Count();
				}
			}
			return true;
		}
	}
}
