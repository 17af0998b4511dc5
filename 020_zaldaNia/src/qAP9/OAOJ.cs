/*
 * Keeps per-key values in three dictionaries and computes the integer rectangle that encloses
 * every stored eAYX box and RAY7 point. Setters and getters pair up by type. gAYd[] and PAYe[]
 * arrays share OAOr, so storing one kind under a key replaces the other kind stored under that
 * key. The explicit hAuk members forward to the public virtual ones, so overrides also apply to
 * calls made through the interface.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class OAOJ : hAuk
	{
		internal IDictionary<object, object> QAOK;
		internal IDictionary<object, object> aAOC;
		internal IDictionary<object, object> OAOr;

		public OAOJ()
		{
			this.QAOK = new Bqwq();
			this.aAOC = new Bqwq();
			this.OAOr = new Bqwq();
		}

		public virtual void a(object key, eAYX value)
		{
			this.QAOK[key] = (object) value;
		}

		public virtual void a(object key, RAY7 value)
		{
			this.aAOC[key] = (object) value;
		}

		RAY7 hAuk.Pj2h(object key)
		{
			return this.Pj2h(key);
		}

		public virtual RAY7 Pj2h(object key)
		{
			return (RAY7) this.aAOC[key];
		}

		eAYX hAuk.yj2l(object key)
		{
			return this.yj2l(key);
		}

		public virtual eAYX yj2l(object key)
		{
			return (eAYX) this.QAOK[key];
		}

		gAYd[] hAuk.Ej2R(object key)
		{
			return this.Ej2R(key);
		}

		public virtual void a(object key, gAYd[] value)
		{
			this.OAOr[key] = (object) value;
		}

		public virtual gAYd[] Ej2R(object key)
		{
			return (gAYd[]) this.OAOr[key];
		}

		PAYe[] hAuk.tj2G(object key)
		{
			return this.tj2G(key);
		}

		public virtual void a(object key, PAYe[] value)
		{
			this.OAOr[key] = (object) value;
		}

		public virtual PAYe[] tj2G(object key)
		{
			return (PAYe[]) this.OAOr[key];
		}

		internal virtual CqDv b()
		{
			double val1 = double.MaxValue;
			double val2 = double.MaxValue;
			double val3 = double.MinValue;
			double val4 = double.MinValue;
			// Each eAYX widens the box by its corner (X, Y) and by its far corner (X + Aj2A, Y +
			// Vj2V).
			IIterator gen1 = mqf8.c<object>(this.QAOK.Values);
			while (gen1.HasNext())
			{
				eAYX itemp1 = (eAYX) gen1.Next();
				double itemp2 = itemp1.X;
				double itemp3 = itemp1.Y;
				double idouble4 = itemp1.Aj2A;
				double idouble5 = itemp1.Vj2V;
				val1 = Math.Min(itemp2, val1);
				val2 = Math.Min(itemp3, val2);
				val3 = Math.Max(itemp2 + idouble4, val3);
				val4 = Math.Max(itemp3 + idouble5, val4);
			}
			IIterator gen2 = mqf8.c<object>(this.aAOC.Values);
			while (gen2.HasNext())
			{
				RAY7 iorrect2 = (RAY7) gen2.Next();
				int i2 = 0;
				// RAY7 points count only as single coordinates, for indices 0 to Jjep() - 1.
				while (i2 < iorrect2.Jjep())
				{
					fhpl itemp2 = iorrect2.kje9(i2);
					val1 = Math.Min(itemp2.X, val1);
					val2 = Math.Min(itemp2.Y, val2);
					val3 = Math.Max(itemp2.X, val3);
					val4 = Math.Max(itemp2.Y, val4);
					i2++;
				}
			}
			// If both minima are still at MaxValue, nothing was stored, and the result is (0, 0,
			// -1, -1).
			if (val1 == double.MaxValue && val2 == double.MaxValue)
			{
				return new CqDv(0, 0, -1, -1);
			}
			// Flooring the minima and ceiling the maxima makes the box cover every fractional
			// edge. For example, X = 1.3 with Aj2A = 2.5 gives left 1, right 4 and width 3.
			val1 = Math.Floor(val1);
			val2 = Math.Floor(val2);
			val3 = Math.Ceiling(val3);
			val4 = Math.Ceiling(val4);

			return new CqDv(gqw7.a(val1), gqw7.a(val2), gqw7.a(val3 - val1), gqw7.a(val4 - val2));
		}

		DqDb hAuk.y()
		{
			return this.b();
		}
	}
}
