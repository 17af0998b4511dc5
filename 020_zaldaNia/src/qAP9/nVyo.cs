using System;

namespace qAP9
{
	/// <summary>
	/// Adds weighting following a model to a calculator.
	/// </summary>
	internal class nVyo : XVsv
	{
		private readonly double endTime;

		private readonly double startTime;

		/// <summary>
		/// The decorated calculator.
		/// </summary>
		protected XVsv NVyy;

		/// <summary>
		/// The model that is used distribute the weight.
		/// </summary>
		protected nVyo.YVSA SVyS;

		/// <summary>
		/// The model that is used for the time component.
		/// </summary>
		protected nVyo.YVSA qVy4;

		private readonly double length;

		/// <summary>
		/// Provides a weighting of 1.
		/// </summary>
		/// <param name="calculator"> the calculator to decorate </param>
		/// <param name="model"> the model used to distribute the weight </param>
		/// <param name="start"> the start time at which the calculator becomes active </param>
		/// <param name="end"> the end time until the calculator is active </param>
		public nVyo(XVsv calculator, nVyo.YVSA model, double start, double end) : this(calculator, model, start, end, 1.0)
		{
		}

		private double factor = 1.0;

		/// <summary>
		/// Provides a weighting.
		/// </summary>
		/// <param name="calculator"> the calculator to decorate </param>
		/// <param name="model"> the model used to distribute the weight </param>
		/// <param name="start"> the start time at which the calculator becomes active </param>
		/// <param name="end"> the end time until the calculator is active </param>
		/// <param name="intensity"> the global intensity </param>
		public nVyo(XVsv calculator, nVyo.YVSA model, double start, double end, double intensity)
		{
			qVy4 = bVyJ;
			NVyy = calculator;
			SVyS = model;
			startTime = start;
			endTime = end;
			factor = intensity;
			length = end - start;
			if (length == 0.0)
			{
				throw new System.ArgumentException("Length must not be 0");
			}
		}

		/// <summary>
		/// Returns the weighting model for the time component.
		/// </summary>
		/// <returns> the model </returns>
		public virtual nVyo.YVSA a()
		{
			return qVy4;
		}

		/// <summary>
		/// Sets the weighting model for the time component.
		/// If the calculator is not weighted over time, this is set to
		/// <see cref="bVyJ"/>.
		/// </summary>
		/// <param name="model"> the model </param>
		public virtual void a(nVyo.YVSA model)
		{
			qVy4 = model;
		}

		public virtual iVIq cjJl(XV8d g, fVsQ h, DVIV i)
		{
			if (IsInactive(h))
			{
				return i;
			}
			DVIV j = (DVIV) NVyy.cjJl(g, h, i);
			a(j);
			ApplyTimeWeight(h, j);
			return j;
		}

		private void ApplyTimeWeight(fVsQ context, DVIV vector)
		{
			vector.ejJg(b(context.nc()));
		}

		private bool IsInactive(fVsQ context)
		{
			return qVy4.YjCp(context.nc()) || factor == 0.0;
		}

		/// <summary>
		/// Scales the vector to the weight of its length multiplied by the global intensity.
		/// </summary>
		/// <param name="vector"> the vector to scale </param>
		internal virtual void a(DVIV vector)
		{
			if (factor != 0.0)
			{
				double f = vector.GjJo();
				if (f != 0.0)
				{
					double g = a(f);
					if (g == 0.0)
					{
						vector.MjJM();
						return;
					}
					double scale = g * factor / f;
					vector.m6(vector.l5() * scale);
					vector.m7(vector.l6() * scale);
					vector.m8(vector.l7() * scale);
				}
			}
			else
			{
				vector.MjJM();
			}
		}

		/// <summary>
		/// Calculates and returns the weight for the specified value.
		/// </summary>
		/// <param name="value"> the value </param>
		/// <returns> the weight </returns>
		internal virtual double a(double value)
		{
			return SVyS.ajCm((value - startTime) / length);
		}

		/// <summary>
		/// Calculates and returns the weight of the time component for the specified time.
		/// </summary>
		/// <param name="time"> the time </param>
		/// <returns> the weight </returns>
		internal virtual double b(double time)
		{
			return qVy4.ajCm(time);
		}

		/// <summary>
		/// Returns after which time this decorator is not used anymore.
		/// </summary>
		/// <returns> the end time </returns>
		internal virtual double b()
		{
			return endTime;
		}

		/// <summary>
		/// Returns the weighting model.
		/// </summary>
		/// <returns> the model </returns>
		public virtual nVyo.YVSA c()
		{
			return SVyS;
		}

		/// <summary>
		/// Returns the global intensity.
		/// </summary>
		/// <returns> the intensity </returns>
		public virtual double d()
		{
			return factor;
		}

		/// <summary>
		/// Sets the global intensity.
		/// </summary>
		/// <param name="intensity"> the intensity to set </param>
		public virtual void c(double intensity)
		{
			factor = intensity;
		}

		/// <summary>
		/// Returns after which time this decorator is used.
		/// </summary>
		/// <returns> the start time </returns>
		internal virtual double e()
		{
			return startTime;
		}

		/// <summary>
		/// Returns the calculator that is decorated by this decorator.
		/// </summary>
		/// <returns> the calculator </returns>
		public virtual XVsv f()
		{
			return NVyy;
		}

		public override string ToString()
		{
			return "WeightedCalculator{" + "coreCalculator=" + NVyy + ", factor=" + factor + ", model=" + SVyS + ", timeModel=" + qVy4 + '}';
		}

		/// <summary>
		/// Linear model.
		/// </summary>
		public static readonly nVyo.YVSA aVyW = new LinearModel();

		/// <summary>
		/// Linear model in negative direction.
		/// </summary>
		public static readonly nVyo.YVSA IVyX = new LinearNegativeModel();

		/// <summary>
		/// Constant model.
		/// </summary>
		public static readonly nVyo.YVSA bVyJ = new ConstantModel();

		/// <summary>
		/// Quadratic model.
		/// </summary>
		public static readonly nVyo.YVSA zVyK = new QuadraticModel();

		/// <summary>
		/// Quadratic model in negative direction.
		/// </summary>
		public static readonly nVyo.YVSA FVyC = new QuadraticNegativeModel();

		/// <summary>
		/// Cubic model.
		/// </summary>
		public static readonly nVyo.YVSA fVyr = new CubicModel();

		/// <summary>
		/// Cubic model in negative direction.
		/// </summary>
		public static readonly nVyo.YVSA lVyt = new CubicNegativeModel();

		/// <summary>
		/// Square-root model.
		/// </summary>
		public static readonly nVyo.YVSA CVyL = new SqrtModel();

		/// <summary>
		/// Square-root model in negative direction.
		/// </summary>
		public static readonly nVyo.YVSA fVyn = new SqrtNegativeModel();

		/// <summary>
		/// Linear model starting at the half.
		/// </summary>
		public static readonly nVyo.YVSA GVys = new LinearHalfModel();

		/// <summary>
		/// Linear model ending at the half.
		/// </summary>
		public static readonly nVyo.YVSA lVya = new LinearHalfNegativeModel();

		/// <summary>
		/// Linear model starting at three quarters.
		/// </summary>
		public static readonly nVyo.YVSA DVyD = new LinearThreeQuartersModel();

		/// <summary>
		/// Linear model ending at three quarters.
		/// </summary>
		public static readonly nVyo.YVSA VVy8 = new LinearThreeQuartersNegativeModel();

		/// <summary>
		/// Linear model decreasing by 50 percent.
		/// </summary>
		public static readonly nVyo.YVSA PVyI = new LinearDecreasingModel();

		/// <summary>
		/// All available model functions.
		/// </summary>
		public static readonly nVyo.YVSA[] WVyf = new nVyo.YVSA[]{bVyJ, aVyW, IVyX, CVyL, fVyn, zVyK, FVyC, fVyr, lVyt, GVys, lVya, DVyD, VVy8, PVyI};

		/// <summary>
		/// Linear function for model decay.
		/// </summary>
		private sealed class LinearModel : nVyo.YVSA
		{
			public LinearModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return g;
			}

			public bool YjCp(double g)
			{
				return g <= 0.0;
			}

			public string ns()
			{
				return "Linear";
			}
		}

		/// <summary>
		/// Linear function for model decay in negative direction.
		/// </summary>
		private sealed class LinearNegativeModel : nVyo.YVSA
		{
			public LinearNegativeModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return 1.0 - g;
			}

			public bool YjCp(double g)
			{
				return g >= 1.0;
			}

			public string ns()
			{
				return "Linear Neg";
			}
		}

		/// <summary>
		/// Constant function for model decay.
		/// </summary>
		private sealed class ConstantModel : nVyo.YVSA
		{
			public ConstantModel()
			{
			}

			public double ajCm(double g)
			{
				return 1.0;
			}

			public bool YjCp(double g)
			{
				return false;
			}

			public string ns()
			{
				return "Constant";
			}
		}

		/// <summary>
		/// Quadratic function for model decay.
		/// </summary>
		private sealed class QuadraticModel : nVyo.YVSA
		{
			public QuadraticModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return g * g;
			}

			public bool YjCp(double g)
			{
				return g <= 0.0;
			}

			public string ns()
			{
				return "Quad";
			}
		}

		/// <summary>
		/// Quadratic function for model decay in negative direction.
		/// </summary>
		private sealed class QuadraticNegativeModel : nVyo.YVSA
		{
			public QuadraticNegativeModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return (1.0 - g) * (1.0 - g);
			}

			public bool YjCp(double g)
			{
				return g >= 1.0;
			}

			public string ns()
			{
				return "Quad Neg";
			}
		}

		/// <summary>
		/// Cubical function for model decay.
		/// </summary>
		private sealed class CubicModel : nVyo.YVSA
		{
			public CubicModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return g * g * g;
			}

			public bool YjCp(double g)
			{
				return g <= 0.0;
			}

			public string ns()
			{
				return "Cubic";
			}
		}

		/// <summary>
		/// Cubical function for model decay in negative direction.
		/// </summary>
		private sealed class CubicNegativeModel : nVyo.YVSA
		{
			public CubicNegativeModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return (1.0 - g) * (1.0 - g) * (1.0 - g);
			}

			public bool YjCp(double g)
			{
				return g >= 1.0;
			}

			public string ns()
			{
				return "Cubic Neg";
			}
		}

		/// <summary>
		/// Square-root function for model decay.
		/// </summary>
		private sealed class SqrtModel : nVyo.YVSA
		{
			public SqrtModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return System.Math.Sqrt(g);
			}

			public bool YjCp(double g)
			{
				return g <= 0.0;
			}

			public string ns()
			{
				return "Sqrt";
			}
		}

		/// <summary>
		/// Square-root function for model decay in negative direction.
		/// </summary>
		private sealed class SqrtNegativeModel : nVyo.YVSA
		{
			public SqrtNegativeModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return System.Math.Sqrt(1.0 - g);
			}

			public bool YjCp(double g)
			{
				return g >= 1.0;
			}

			public string ns()
			{
				return "Sqrt Neg";
			}
		}

		/// <summary>
		/// Linear function for model decay that starts rising at 50 percent.
		/// </summary>
		private sealed class LinearHalfModel : nVyo.YVSA
		{
			public LinearHalfModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return 2.0 * g - 1.0;
			}

			public bool YjCp(double g)
			{
				return g <= 0.5;
			}

			public string ns()
			{
				return "Linear 0.5";
			}
		}

		/// <summary>
		/// Linear function for model decay with weighting for the first 50 percent in negative direction.
		/// </summary>
		private sealed class LinearHalfNegativeModel : nVyo.YVSA
		{
			public LinearHalfNegativeModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return -2.0 * g + 1.0;
			}

			public bool YjCp(double g)
			{
				return g >= 0.5;
			}

			public string ns()
			{
				return "Linear 0.5 NEG";
			}
		}

		/// <summary>
		/// Linear function for model decay that starts rising at 75 percent.
		/// </summary>
		private sealed class LinearThreeQuartersModel : nVyo.YVSA
		{
			public LinearThreeQuartersModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return 4.0 * g - 3.0;
			}

			public bool YjCp(double g)
			{
				return g <= 0.75;
			}

			public string ns()
			{
				return "Linear 0.75";
			}
		}

		/// <summary>
		/// Linear function for model decay with weighting for the first 75 percent in negative direction.
		/// </summary>
		private sealed class LinearThreeQuartersNegativeModel : nVyo.YVSA
		{
			public LinearThreeQuartersNegativeModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return -4.0 * g / 3.0 + 1.0;
			}

			public bool YjCp(double g)
			{
				return g >= 0.75;
			}

			public string ns()
			{
				return "Linear 0.75 NEG";
			}
		}

		/// <summary>
		/// Linear function for model decay with the weight decreasing by 50 percent.
		/// </summary>
		private sealed class LinearDecreasingModel : nVyo.YVSA
		{
			public LinearDecreasingModel()
			{
			}

			public double ajCm(double g)
			{
				if (YjCp(g))
				{
					return 0.0;
				}
				return 1.0 - g / 2.0;
			}

			public bool YjCp(double g)
			{
				return g >= 2.0;
			}

			public string ns()
			{
				return "Linear Dec 0.5";
			}
		}
		public interface YVSA
		{
			double ajCm(double p0);
			string ns();
			bool YjCp(double p0);
		}
	}
}
