/*
 * Adjusts edge routing for edges whose PlTG data has Bj7v() equal to Il6E.XlJ0. vjML checks the
 * selection for such an edge; if it finds one, it sets the base flags and puts in group providers
 * that read QjzK and vjzt from the edge data. a(graph, edgeDataProvider) and tjMn record
 * replacement PlTG values in edgeDataOverrides for some edges, and OverridingEdgeDataProvider
 * serves those ahead of the normal data. fjMD puts back the group providers saved by vjML and
 * releases the override map. vjML must run first, because edgeData, which the providers, ejMs and
 * tjMn all read, is only set there.
 */
using System;

namespace qAP9
{
	internal class lA2q : qAEz
	{
		private readonly SlTt settings;

		/// <summary>
		/// Read from the graph under SlTt.XlTn in vjML and null before that; the nested group
		/// providers read it each time they are asked, so they see whatever it holds at that
		/// moment.
		/// </summary>
		private IDataProvider edgeData;

		/// <summary>
		/// The provider held under Ulh1.ylh9 before vjML replaced it, kept so fjMD can put it back;
		/// null when the graph had none.
		/// </summary>
		private IDataProvider previousSourceGroups;

		private IDataProvider previousTargetGroups;

		/// <summary>
		/// Per-edge replacement data, created by graph.Cjb0() the first time an edge needs one and
		/// null while no edge has been overridden; fjMD passes it to graph.Fjbv.
		/// </summary>
		private XqXT edgeDataOverrides;

		internal lA2q(SlTt settings)
		{
			this.settings = settings;
		}

		/// <summary>
		/// Returns true only if at least one selected edge has data whose Bj7v() is Il6E.XlJ0. The
		/// base flags and xAe1 are set before that test, so they stay set even when it returns
		/// false.
		/// </summary>
		protected override bool vjML(LqyC graph, jAYF layout, IDataProvider selection)
		{
			base.dAeP = true;
			base.aAeG = true;
			base.GAe3 = false;
			base.HAeY = false;
			base.KAej = true;
			if (!this.settings.Mjzf())
			{
				base.xAe1 = 0.0;
			}
			else
			{
				base.xAe1 = this.settings.Xjgu();
				base.SAeO = this.settings.ojz8().ag();
			}
			// The scan stops at the first qualifying selected edge; edges without data never
			// qualify.
			bool onlyTemp = false;
			this.edgeData = graph.ijb7(SlTt.XlTn);
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (selection.GetBool(edge))
				{
					PlTG data = (PlTG)this.edgeData.Get(edge);
					if (data != null && data.Bj7v() == Il6E.XlJ0)
					{
						onlyTemp = true;
						break;
					}
				}
				cursor.fj57();
			}
			// On false the group providers are left untouched and nothing is saved.
			if (!onlyTemp)
			{
				return false;
			}
			// Each existing provider is saved before its replacement goes in, so fjMD can restore
			// it.
			this.previousSourceGroups = graph.ijb7(Ulh1.ylh9);
			graph.ujeh(Ulh1.ylh9, new lA2q.SourceGroupProvider(this));
			this.previousTargetGroups = graph.ijb7(Ulh1.qlhU);
			graph.ujeh(Ulh1.qlhU, new lA2q.TargetGroupProvider(this));
			return true;
		}

		/// <summary>
		/// Runs the other a overload over the edges EdgeFilter accepts. Each accepted edge that the
		/// returned provider reports false for gets an override copy of its data with true as the
		/// second constructor argument.
		/// </summary>
		internal virtual void a(LqyC graph, IDataProvider edgeDataProvider)
		{
			this.edgeDataOverrides = null;
			IDataProvider baseSelection = graph.ijb7(this.settings.PjkK);
			IDataProvider filter = new lA2q.EdgeFilter(this, baseSelection, edgeDataProvider);
			IDataProvider routed = this.a(graph, this.settings, filter);
			if (routed != null)
			{
				fqJR cursor = graph.Cjbp();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					if (filter.GetBool(edge))
					{
						PlTG data = (PlTG)edgeDataProvider.Get(edge);
						if (data == null)
						{
							// An accepted edge without data gets a new PlTG built from a fresh
							// object, so the copy below has fields to read.
							data = new PlTG(new object());
						}
						if (!routed.GetBool(edge))
						{
							if (this.edgeDataOverrides == null)
							{
								this.edgeDataOverrides = graph.Cjb0();
							}
							// The copy keeps FjzW, QjzK and vjzt and passes true as its second
							// argument.
							PlTG marked = new PlTG(data.FjzW, true, data.QjzK, data.vjzt);
							this.edgeDataOverrides.Set(edge, marked);
						}
					}
					cursor.fj57();
				}
			}
			// The overriding provider is put in only when at least one edge was overridden; other
			// edges still read from edgeDataProvider.
			if (this.edgeDataOverrides != null)
			{
				graph.ujeh(SlTt.XlTn, new lA2q.OverridingEdgeDataProvider(this, edgeDataProvider));
			}
		}

		/// <summary>
		/// The base cleanup runs first. Then each group key either gets its saved provider back or,
		/// when none was saved, is cleared with Ijbk.
		/// </summary>
		public override void fjMD(LqyC graph)
		{
			base.fjMD(graph);
			if (this.previousSourceGroups != null)
			{
				graph.ujeh(Ulh1.ylh9, this.previousSourceGroups);
			}
			else
			{
				graph.Ijbk(Ulh1.ylh9);
			}
			this.previousSourceGroups = null;
			if (this.previousTargetGroups != null)
			{
				graph.ujeh(Ulh1.qlhU, this.previousTargetGroups);
			}
			else
			{
				graph.Ijbk(Ulh1.qlhU);
			}
			this.previousTargetGroups = null;
			if (this.edgeDataOverrides != null)
			{
				graph.Fjbv(this.edgeDataOverrides);
				// Clearing the field after release keeps a second fjMD call from passing the same
				// map to Fjbv again.
				this.edgeDataOverrides = null;
			}
		}

		protected override double br()
		{
			return this.settings.sjzy();
		}

		/// <summary>
		/// For each component from lAb4.a, edges whose settings report c() false are split by b()
		/// into two lists for the three-argument a. If that gives a non-null result whose rr() is
		/// false, every edge from ri() gets an override PlTG with a new object and true, keeping
		/// QjzK, vjzt and Bj7v() from its original data when it has any.
		/// </summary>
		protected override void tjMn(LqyC graph)
		{
			lAb4.CAip[] components = lAb4.a(graph, graph.Cjbp(), this.edgeData);
			for (int num = 0; num < components.Length; num++)
			{
				lAb4.CAip component = components[num];
				Phhn unmarkedEdges = new Phhn();
				Phhn markedEdges = new Phhn();
				fqJR cursor = component.e();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					AAEX edgeSettings = this.PjMr(edge);
					if (!edgeSettings.c())
					{
						if (!edgeSettings.b())
						{
							unmarkedEdges.Add(edge);
						}
						else
						{
							markedEdges.Add(edge);
						}
					}
					cursor.fj57();
				}
				oqwb result = this.a(graph, unmarkedEdges, markedEdges);
				if (result == null || result.rr())
				{
					continue;
				}
				if (this.edgeDataOverrides == null)
				{
					this.edgeDataOverrides = graph.Cjb0();
				}
				IIterator routedEdges = result.ri();
				while (routedEdges.HasNext())
				{
					zaldaNia.Algorithms.Edge routedEdge = (zaldaNia.Algorithms.Edge)routedEdges.Next();
					PlTG marked;
					if (this.edgeData.Get(routedEdge) == null)
					{
						marked = new PlTG(new object(), true);
					}
					else
					{
						PlTG original = (PlTG)this.edgeData.Get(routedEdge);
						marked = new PlTG(new object(), true, original.QjzK, original.vjzt, original.Bj7v());
					}
					this.edgeDataOverrides.Set(routedEdge, marked);
				}
			}
		}

		/// <summary>
		/// Two edges match only when both have data and their FjzW values are equal by Equals or
		/// both null. For example, two edges with the same FjzW object match, while one null and
		/// one set do not. A missing edgeData or missing data on either edge gives false.
		/// </summary>
		protected override bool ejMs(zaldaNia.Algorithms.Edge first, zaldaNia.Algorithms.Edge second)
		{
			if (this.edgeData != null)
			{
				PlTG secondData;
				PlTG firstData;
				if (((firstData = (PlTG)this.edgeData.Get(first)) != null && (secondData = (PlTG)this.edgeData.Get(second)) != null) 
					&& (firstData.FjzW != null && firstData.FjzW.Equals(secondData.FjzW) || firstData.FjzW == null && secondData.FjzW == null))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only b2Value and byValue come from settings; every other cost keeps its RoutingCosts
		/// default.
		/// </summary>
		protected override AAEX BjMa(IDataProvider selection, zaldaNia.Algorithms.Edge edge)
		{
			lA2q.RoutingCosts costs = new lA2q.RoutingCosts(selection.GetBool(edge));
			costs.b2Value = settings.bjtB();
			costs.byValue = settings.IjzQ();
			return costs;
		}

		private sealed class SourceGroupProvider : DataProviderBase
		{
			private readonly lA2q owner;

			public SourceGroupProvider(lA2q owner)
			{
				this.owner = owner;
			}

			public override object Get(object item)
			{
				// Yields null for an edge with no data.
				PlTG o = (PlTG)this.owner.edgeData.Get(item);
				object result = o?.QjzK;
				return result;
			}
		}

		private sealed class TargetGroupProvider : DataProviderBase
		{
			private readonly lA2q owner;

			public TargetGroupProvider(lA2q owner)
			{
				this.owner = owner;
			}

			public override object Get(object item)
			{
				PlTG o = (PlTG)this.owner.edgeData.Get(item);
				object result = o?.vjzt;
				return result;
			}
		}

		private sealed class EdgeFilter : DataProviderBase
		{
			private readonly IDataProvider baseSelection;

			private readonly IDataProvider edgeData;

			private readonly lA2q owner;

			public EdgeFilter(lA2q owner, IDataProvider baseSelection, IDataProvider edgeData)
			{
				this.owner = owner;
				this.baseSelection = baseSelection;
				this.edgeData = edgeData;
			}

			/// <summary>
			/// Accepts an edge only when settings.WjzD approves it against the base selection and
			/// its data, if any, has XjIk false.
			/// </summary>
			public override bool GetBool(object item)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)item;
				if (this.owner.settings.WjzD(edge, this.baseSelection))
				{
					if (this.edgeData.Get(edge) != null)
					{
						return !((PlTG)this.edgeData.Get(edge)).XjIk;
					}
					return true;
				}
				return false;
			}
		}

		private sealed class OverridingEdgeDataProvider : DataProviderBase
		{
			private readonly IDataProvider fallback;

			private readonly lA2q owner;

			public OverridingEdgeDataProvider(lA2q owner, IDataProvider fallback)
			{
				this.owner = owner;
				this.fallback = fallback;
			}

			public override object Get(object item)
			{
				// An override wins whenever its value is non-null; otherwise the fallback provider
				// answers.
				if (this.owner.edgeDataOverrides.Get(item) != null)
				{
					return this.owner.edgeDataOverrides.Get(item);
				}
				return this.fallback.Get(item);
			}
		}

		/// <summary>
		/// Holds fixed cost values. Only byValue and b2Value can be set by the owner, b3 returns
		/// the same value as b2, and kjMC and cb are always false.
		/// </summary>
		private class RoutingCosts : AAEX
		{
			private double bwValue = 10.0;

			private double bxValue = 10.0;

			internal double byValue = 3.0;

			private double bzValue = 5.0;

			private double b0Value = 10.0;

			private double b1Value = 10.0;

			internal double b2Value = 1.0;

			private double b4Value = 13.0;

			private double b5Value = 3000.0;

			private double b6Value = 13.0;

			private double b7Value = 20.0;

			private double b8Value = 3.0;

			private double b9Value = 4.5;

			private double caValue = 10000.0;

			public RoutingCosts(bool isSelected) : base(isSelected)
			{
			}

			public override bool kjMC()
			{
				return false;
			}

			protected internal override double bw()
			{
				return this.bwValue;
			}

			protected internal override double bx()
			{
				return this.bxValue;
			}

			protected internal override double by()
			{
				return this.byValue;
			}

			protected internal override double bz()
			{
				return this.bzValue;
			}

			protected internal override double b0()
			{
				return this.b0Value;
			}

			protected internal override double b1()
			{
				return this.b1Value;
			}

			protected override double b2()
			{
				return this.b2Value;
			}

			protected internal override double b3()
			{
				return this.b2();
			}

			protected internal override double b4()
			{
				return this.b4Value;
			}

			protected internal override double b5()
			{
				return this.b5Value;
			}

			protected internal override double b6()
			{
				return this.b6Value;
			}

			protected internal override double b7()
			{
				return this.b7Value;
			}

			protected internal override double b8()
			{
				return this.b8Value;
			}

			protected internal override double b9()
			{
				return this.b9Value;
			}

			protected internal override double ca()
			{
				return this.caValue;
			}

			protected internal override bool cb()
			{
				return false;
			}
		}
	}
}
