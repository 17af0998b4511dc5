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
			filters = CreateFilters(f);
			reversedEdges = new Phhn();
		}
		private Lqf3 CreateFilters(wl5v options)
		{
			Lqf3 result = new Lqf3();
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
			mapBackup = new Jh3E.Ih3y(A_0);
			if (A_0.ijb7(ElHJ.QlHL) != null)
			{
				keyedMapCopy = new gqDh(uhOT.chOk(), A_0, ElHJ.QlHL);
			}
			IAMR movable = A_0.ijb7(wl5v.Ql5s);
			NqCc movableOverrides = uhOT.chOk();
			if (movable != null)
			{
				A_0.ujeh(DVtq, new MovableElementsMap(movable, movableOverrides));
			}
			if (movable != null)
			{
				fqJR edgeCursor = A_0.Cjbp();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					if (movable.VjEc(edge.Source) || movable.VjEc(edge.Target))
					{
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
				IAMR parentIds = A_0.ijb7(LlQv.ilQE);
				mapBackup.ujeh(LlQv.ilQE, new ParentIdMap(newParents, parentIds));
				IAMR groupIds = A_0.ijb7(LlQv.QlQB);
				mapBackup.ujeh(LlQv.QlQB, new IdOrSelfMap(groupIds));
			}
			IAMR directedness = A_0.ijb7(wl5v.Bl5g);
			if (directedness != null)
			{
				XqXT reversed = uhOT.ahOd();
				fqJR edges = A_0.Cjbp();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (directedness.yjEk(edge) < 0.0)
					{
						A_0.ReverseEdge(edge);
						reversedEdges.Add(edge);
						reversed.EjEg(edge, true);
					}
					edges.fj57();
				}
				mapBackup.ujeh(wl5v.Bl5g, new DirectedFlagMap(directedness));
				if (!reversedEdges.kqOp())
				{
					IAMR sourceMap = A_0.ijb7(Ulh1.ylh9);
					IAMR targetMap = A_0.ijb7(Ulh1.qlhU);
					if (sourceMap != null || targetMap != null)
					{
						mapBackup.ujeh(Ulh1.ylh9, new SourceSideMap(reversed, targetMap, sourceMap));
						mapBackup.ujeh(Ulh1.qlhU, new TargetSideMap(reversed, sourceMap, targetMap));
					}
				}
			}
			uV1w filterCursor = filters.ri();
			while (filterCursor.fh())
			{
				((XVCj)filterCursor.qjo3()).b(A_0);
			}
			if (movable != null)
			{
				A_0.Ijbk(DVtq);
				mapBackup.ujeh(wl5v.Ql5s, new MovableOverrideMap(movableOverrides, movable));
			}
		}

		public virtual bool c()
		{
			for (int i = 0; i < filters.Count; i++)
			{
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
			return filteredNodes != null && filteredNodes.sjEN(A_0) != null;
		}

		public virtual void b(LqyC A_0)
		{
			if (!b())
			{
				return;
			}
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
				A_0.ReverseEdge(edge);
				VlAI.klAQ(A_0.OjLx(edge));
				edges.fj57();
			}
			reversedEdges.Clear();
			filteredNodes = null;
		}

		internal static readonly object jVtV = "FilterManager.NEW_PARENT_ID_DPKEY";
		internal static readonly object DVtq = "FilterManager.MOVABLE_ELEMENTS_DPKEY";

		private sealed class ParentIdMap : tA3v
		{
			private readonly NqCc newParents;
			private readonly IAMR parentIds;

			public ParentIdMap(NqCc f, IAMR g)
			{
				newParents = f;
				parentIds = g;
			}

			public override object sjEN(object f)
			{
				object parent = newParents.sjEN(f);
				if (parent == null)
				{
					return parentIds.sjEN(f);
				}
				return parent;
			}
		}

		private sealed class IdOrSelfMap : tA3v
		{
			private readonly IAMR ids;

			public IdOrSelfMap(IAMR f)
			{
				ids = f;
			}

			public override object sjEN(object f)
			{
				object id = ids == null ? null : ids.sjEN(f);
				if (id == null)
				{
					return f;
				}
				return id;
			}
		}

		private sealed class DirectedFlagMap : tA3v
		{
			private readonly IAMR directedness;

			public DirectedFlagMap(IAMR f)
			{
				directedness = f;
			}

			public override double yjEk(object f)
			{
				return directedness.yjEk(f) != 0.0 ? 1 : 0;
			}
		}

		private sealed class SourceSideMap : tA3v
		{
			private readonly XqXT reversed;
			private readonly IAMR reversedValues;
			private readonly IAMR values;

			public SourceSideMap(XqXT f, IAMR g, IAMR h)
			{
				reversed = f;
				reversedValues = g;
				values = h;
			}

			public override object sjEN(object f)
			{
				if (reversed.VjEc(f))
				{
					if (reversedValues == null)
					{
						return null;
					}
					return reversedValues.sjEN(f);
				}
				return values == null ? null : values.sjEN(f);
			}
		}

		private sealed class TargetSideMap : tA3v
		{
			private readonly XqXT reversed;
			private readonly IAMR reversedValues;
			private readonly IAMR values;

			public TargetSideMap(XqXT f, IAMR g, IAMR h)
			{
				reversed = f;
				reversedValues = g;
				values = h;
			}

			public override object sjEN(object f)
			{
				if (reversed.VjEc(f))
				{
					if (reversedValues == null)
					{
						return null;
					}
					return reversedValues.sjEN(f);
				}
				return values == null ? null : values.sjEN(f);
			}
		}

		private sealed class MovableOverrideMap : tA3v
		{
			private readonly NqCc overrides;
			private readonly IAMR movable;

			public MovableOverrideMap(NqCc f, IAMR g)
			{
				overrides = f;
				movable = g;
			}

			public override bool VjEc(object f)
			{
				if (overrides.sjEN(f) != null)
				{
					return overrides.VjEc(f);
				}
				return movable.VjEc(f);
			}
		}

		private class MovableElementsMap : CAMh, IAMR, FAMG
		{
			private readonly IAMR movable;
			private readonly NqCc overrides;

			internal MovableElementsMap(IAMR f, NqCc g)
			{
				movable = f;
				overrides = g;
			}

			public virtual void Set(object f, object g)
			{
				throw new NotSupportedException();
			}

			public virtual void JjEd(object f, int g)
			{
				throw new NotSupportedException();
			}

			public virtual void qjEx(object f, double g)
			{
				throw new NotSupportedException();
			}

			public virtual void EjEg(object f, bool g)
			{
				overrides.EjEg(f, g);
			}

			public virtual object sjEN(object f)
			{
				throw new NotSupportedException();
			}

			public virtual int FjE7(object f)
			{
				throw new NotSupportedException();
			}

			public virtual double yjEk(object f)
			{
				throw new NotSupportedException();
			}

			public virtual bool VjEc(object f)
			{
				if (overrides.sjEN(f) != null)
				{
					return overrides.VjEc(f);
				}
				return movable.VjEc(f);
			}
		}
	}
}
