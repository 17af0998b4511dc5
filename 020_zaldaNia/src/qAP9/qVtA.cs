/*
 * Runs a set of filter stages, chosen from option flags, around a layout run on a graph. a(LqyC)
 * prepares the graph before the filters run. It registers replacement data maps through mapBackup,
 * reverses edges with negative directedness, and lets each filter act in order. The other entry
 * points call the filters in reverse order. b(LqyC) tears down in two passes, restores the maps,
 * and turns reversed edges back. All filters share one filteredNodes map, which a(rAp6) queries.
 */
using System;
using System.Collections.Generic;
namespace qAP9
{
	internal class qVtA
	{
		private readonly Lqf3 filters;
		private Jh3E.Ih3y mapBackup;
		private readonly Phhn reversedEdges;
		private NqCc filteredNodes;
		private gqDh keyedMapCopy;
		public qVtA(wl5v f)
		{
			// CreateFilters also creates filteredNodes. That map must exist before any filter is
			// built, because every filter receives it.
			filters = CreateFilters(f);
			reversedEdges = new Phhn();
		}
		private Lqf3 CreateFilters(wl5v options)
		{
			Lqf3 result = new Lqf3();
			// One map is shared by all filters, so a node recorded by any filter answers true in
			// a(rAp6).
			filteredNodes = uhOT.chOk();
			if (options.bYj0())
			{
				result.Add(new IVrH(options, filteredNodes));
			}
			if (options.aYjq())
			{
				result.Add(new CVrZ(options, filteredNodes));
			}
			if (options.HYjU())
			{
				result.Add(new CVnP(options, filteredNodes));
			}
			if (options.fYjm())
			{
				result.Add(new iVLn(options, filteredNodes));
			}
			if (options.eYjH())
			{
				result.Add(new yVrA(options, filteredNodes));
			}
			if (options.gYjR())
			{
				result.Add(new BVtz(options, filteredNodes));
			}
			return result;
		}
		internal virtual Lqf3 a() => filters;

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool b() => !filters.rr();

		public virtual void a(LqyC A_0)
		{
			if (!b())
			{
				return;
			}
			// Replacement maps are registered through mapBackup rather than on A_0 directly.
			// b(LqyC) ends that registration with mapBackup.jY6F.
			mapBackup = new Jh3E.Ih3y(A_0);
			if (A_0.ijb7(ElHJ.QlHL) != null)
			{
				keyedMapCopy = new gqDh(uhOT.chOk(), A_0, ElHJ.QlHL);
			}
			IDataProvider movable = A_0.ijb7(wl5v.Ql5s);
			NqCc movableOverrides = uhOT.chOk();
			if (movable != null)
			{
				// While the filters run, writes of movable flags go into movableOverrides, not
				// into the caller's provider. Reads return an override when one exists and
				// otherwise the original flag.
				A_0.ujeh(DVtq, new MovableElementsMap(movable, movableOverrides));
			}
			if (movable != null)
			{
				fqJR edgeCursor = A_0.Cjbp();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					if (movable.GetBool(edge.Source) || movable.GetBool(edge.Target))
					{
						// Only edges with a movable endpoint get VlAI.KlVH. Without a movable
						// provider, VlAI.blAz is applied to the whole graph.
						VlAI.KlVH(A_0, edge, true);
					}
					edgeCursor.fj57();
				}
			}
			else
			{
				VlAI.blAz(A_0, true);
			}
			if (klQi.LlQM(A_0))
			{
				NqCc newParents = uhOT.chOk();
				A_0.ujeh(jVtV, newParents);
				IDataProvider parentIds = A_0.ijb7(LlQv.ilQE);
				// Parent lookups return a parent assigned through the jVtV map first and fall back
				// to the original parent id. Group ids fall back to the node itself.
				mapBackup.ujeh(LlQv.ilQE, new ParentIdMap(newParents, parentIds));
				IDataProvider groupIds = A_0.ijb7(LlQv.QlQB);
				mapBackup.ujeh(LlQv.QlQB, new IdOrSelfMap(groupIds));
			}
			IDataProvider directedness = A_0.ijb7(wl5v.Bl5g);
			if (directedness != null)
			{
				XqXT reversed = uhOT.ahOd();
				fqJR edges = A_0.Cjbp();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (directedness.GetDouble(edge) < 0.0)
					{
						// Edges with negative directedness are turned around and recorded, so
						// b(LqyC) can turn them back. DirectedFlagMap then reports any nonzero
						// value as 1. For example, -1 becomes 1, because the reversed edge now
						// points the positive way.
						A_0.ReverseEdge(edge);
						reversedEdges.Add(edge);
						reversed.SetBool(edge, true);
					}
					edges.fj57();
				}
				mapBackup.ujeh(wl5v.Bl5g, new DirectedFlagMap(directedness));
				if (!reversedEdges.kqOp())
				{
					IDataProvider sourceMap = A_0.ijb7(Ulh1.ylh9);
					IDataProvider targetMap = A_0.ijb7(Ulh1.qlhU);
					if (sourceMap != null || targetMap != null)
					{
						// For a reversed edge, the source-side data comes from the original
						// target-side map, and the reverse holds for target-side data. Edges that
						// were not reversed read their own map unchanged.
						mapBackup.ujeh(Ulh1.ylh9, new SourceSideMap(reversed, targetMap, sourceMap));
						mapBackup.ujeh(Ulh1.qlhU, new TargetSideMap(reversed, sourceMap, targetMap));
					}
				}
			}
			IIterator filterCursor = filters.ri();
			while (filterCursor.HasNext())
			{
				((XVCj)filterCursor.Next()).b(A_0);
			}
			if (movable != null)
			{
				// The temporary writable map is removed once the filters are done.
				// MovableOverrideMap then exposes the combined movable flags.
				A_0.Ijbk(DVtq);
				mapBackup.ujeh(wl5v.Ql5s, new MovableOverrideMap(movableOverrides, movable));
			}
		}

		public virtual bool c()
		{
			for (int i = 0; i < filters.Count; i++)
			{
				// True as soon as any structure produced by any filter is a vVLZ.
				IList<object> structures = ((XVCj)filters[i]).RVC1;
				for (int j = 0; j < structures.Count; j++)
				{
					if (structures[j] is vVLZ)
					{
						return true;
					}
				}
			}
			return false;
		}

		public virtual void d()
		{
			if (!b())
			{
				return;
			}
			// Filters are visited last to first, undoing the order in which a(LqyC) applied them.
			for (int i = filters.Count - 1; i >= 0; i--)
			{
				((XVCj)filters[i]).d();
			}
		}

		public virtual void a(NqCc A_0)
		{
			if (!b())
			{
				return;
			}
			for (int i = filters.Count - 1; i >= 0; i--)
			{
				((XVCj)filters[i]).a(A_0);
			}
		}

		public virtual void e()
		{
			if (!b())
			{
				return;
			}
			for (int i = filters.Count - 1; i >= 0; i--)
			{
				((XVCj)filters[i]).e();
			}
		}

		public virtual bool a(rAp6 A_0)
		{
			return filteredNodes != null && filteredNodes.Get(A_0) != null;
		}

		public virtual void b(LqyC A_0)
		{
			if (!b())
			{
				return;
			}
			// Every filter runs f in forward order before any AjWK runs in reverse order.
			for (int i = 0; i < filters.Count; i++)
			{
				((XVCj)filters[i]).f();
			}
			for (int i = filters.Count - 1; i >= 0; i--)
			{
				((XVCj)filters[i]).AjWK();
			}
			mapBackup.jY6F();
			if (A_0.ijb7(jVtV) != null)
			{
				A_0.Ijbk(jVtV);
			}
			if (keyedMapCopy != null)
			{
				keyedMapCopy.b();
			}
			fqJR edges = reversedEdges.thhs();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				// Each recorded edge is reversed back before VlAI.klAQ acts on its OjLx result.
				// The list is then cleared so a later teardown does not reverse the edges again.
				A_0.ReverseEdge(edge);
				VlAI.klAQ(A_0.OjLx(edge));
				edges.fj57();
			}
			reversedEdges.Clear();
			// From here on, a(rAp6) returns false for every node.
			filteredNodes = null;
		}

		internal static readonly object jVtV = "FilterManager.NEW_PARENT_ID_DPKEY";
		internal static readonly object DVtq = "FilterManager.MOVABLE_ELEMENTS_DPKEY";

		private sealed class ParentIdMap : DataProviderBase
		{
			private readonly NqCc newParents;
			private readonly IDataProvider parentIds;

			public ParentIdMap(NqCc f, IDataProvider g)
			{
				newParents = f;
				parentIds = g;
			}

			public override object Get(object f)
			{
				object parent = newParents.Get(f);
				if (parent == null)
				{
					return parentIds.Get(f);
				}
				return parent;
			}
		}

		private sealed class IdOrSelfMap : DataProviderBase
		{
			private readonly IDataProvider ids;

			public IdOrSelfMap(IDataProvider f)
			{
				ids = f;
			}

			public override object Get(object f)
			{
				object id = ids == null ? null : ids.Get(f);
				if (id == null)
				{
					return f;
				}
				return id;
			}
		}

		private sealed class DirectedFlagMap : DataProviderBase
		{
			private readonly IDataProvider directedness;

			public DirectedFlagMap(IDataProvider f)
			{
				directedness = f;
			}

			public override double GetDouble(object f)
			{
				return directedness.GetDouble(f) != 0.0 ? 1 : 0;
			}
		}

		private sealed class SourceSideMap : DataProviderBase
		{
			private readonly XqXT reversed;
			private readonly IDataProvider reversedValues;
			private readonly IDataProvider values;

			public SourceSideMap(XqXT f, IDataProvider g, IDataProvider h)
			{
				reversed = f;
				reversedValues = g;
				values = h;
			}

			public override object Get(object f)
			{
				if (reversed.GetBool(f))
				{
					if (reversedValues == null)
					{
						return null;
					}
					return reversedValues.Get(f);
				}
				return values == null ? null : values.Get(f);
			}
		}

		private sealed class TargetSideMap : DataProviderBase
		{
			private readonly XqXT reversed;
			private readonly IDataProvider reversedValues;
			private readonly IDataProvider values;

			public TargetSideMap(XqXT f, IDataProvider g, IDataProvider h)
			{
				reversed = f;
				reversedValues = g;
				values = h;
			}

			public override object Get(object f)
			{
				if (reversed.GetBool(f))
				{
					if (reversedValues == null)
					{
						return null;
					}
					return reversedValues.Get(f);
				}
				return values == null ? null : values.Get(f);
			}
		}

		private sealed class MovableOverrideMap : DataProviderBase
		{
			private readonly NqCc overrides;
			private readonly IDataProvider movable;

			public MovableOverrideMap(NqCc f, IDataProvider g)
			{
				overrides = f;
				movable = g;
			}

			public override bool GetBool(object f)
			{
				if (overrides.Get(f) != null)
				{
					return overrides.GetBool(f);
				}
				return movable.GetBool(f);
			}
		}

		private class MovableElementsMap : CAMh, IDataProvider, IDataAcceptor
		{
			private readonly IDataProvider movable;
			private readonly NqCc overrides;

			internal MovableElementsMap(IDataProvider f, NqCc g)
			{
				movable = f;
				overrides = g;
			}

			public virtual void Set(object f, object g)
			{
				// Only the boolean accessors are supported, and every other accessor throws.
				// Filters may read and write movable flags this way but nothing else.
				throw new NotSupportedException();
			}

			public virtual void SetInt(object f, int g)
			{
				throw new NotSupportedException();
			}

			public virtual void SetDouble(object f, double g)
			{
				throw new NotSupportedException();
			}

			public virtual void SetBool(object f, bool g)
			{
				// Writes never reach the caller's provider, only the overrides map.
				overrides.SetBool(f, g);
			}

			public virtual object Get(object f)
			{
				throw new NotSupportedException();
			}

			public virtual int GetInt(object f)
			{
				throw new NotSupportedException();
			}

			public virtual double GetDouble(object f)
			{
				throw new NotSupportedException();
			}

			public virtual bool GetBool(object f)
			{
				if (overrides.Get(f) != null)
				{
					return overrides.GetBool(f);
				}
				return movable.GetBool(f);
			}
		}
	}
}
