/*
 * Configures routing only when the layout, cast to xl03, has Bj7v() equal to Il6E.XlJ0. vjML then
 * sets the base flags and takes xAe1 and SAeO from settings.zYH1 when that is a Blvx or YA7V, and
 * from settings.yYH9 as a PlBs when xAe1 is still zero. This class never merges edges and does
 * nothing in tjMn. BjMa builds per-edge costs from the same zYH1 settings.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class xA2d : qAEz
	{
		private readonly xl03 settings;

		/// <summary>
		/// Set in vjML only from YA7V.ak() and returned by br(); for other zYH1 types it keeps its
		/// earlier value, 0.0 at first.
		/// </summary>
		private double brValue;

		internal xA2d(xl03 settings)
		{
			this.settings = settings;
		}

		protected override bool vjML(LqyC graph, jAYF layout, IDataProvider selection)
		{
			// The cast throws InvalidCastException when the layout is not an xl03.
			if (((xl03)layout).Bj7v() == Il6E.XlJ0)
			{
				this.dAeP = true;
				this.aAeG = true;
				this.GAe3 = false;
				this.HAeY = false;
				this.KAej = true;
				jAYF jAY = this.settings.zYH1;
				if (jAY is Blvx)
				{
					Blvx o = (Blvx)jAY;
					if (o.Mjzf())
					{
						this.xAe1 = o.Xjgu();
						this.SAeO = o.NYAH;
					}
				}
				else if (jAY is YA7V)
				{
					YA7V yA = (YA7V)jAY;
					this.brValue = yA.ak();
					if (yA.af())
					{
						this.xAe1 = yA.ah();
						this.SAeO = yA.ag();
					}
				}
				// The PlBs values apply only while xAe1 is still 0.0, so a spacing already taken
				// from zYH1 is kept.
				jAY = this.settings.yYH9;
				if (jAY is PlBs)
				{
					PlBs o = (PlBs)jAY;
					if (this.xAe1 == 0.0 && o.Mjzf())
					{
						this.xAe1 = o.Xjgu();
						// SAeO here is a new fhpl built from fYAE() and CYA2().
						this.SAeO = new fhpl(o.fYAE(), o.CYA2());
					}
				}
				return true;
			}
			return false;
		}

		protected override double br()
		{
			return this.brValue;
		}

		/// <summary>
		/// Intentionally empty: this class never records edge overrides.
		/// </summary>
		protected override void tjMn(LqyC graph)
		{
		}

		protected override bool ejMs(zaldaNia.Algorithms.Edge first, zaldaNia.Algorithms.Edge second)
		{
			return false;
		}

		/// <summary>
		/// For Blvx, bw and bx both take bYHC(), and b8, b2 and bz take FYAY(), RYAl() and pYAO().
		/// For YA7V only b2 and by are set. Any other zYH1 leaves every cost at its default.
		/// </summary>
		protected override AAEX BjMa(IDataProvider selection, zaldaNia.Algorithms.Edge edge)
		{
			xA2d.RoutingCosts qA = new xA2d.RoutingCosts(selection.GetBool(edge));
			jAYF jAY = this.settings.zYH1;
			if (jAY is Blvx)
			{
				Blvx o = (Blvx)jAY;
				qA.b8Value = o.FYAY();
				qA.b2Value = o.RYAl();
				qA.bzValue = o.pYAO();
				qA.bwValue = o.bYHC();
				qA.bxValue = o.bYHC();
			}
			else if (jAY is YA7V)
			{
				YA7V ya = ((YA7V)jAY);
				qA.b2Value = ya.z();
				qA.byValue = ya.ai();
			}
			return qA;
		}

		// Nested Types
		private class RoutingCosts : AAEX
		{
			/// <summary>
			/// The internal fields are the ones BjMa overwrites; the private ones always keep the
			/// defaults shown.
			/// </summary>
			internal double bwValue = 10.0;

			internal double bxValue = 10.0;

			internal double byValue = 3.0;

			internal double bzValue = 5.0;

			private double b0Value = 10.0;

			private double b1Value = 10.0;

			internal double b2Value = 1.0;

			private double b4Value = 13.0;

			private double b5Value = 3000.0;

			private double b6Value = 13.0;

			private double b7Value = 20.0;

			internal double b8Value = 3.0;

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

			/// <summary>
			/// b3 returns the same value as b2.
			/// </summary>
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
