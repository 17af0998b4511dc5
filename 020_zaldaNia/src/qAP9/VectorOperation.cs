/*
 * Fills a caller-supplied result from the context and element, and Create picks a subclass that
 * may also pass a factor to that result.
 */
namespace qAP9
{
	internal class VectorOperation : XVsv
	{
		public static VectorOperation Create(bool withFactor)
		{
			if (withFactor)
			{
				return new VectorOperation.FactorVectorOperation();
			}
			return new VectorOperation();
		}

		public virtual iVIq cjJl(XV8d context, fVsQ element, DVIV result)
		{
			iVIq direction = context.lj();
			// Sets the result to minus the l7 of context.lj(), times MathUtil.Power of
			// element.nc() and the exponent, which starts at 1.
			result.m8(-direction.l7() * MathUtil.Power(element.nc(), this.exponent));
			return result;
		}

		public virtual int GetExponent()
		{
			return this.exponent;
		}

		public virtual void SetExponent(int value)
		{
			this.exponent = value;
		}

		private int exponent = 1;

		public class FactorVectorOperation : VectorOperation
		{
			public override iVIq cjJl(XV8d context, fVsQ element, DVIV result)
			{
				base.cjJl(context, element, result);
				// The factor reaches ejJg only when context.ld() is true; otherwise the base
				// result is returned unchanged.
				if (context.ld())
				{
					result.ejJg(this.factor);
				}
				return result;
			}

			public virtual double GetFactor()
			{
				return this.factor;
			}

			public virtual void SetFactor(double value)
			{
				this.factor = value;
			}

			private double factor = 1.0;
		}
	}
}
