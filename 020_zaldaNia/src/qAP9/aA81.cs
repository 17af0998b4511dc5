/*
 * Groups edges that share a source node and the first id from their edge data, and lets the edges
 * of a group share entrances and a common value while they are routed. When grouping is enabled,
 * Initialize builds the groups and wraps each grouped edge's descriptor so that ljNy and OjNS act
 * on the group's maxValue. yjNe computes that value and seeds each group's entrances from existing
 * paths. EjN2 selects currentGroup for the edge c.RYh1(), and QjNc, cjNi and ajNb then use it. Two
 * maps link entrance copies to their originals and paths to the copies they hold; gjNd puts
 * originals back into paths and merges paths that share a first entrance.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
	internal class aA81 : qAoN
	{
		/// <summary>
		/// Maps each entrance copy made in ShareGroupEntrances to the entrance it was copied from.
		/// </summary>
		private readonly Bqwq originalEntrances;

		/// <summary>
		/// Maps a path to the list of copies CollectPathEntrances found in it, so
		/// RestoreOriginalEntrances can swap them back.
		/// </summary>
		private readonly Bqwq copiedEntrancesByPath;

		private EdgeGroup currentGroup;

		private EdgeGroup previousGroup;

		private bool groupingEnabled;

		/// <summary>
		/// Maps each grouped edge to its EdgeGroup; edges without group ids have no entry.
		/// </summary>
		private XqXT edgeGroups;

		public aA81()
		{
			originalEntrances = new Bqwq();
			copiedEntrancesByPath = new Bqwq();
		}

		protected internal override void Initialize(QlNU c)
		{
			base.Initialize(c);
			// When this flag is false no grouping state is built, and the other overrides skip
			// their group work.
			groupingEnabled = c.Hjkq().i();
			if (groupingEnabled)
			{
				edgeGroups = uhOT.ahOd();
				InitializeGroups();
			}
		}

		protected internal override void ajeM()
		{
			if (groupingEnabled)
			{
				// Drops the copy maps and group references so nothing carries over to a later
				// Initialize.
				ClearCaches();
				edgeGroups = null;
				previousGroup = null;
				currentGroup = null;
			}
			base.ajeM();
		}

		private void InitializeGroups()
		{
			var graph = XjNv().XjKM;
			var groups = new Bqwq();
			var edgeData = XjNv().Hjkq();
			for (var cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				var edge = cursor.SjnK;
				var groupIds = edgeData.i(edge);
				if (groupIds == null || groupIds.f())
				{
					continue;
				}
				// Groups are keyed by source node and first group id, so this probe is swapped for
				// the stored group when an equal one exists; two edges from one node with the same
				// first id land in one group.
				var group = new EdgeGroup(edge.Source, groupIds.a(), false);
				if (groups.ContainsKey(group))
				{
					group = (EdgeGroup)groups[group];
				}
				else
				{
					groups[group] = group;
				}
				group.edges.Add(edge);
				edgeGroups.Set(edge, group);
			}
			// Wrapping happens in a second pass because the GroupedEdgeDescriptor constructor
			// looks up the edge's group in edgeGroups, which must hold it by then.
			for (var cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				var edge = cursor.SjnK;
				var descriptor = XjNv().AjcI.Ljk0(edge);
				if (edgeGroups.Get(edge) != null)
				{
					edgeData.b(edge, new GroupedEdgeDescriptor(this, descriptor, edge));
				}
			}
		}

		protected internal override void yjNe(DlNB c)
		{
			base.yjNe(c);
			if (!groupingEnabled)
			{
				return;
			}
			var context = XjNv();
			var graph = context.XjKM;
			if (edgeGroups == null)
			{
				return;
			}
			// Each group touched by an edge of c is listed once, in first-seen order.
			var seenGroups = new oqwb();
			var groups = new Lqf3(2);
			for (var cursor = c.cjbJ(); cursor.vj5N(); cursor.fj57())
			{
				var edgeGroup = (EdgeGroup)edgeGroups.Get(cursor.SjnK);
				if (edgeGroup != null && seenGroups.Add(edgeGroup))
				{
					groups.Add(edgeGroup);
				}
			}
			IIterator iterator = groups.ri();
			while (iterator.HasNext())
			{
				var group = (EdgeGroup)iterator.Next();
				// The processed flag makes any later call skip a group whose value and entrances
				// are already set.
				if (group.processed)
				{
					continue;
				}
				double maxValue = 0.0;
				for (var i = 0; i < group.edges.Count; i++)
				{
					var edge = (zaldaNia.Algorithms.Edge)group.edges[i];
					// The cast relies on InitializeGroups having wrapped the descriptor of every
					// grouped edge; the inner descriptor supplies the edge's own value.
					var descriptor = ((GroupedEdgeDescriptor)context.AjcI.Ljk0(edge)).inner;
					maxValue = System.Math.Max(maxValue, descriptor.ljNy());
				}
				// The group value is the maximum over its edges, floored at zero: edges giving 2.0
				// and 3.5 leave 3.5 for every edge of the group.
				group.maxValue = maxValue;
				for (var i = 0; i < group.edges.Count; i++)
				{
					var edge = (zaldaNia.Algorithms.Edge)group.edges[i];
					if (context.AjcI.Ujks(edge, graph))
					{
						continue;
					}
					var edgeInfo = c.UYh5().wYhr(edge);
					if (edgeInfo == null || edgeInfo.blbW == null)
					{
						continue;
					}
					var entrances = edgeInfo.blbW.uYlJ();
					for (var j = 0; j < entrances.a(); j++)
					{
						var entrance = (JleK)entrances.b(j);
						// Entrances whose cell touches the edge's target node are left out, so the
						// group only collects entrances away from the target.
						if (!TouchesNode(entrance.HYAt, edge.Target))
						{
							group.AddEntrance(entrance);
						}
					}
				}
				group.processed = true;
			}
		}

		protected internal override void EjN2(DlNB c)
		{
			base.EjN2(c);
			if (!groupingEnabled)
			{
				return;
			}
			// currentGroup is null when the edge has no group, which turns off QjNc, cjNi and ajNb
			// for it.
			currentGroup = (EdgeGroup)edgeGroups.Get(c.RYh1());
			// The copy maps are cleared only when the group changes, so consecutive edges of one
			// group keep sharing copies while a new group starts empty.
			if (previousGroup == null || !previousGroup.Equals(currentGroup))
			{
				ClearCaches();
			}
			previousGroup = currentGroup;
		}

		private void ClearCaches()
		{
			originalEntrances.Clear();
			copiedEntrancesByPath.Clear();
		}

		protected internal override void QjNc(DlNB c)
		{
			if (groupingEnabled && currentGroup != null)
			{
				ShareGroupEntrances(c);
			}
		}

		protected internal override void gjNd(DlNB c)
		{
			if (!groupingEnabled)
			{
				return;
			}
			// Order matters: originals go back into the paths first, then take over the intervals
			// of their copies, and only then are paths merged.
			var list = GetGroups(c);
			RestoreOriginalEntrances(list);
			UpdateOriginalEntrances(list);
			MergeSharedPaths(c, list);
		}

		private System.Collections.Generic.IList<object> GetGroups(DlNB context)
		{
			System.Collections.Generic.ISet<object> seenGroups = new oqwb();
			var groups = new Lqf3(2);
			for (var cursor = context.cjbJ(); cursor.vj5N(); cursor.fj57())
			{
				var edge = cursor.SjnK;
				if (edgeGroups != null && edgeGroups.Get(edge) != null && mqf8.a<object>(seenGroups, edgeGroups.Get(edge)))
				{
					groups.Add(edgeGroups.Get(edge));
				}
			}
			return groups;
		}

		private void RestoreOriginalEntrances(System.Collections.Generic.IList<object> groups)
		{
			IIterator iterator = mqf8.c<object>(groups);
			while (iterator.HasNext())
			{
				var group = (EdgeGroup)iterator.Next();
				for (var i = 0; i < group.edges.Count; i++)
				{
					var edge = (zaldaNia.Algorithms.Edge)group.edges[i];
					var path = HjNB.wYhY.oYly(edge);
					// Only paths that hold recorded copies need restoring.
					if (path == null || !copiedEntrancesByPath.ContainsKey(path))
					{
						continue;
					}
					IIterator copies = mqf8.c<object>((System.Collections.Generic.IList<object>)copiedEntrancesByPath[path]);
					while (copies.HasNext())
					{
						var copy = (JleK)copies.Next();
						var original = (JleK)originalEntrances[copy];
						// The original replaces the copy at the same index, and the following
						// entry, if any, is relinked to it with BYAa.
						var index = path.TYlr(copy);
						path.uYlC(index, original);
						if (path.bjxM() > index + 1)
						{
							path.nYlK(index + 1).BYAa(original);
						}
					}
				}
			}
		}

		private void UpdateOriginalEntrances(System.Collections.Generic.IList<object> groups)
		{
			IIterator iterator = mqf8.c<object>(groups);
			while (iterator.HasNext())
			{
				var entrances = ((EdgeGroup)iterator.Next()).entrances;
				if (mqf8.b<object>(entrances))
				{
					continue;
				}
				IIterator entranceIterator = mqf8.c<object>(entrances);
				while (entranceIterator.HasNext())
				{
					var entrance = (JleK)entranceIterator.Next();
					// Only copies have an entry here; the original takes over the interval the
					// copy was given, so the restored paths keep the shared interval.
					if (originalEntrances.ContainsKey(entrance))
					{
						((JleK)originalEntrances[entrance]).EYAI(entrance.PYA8());
					}
				}
			}
		}

		private void MergeSharedPaths(DlNB context, System.Collections.Generic.IList<object> groups)
		{
			var grid = XjNv().AjcI.mjkI;
			IIterator iterator = mqf8.c<object>(groups);
			while (iterator.HasNext())
			{
				var group = (EdgeGroup)iterator.Next();
				var paths = new Lqf3(group.edges.Count);
				for (var i = 0; i < group.edges.Count; i++)
				{
					var edge = (zaldaNia.Algorithms.Edge)group.edges[i];
					var path = context.wYhY.oYly(edge);
					// When the context has no path for the edge, UYh5().hja6 is asked for one;
					// edges with neither are left out of merging.
					if (path == null)
					{
						path = context.UYh5().hja6(edge);
					}
					if (path != null)
					{
						paths.Add(new EdgePath(this, edge, path));
					}
				}
				while (!paths.rr())
				{
					// Each pass takes the first remaining path's first entrance and gathers every
					// path that starts there.
					JleK first = null;
					var edgeInfos = new Lqf3(paths.Count);
					var sharingPaths = new Lqf3(paths.Count);
					for (var i = 0; i < paths.Count; i++)
					{
						var edgePath = (EdgePath)paths[i];
						var entrance = edgePath.path.nYlK(0);
						if (first == null)
						{
							first = entrance;
							sharingPaths.Add(edgePath);
							edgeInfos.Add(context.UYh5().wYhr(edgePath.edge));
						}
						else if (first.Equals(entrance)
							|| (first.HYAt.Equals(entrance.HYAt)
								&& first.VYAw() == entrance.VYAw()
								&& (first.VYAw() == null || first.PYA8().rYl0(entrance.PYA8()))))
						{
							// A path matches when its first entrance is equal, or sits in the same
							// cell with the same VYAw() and, when that is not null, intervals that
							// rYl0 accepts.
							edgeInfos.Add(context.UYh5().wYhr(edgePath.edge));
							sharingPaths.Add(edgePath);
						}
					}
					// Only two or more paths with a shared start are handed to eAyZ, starting at
					// index 0 with the grid; each step may return further items, which are
					// appended to the queue.
					if (edgeInfos.Count > 1)
					{
						var queue = new qqOh();
						queue.Add(new eAyZ(edgeInfos, 0, grid));
						while (!queue.kqOp())
						{
							qqOh next = ((eAyZ)queue.a(0)).b();
							if (next.Count > 0)
							{
								queue.sqOo(next);
							}
						}
					}
					// The first path always joins sharingPaths, so the list is cleared when every
					// path matched and otherwise rw receives at least that path.
					if (paths.Count != sharingPaths.Count)
					{
						paths.rw(sharingPaths);
					}
					else
					{
						paths.Clear();
					}
				}
			}
		}

		protected internal override double cjNi(JleK c)
		{
			// Entrances outside the current group's set cost the single-side port penalty while
			// gYh9().ljkR() holds and the group has entrances; otherwise there is no extra cost.
			if (currentGroup != null && HjNB.gYh9().ljkR() && !mqf8.b<object>(currentGroup.entrances) && !currentGroup.entranceSet.Contains(c))
			{
				return HjNB.NYh0().xj7x.GetSingleSidePortPenalty();
			}
			return 0.0;
		}

		protected internal override void ajNb(System.Collections.Generic.IList<object> c)
		{
			if (!groupingEnabled || currentGroup == null)
			{
				return;
			}
			// Group entrances are offered only when the source obstacle's tYlv() is the routed
			// edge's source node.
			if (HjNB.gYh9().Xj78.tYlv() != HjNB.RYh1().Source)
			{
				return;
			}
			IIterator iterator = mqf8.c<object>(currentGroup.entrances);
			while (iterator.HasNext())
			{
				var entrance = (JleK)iterator.Next();
				// Each offered entrance is first marked with kYVl(false); entrances whose cell
				// passes yYhN and fails wYhE are not offered.
				if (!HjNB.yYhN(entrance.HYAt) || HjNB.wYhE(entrance.HYAt))
				{
					entrance.kYVl(false);
					c.Add(entrance);
				}
			}
		}

		private void ShareGroupEntrances(DlNB context)
		{
			var path = context.wYhY.oYly(context.RYh1());
			if (path == null)
			{
				return;
			}
			var entrances = new Lqf3(path.bjxM());
			var pathEntrances = new Bqwq();
			CollectPathEntrances(context, entrances, pathEntrances);
			for (var i = 0; i < entrances.Count; i++)
			{
				var entrance = (JleK)entrances[i];
				var pathEntrance = (JleK)pathEntrances[entrance];
				// The interval the edge info holds for this entrance decides whether the group
				// gets the path entry itself or a copy carrying that interval.
				var interval = FindEntranceInfo(context.RYh1(), path, pathEntrance).PYA8();
				if (interval != null && !interval.rYl0(pathEntrance.PYA8()))
				{
					// The copy keeps the original as its value in originalEntrances and takes the
					// place of the path entry in the group.
					var copy = new JleK(entrance);
					copy.EYAI(interval);
					originalEntrances[copy] = entrance;
					currentGroup.RemoveEntrance(pathEntrance);
					currentGroup.AddEntrance(copy);
				}
				else
				{
					currentGroup.AddEntrance(pathEntrance);
				}
			}
		}

		private ulb3 FindEntranceInfo(zaldaNia.Algorithms.Edge edge, zaldaNia.Layout.Router.Polyline.Path path, JleK entrance)
		{
			var edgeInfo = HjNB.UYh5().wYhr(edge);
			// When the edge info knows the entrance directly its entry is returned; otherwise a
			// copy recorded for this path with that original is tried, and null results when none
			// matches.
			var info = edgeInfo.kYqD(entrance);
			if (info != null)
			{
				return info;
			}
			IIterator iterator = mqf8.c<object>((System.Collections.Generic.IList<object>)copiedEntrancesByPath[path]);
			while (iterator.HasNext())
			{
				var copy = (JleK)iterator.Next();
				if (originalEntrances[copy].Equals(entrance))
				{
					return edgeInfo.kYqD(copy);
				}
			}
			return null;
		}

		private void CollectPathEntrances(DlNB context, System.Collections.Generic.IList<object> entrances, Bqwq pathEntrances)
		{
			var path = context.wYhY.oYly(context.RYh1());
			if (path == null)
			{
				return;
			}
			for (int i = 0, count = path.bjxM(); i < count; i++)
			{
				var entrance = path.nYlK(i);
				// DYAz(0.0) is reset on every entry, including the ones skipped below.
				entrance.DYAz(0.0);
				var cell = entrance.HYAt;
				if (context.wYhE(cell) || context.yYhN(cell))
				{
					continue;
				}
				// Copies are mapped back to their originals: entrances receives the original, and
				// pathEntrances maps it to the entry actually in the path.
				var original = originalEntrances.ContainsKey(entrance) ? (JleK)originalEntrances[entrance] : entrance;
				if (entrance != original)
				{
					var copies = (System.Collections.Generic.IList<object>)copiedEntrancesByPath[path];
					if (copies == null)
					{
						copies = new Lqf3(3);
						copiedEntrancesByPath[path] = copies;
					}
					copies.Add(entrance);
				}
				pathEntrances[original] = entrance;
				entrances.Add(original);
			}
		}

		private bool TouchesNode(wlMu cell, rAp6 node)
		{
			// A null list from wlMu.a or wlMu.b counts as not touching.
			var list = wlMu.a(cell);
			if (list != null && list.Contains(node))
			{
				return true;
			}
			return wlMu.b(cell)?.Contains(node) == true;
		}

		/// <summary>
		/// Groups are equal when source, group id and target flag match, which lets
		/// InitializeGroups find an existing group with a fresh probe object; the hash code
		/// combines the same three fields.
		/// </summary>
		internal sealed class EdgeGroup
		{
			private readonly rAp6 source;

			private readonly object groupId;

			private readonly bool isTargetGroup;

			internal readonly Lqf3 edges;

			internal readonly oqwb entranceSet;

			internal readonly System.Collections.Generic.IList<object> entrances;

			internal bool processed;

			internal double maxValue;

			internal EdgeGroup(rAp6 c, object d, bool e)
			{
				source = c;
				groupId = d;
				isTargetGroup = e;
				edges = new Lqf3(5);
				entranceSet = new oqwb();
				entrances = new qqOh();
			}

			/// <summary>
			/// Entrances with a null PYA8() are refused; entranceSet rejects duplicates while
			/// entrances keeps insertion order.
			/// </summary>
			public bool AddEntrance(JleK entrance)
			{
				if (entrance.PYA8() == null)
				{
					return false;
				}
				var flag = entranceSet.Add(entrance);
				if (flag)
				{
					entrances.Add(entrance);
				}
				return flag;
			}

			public bool RemoveEntrance(JleK entrance)
			{
				var flag = entranceSet.Remove(entrance);
				if (flag)
				{
					entrances.Remove(entrance);
				}
				return flag;
			}

			public Lqf3 Edges
			{
				get { return edges; }
			}

			public override bool Equals(object c)
			{
				if (this == c)
				{
					return true;
				}
				if (c == null || GetType() != c.GetType())
				{
					return false;
				}
				var other = (EdgeGroup)c;
				if (isTargetGroup != other.isTargetGroup)
				{
					return false;
				}
				if (groupId != null ? !groupId.Equals(other.groupId) : other.groupId != null)
				{
					return false;
				}
				return source != null ? source.Equals(other.source) : other.source == null;
			}

			public override int GetHashCode()
			{
				var i = source != null ? source.GetHashCode() : 0;
				i = 31 * i + (groupId != null ? groupId.GetHashCode() : 0);
				return 31 * i + (isTargetGroup ? 1 : 0);
			}
		}

		/// <summary>
		/// Every member delegates to the wrapped descriptor except ljNy and OjNS, which read and
		/// write the group's maxValue, so setting the value through one edge changes it for all
		/// edges in its group.
		/// </summary>
		private class GroupedEdgeDescriptor : qAKz
		{
			internal readonly qAKz inner;

			private readonly EdgeGroup edgeGroup;

			private readonly aA81 owner;

			internal GroupedEdgeDescriptor(aA81 c, qAKz d, zaldaNia.Algorithms.Edge e)
			{
				owner = c;
				inner = d;
				edgeGroup = (EdgeGroup)owner.edgeGroups.Get(e);
			}

			public override double ljNy()
			{
				return edgeGroup.maxValue;
			}

			public override void OjNS(double c)
			{
				edgeGroup.maxValue = c;
			}

			public override double ajN4()
			{
				return inner.ajN4();
			}

			public override void IjNQ(double c)
			{
				inner.IjNQ(c);
			}

			public override double KjNz()
			{
				return inner.KjNz();
			}

			public override void wj7H(double c)
			{
				inner.wj7H(c);
			}

			public override double wj7A()
			{
				return inner.wj7A();
			}

			public override void xj7V(double c)
			{
				inner.xj7V(c);
			}

			public override Rl6M Vj7q()
			{
				return inner.Vj7q();
			}

			public override void yj7l(Rl6M c)
			{
				inner.yj7l(c);
			}

			public override EdgeRouteStyle Wj7h()
			{
				return inner.Wj7h();
			}

			public override void vj7R(EdgeRouteStyle c)
			{
				inner.vj7R(c);
			}

			public override bool Wj7u()
			{
				return inner.Wj7u();
			}

			public override void Rj73(bool c)
			{
				inner.Rj73(c);
			}

			public override bool Aj7O()
			{
				return inner.Aj7O();
			}

			public override void aj71(bool c)
			{
				inner.aj71(c);
			}

			public override double wj7m()
			{
				return inner.wj7m();
			}

			public override void ij7p(double c)
			{
				inner.ij7p(c);
			}

			public override hqQR Fj7E()
			{
				return inner.Fj7E();
			}

			public override void aj7e(hqQR c)
			{
				inner.aj7e(c);
			}

			public override hqQR Tj72()
			{
				return inner.Tj72();
			}

			public override void lj7b(hqQR c)
			{
				inner.lj7b(c);
			}

			public override Il6E Bj7v()
			{
				return inner.Bj7v();
			}

			public override void Ij7B(Il6E c)
			{
				inner.Ij7B(c);
			}

			public override double Sj7G()
			{
				return inner.Sj7G();
			}

			public override void xj7P(double c)
			{
				inner.xj7P(c);
			}

			public override double Uj7j()
			{
				return inner.Uj7j();
			}

			public override void oj7Y(double c)
			{
				inner.oj7Y(c);
			}

			public override PenaltySettings Rj79()
			{
				return inner.xj7x;
			}

			public override void Qj7U(PenaltySettings c)
			{
				inner.xj7x = c;
			}

			public override bool xj7F()
			{
				return inner.xj7F();
			}

			public override void oj7T(bool c)
			{
				inner.oj7T(c);
			}

			public override System.Collections.Generic.IList<object> Kj70()
			{
				return inner.Ej75;
			}

			public override void Tj76(System.Collections.Generic.IList<object> c)
			{
				inner.Ej75 = c;
			}
		}

		/// <summary>
		/// Pairs an edge with its path for MergeSharedPaths.
		/// </summary>
		private class EdgePath
		{
			internal zaldaNia.Algorithms.Edge edge;

			internal zaldaNia.Layout.Router.Polyline.Path path;

			private readonly aA81 owner;

			public EdgePath(aA81 c, zaldaNia.Algorithms.Edge d, zaldaNia.Layout.Router.Polyline.Path e)
			{
				owner = c;
				edge = d;
				path = e;
			}
		}
	}
}
