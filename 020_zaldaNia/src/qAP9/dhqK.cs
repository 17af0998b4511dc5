/*
 * Holds two routing styles, a routing mode and an on/off flag behind paired getter and setter
 * methods. The three enum setters accept only underlying values 0 through 2 and throw
 * ArgumentException otherwise, leaving the stored value unchanged.
 */
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;

namespace qAP9
{
	
	public class dhqK
	{
		private bhlY routingStyle;

		private bhlY secondaryRoutingStyle;

		private Rhl3 routingMode;

		private bool enabled;

		[SpecialName]
		public virtual bhlY wY0p()
		{
			return routingStyle;
		}

		[SpecialName]
		public virtual void OY09(bhlY style)
		{
			if ((int)style >= 0 && (int)style <= 2)
			{
				routingStyle = style;
				return;
			}
			throw new System.ArgumentException("Invalid routing style " + (int)style);
		}

		[SpecialName]
		public virtual Rhl3 bY0F()
		{
			return routingMode;
		}

		[SpecialName]
		public virtual void tY0T(Rhl3 mode)
		{
			if ((int)mode >= 0 && (int)mode <= 2)
			{
				routingMode = mode;
				return;
			}
			// The mode setter reports a rejected value with the same "Invalid routing style" text
			// as the two style setters.
			throw new System.ArgumentException("Invalid routing style " + (int)mode);
		}

		[SpecialName]
		public virtual bhlY rY06()
		{
			return secondaryRoutingStyle;
		}

		[SpecialName]
		public virtual void YY0v(bhlY style)
		{
			if ((int)style >= 0 && (int)style <= 2)
			{
				secondaryRoutingStyle = style;
				return;
			}
			throw new System.ArgumentException("Invalid routing style " + (int)style);
		}

		[SpecialName]
		public virtual bool Wj7u()
		{
			return enabled;
		}

		[SpecialName]
		public virtual void Rj73(bool value)
		{
			enabled = value;
		}
	}
}
