/*
 * Holds the routing settings for five edge groups (default, same-layer, back-loop, group and
 * self-loop), plus options that apply to curved routes. Each style is stored as an sbyte and
 * checked by its setter, which throws ArgumentException for values it does not accept. The
 * constructor gives all five groups the same style and sets the shortcut flag. The curve
 * connection styles, alternative mode and u-turn symmetry keep their field defaults of 0, false
 * and 0.0 until set. CreateCopy rebuilds an equal instance through the same setters.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
    public class EdgeRoutingStyle
	{
        /// <summary>
        /// The five routing-style fields each hold an alDJ value cast to sbyte, and their setters
        /// only let through raw values 0 to 3.
        /// </summary>
        private sbyte defaultRoutingStyle;
        private sbyte sameLayerRoutingStyle;
        private sbyte backLoopRoutingStyle;
        private sbyte groupRoutingStyle;
        private sbyte selfLoopRoutingStyle;
        private sbyte curveStartConnectionStyle;
        private sbyte curveEndConnectionStyle;
        private bool curveShortcuts;
        private bool curveAlternativeMode;
        private double curveUTurnSymmetry;
		/// <summary>
		/// Every assignment goes through a checking setter, so a routingStyle outside 0 to 3 throws
		/// on the first call, SetDefaultRoutingStyle, and no instance is returned.
		/// </summary>
		public EdgeRoutingStyle(alDJ routingStyle, bool curveShortcuts = false)
		{
			SetDefaultRoutingStyle(routingStyle);
			SetSameLayerRoutingStyle(routingStyle);
			SetBackLoopRoutingStyle(routingStyle);
			SetSelfLoopRoutingStyle(routingStyle);
			SetGroupRoutingStyle(routingStyle);
			SetCurveShortcuts(curveShortcuts);
		}

		public virtual alDJ GetSameLayerRoutingStyle()
		{
			return (alDJ) sameLayerRoutingStyle;
		}

		public virtual void SetSameLayerRoutingStyle(alDJ value)
		{
			if (!IsValidRoutingStyle((sbyte) value))
			{
				throw new System.ArgumentException();
			}

			sameLayerRoutingStyle = (sbyte) value;
		}

		/// <summary>
		/// Only the four raw values 0, 1, 2 and 3 pass. For example, (alDJ)4 or any negative value
		/// returns false.
		/// </summary>
		private bool IsValidRoutingStyle(sbyte style)
		{
			if (style != 1 && style != 3 && style != 2 && style != 0)
			{
				return false;
			}

			return true;
		}

		public virtual alDJ GetGroupRoutingStyle()
		{
			return (alDJ) groupRoutingStyle;
		}

		public virtual void SetGroupRoutingStyle(alDJ value)
		{
			if (!IsValidRoutingStyle((sbyte) value))
			{
				throw new System.ArgumentException();
			}

			groupRoutingStyle = (sbyte) value;
		}

		public virtual alDJ GetBackLoopRoutingStyle()
		{
			return (alDJ) backLoopRoutingStyle;
		}

		public virtual void SetBackLoopRoutingStyle(alDJ value)
		{
			if (!IsValidRoutingStyle((sbyte) value))
			{
				throw new System.ArgumentException();
			}

			backLoopRoutingStyle = (sbyte) value;
		}

		public virtual alDJ GetSelfLoopRoutingStyle()
		{
			return (alDJ) selfLoopRoutingStyle;
		}

		public virtual void SetSelfLoopRoutingStyle(alDJ value)
		{
			if (!IsValidRoutingStyle((sbyte) value))
			{
				throw new System.ArgumentException();
			}

			selfLoopRoutingStyle = (sbyte) value;
		}

		public virtual alDJ GetDefaultRoutingStyle()
		{
			return (alDJ) defaultRoutingStyle;
		}

		public virtual void SetDefaultRoutingStyle(alDJ value)
		{
			if (!IsValidRoutingStyle((sbyte) value))
			{
				throw new System.ArgumentException();
			}

			defaultRoutingStyle = (sbyte) value;
		}

		/// <summary>
		/// Both curve connection fields start at 0, because the constructor never sets them.
		/// </summary>
		public virtual hqQR GetCurveStartConnectionStyle()
		{
			return (hqQR) curveStartConnectionStyle;
		}

		/// <summary>
		/// Only raw values 0 and 1 are accepted, and the exception message carries the rejected
		/// number. SetCurveEndConnectionStyle follows the same rule.
		/// </summary>
		public virtual void SetCurveStartConnectionStyle(hqQR value)
		{
			if ((sbyte) value != 0 && (sbyte) value != 1)
			{
				throw new System.ArgumentException("Unknown curve connection style: " + ((sbyte) value).ToString());
			}

			curveStartConnectionStyle = (sbyte) value;
		}

		public virtual hqQR GetCurveEndConnectionStyle()
		{
			return (hqQR) curveEndConnectionStyle;
		}

		public virtual void SetCurveEndConnectionStyle(hqQR value)
		{
			if ((sbyte) value != 0 && (sbyte) value != 1)
			{
				throw new System.ArgumentException("Unknown curve connection style: " + ((sbyte) value).ToString());
			}

			curveEndConnectionStyle = (sbyte) value;
		}

		public virtual bool IsCurveAlternativeMode()
		{
			return curveAlternativeMode;
		}

		public virtual void SetCurveAlternativeMode(bool value)
		{
			curveAlternativeMode = value;
		}

		public virtual double GetCurveUTurnSymmetry()
		{
			return curveUTurnSymmetry;
		}

		/// <summary>
		/// The accepted range is closed, so 0.0 and 1.0 are both stored, -0.1 fails the first check
		/// and 1.5 fails the second.
		/// </summary>
		public virtual void SetCurveUTurnSymmetry(double value)
		{
			if (value < 0.0)
			{
				throw new System.ArgumentException("Curve u-turn symmetry must not be negative");
			}

			if (value > 1.0)
			{
				throw new System.ArgumentException("Curve u-turn symmetry has to be less or equal to one");
			}

			curveUTurnSymmetry = value;
		}

		public virtual bool IsCurveShortcuts()
		{
			return curveShortcuts;
		}

		public virtual void SetCurveShortcuts(bool value)
		{
			curveShortcuts = value;
		}

		/// <summary>
		/// Orthogonal only serves as a valid value to construct with, since every one of the ten
		/// settings is then overwritten from this instance. Copying through the setters means the
		/// copy keeps the same range rules.
		/// </summary>
		internal virtual EdgeRoutingStyle CreateCopy()
		{
			EdgeRoutingStyle copy = new EdgeRoutingStyle(alDJ.Orthogonal, false);
			copy.SetBackLoopRoutingStyle(GetBackLoopRoutingStyle());
			copy.SetDefaultRoutingStyle(GetDefaultRoutingStyle());
			copy.SetSelfLoopRoutingStyle(GetSelfLoopRoutingStyle());
			copy.SetGroupRoutingStyle(GetGroupRoutingStyle());
			copy.SetSameLayerRoutingStyle(GetSameLayerRoutingStyle());
			copy.SetCurveShortcuts(IsCurveShortcuts());
			copy.SetCurveStartConnectionStyle(GetCurveStartConnectionStyle());
			copy.SetCurveEndConnectionStyle(GetCurveEndConnectionStyle());
			copy.SetCurveAlternativeMode(IsCurveAlternativeMode());
			copy.SetCurveUTurnSymmetry(GetCurveUTurnSymmetry());
			return copy;
		}
	}
}
