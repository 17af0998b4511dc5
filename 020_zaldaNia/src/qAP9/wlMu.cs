/*
 * Models one rectangular cell of a partition grid with bounds, an owner, a sequential id and a
 * key-value store for data attached under RlMN keys. Geometry accessors report the edges of the
 * bounds, zYlo turns a side into an interval, and the nested YlM6 maps directions and label
 * positions to the four sides.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using qAP9;
namespace qAP9
{
	public class wlMu
	{
		/// <summary>
		/// Shared by all cells; each new cell takes the next value, and a() resets it to 0.
		/// </summary>
		private static int nextId;
		
		private readonly int id;
		
		private readonly kl2a owner;
		
		private readonly Bqwq data = new Bqwq();
		
		private readonly vAxE bounds;
		
		internal double[] llM9;
		
		internal SAZE.cAZy tlMU;
		
		private MAXY state;
		
		private Bqwq auxiliaryData;
		
		internal El27.wl2Q alM0;
		
		public wlMu(vAxE bounds, kl2a owner)
		{
			this.bounds = bounds;
			id = nextId++;
			this.owner = owner;
		}
		
		public wlMu(double x, double y, double width, double height, kl2a owner) : this(new vAxE(x, y, width, height), owner)
		{
		}
		
		/// <summary>
		/// Stores value under key and returns that same value.
		/// </summary>
		public virtual object IYlM(object key, object value)
		{
			object result;
			data[key] = result = value;
			return result;
		}
		
		public virtual object IYlN(object key)
		{
			return data[key];
		}
		
		public virtual object hYl7(object key)
		{
			return data.r5(key);
		}
		
		public virtual void kYlk()
		{
			data.Clear();
		}
		
		internal virtual MAXY sYlc()
		{
			return state;
		}
		
		internal virtual void lYld(MAXY value)
		{
			state = value;
		}
		
		internal virtual Bqwq EYlx()
		{
			return auxiliaryData;
		}
		
		internal virtual void uYlg(Bqwq value)
		{
			auxiliaryData = value;
		}
		
		/// <summary>
		/// Returns 0 when no array is set; otherwise index must be within llM9.
		/// </summary>
		internal virtual double IYl5(int index)
		{
			if (llM9 == null)
			{
				return 0d;
			}
			return llM9[index];
		}

		public virtual kl2a Ujc9()
		{
			return owner;
		}

		public virtual int fjyZ
		{
			get
			{
				return id;
			}
		}
		
		internal static void a()
		{
			nextId = 0;
		}
		
		public virtual vAxE hj80()
		{
			return bounds;
		}
		
		/// <summary>
		/// Ajs6 and rjse are the smaller and larger X of the bounds, ojsB and sjsb the smaller and
		/// larger Y.
		/// </summary>
		public virtual double Ajs6()
		{
			return bounds.X;
		}
		
		public virtual double ojsB()
		{
			return bounds.Y;
		}
		
		public virtual double rjse()
		{
			return bounds.X + bounds.Width;
		}
		
		public virtual double sjsb()
		{
			return bounds.Y + bounds.Height;
		}

		public virtual double Aj2A
		{
			get
			{
				return bounds.Width;
			}
		}

		public virtual double Vj2V
		{
			get
			{
				return bounds.Height;
			}
		}
		
		/// <summary>
		/// TlM2 and IlMb give the X span at the smaller and larger Y with flag false; JlMM and QlMi
		/// give the Y span at the smaller and larger X with flag true; any other side gives null.
		/// </summary>
		public virtual QlMh zYlo(wlMu.YlM6 side)
		{
			if (side == wlMu.YlM6.TlM2)
			{
				return new QlMh(Ajs6(), rjse(), ojsB(), false);
			}
			if (side == wlMu.YlM6.IlMb)
			{
				return new QlMh(Ajs6(), rjse(), sjsb(), false);
			}
			if (side == wlMu.YlM6.JlMM)
			{
				return new QlMh(ojsB(), sjsb(), Ajs6(), true);
			}
			if (side == wlMu.YlM6.QlMi)
			{
				return new QlMh(ojsB(), sjsb(), rjse(), true);
			}
			return null;
		}
		
		/// <summary>
		/// Builds an ownerless cell bounding all given cells; cells spanning X 0–10 and 5–20 give X
		/// 0 and width 20. An empty list leaves the extremes untouched, so width and height become
		/// negative infinity.
		/// </summary>
		internal static wlMu a(lqaY cells)
		{
			double c = System.Double.MaxValue;
			double d = System.Double.MaxValue;
			double e = System.Double.MinValue;
			double f = System.Double.MinValue;

			for (int g = 0; g < cells.a(); g++)
			{
				wlMu h = (wlMu) cells.b(g);
				c = System.Math.Min(c, h.Ajs6());
				e = System.Math.Max(e, h.rjse());
				d = System.Math.Min(d, h.ojsB());
				f = System.Math.Max(f, h.sjsb());
			}
			
			return new wlMu(c, d, e - c, f - d, null);
		}
		
		/// <summary>
		/// Read the lists stored under plMk and slM7; the explicit cast throws if some other
		/// non-null type is stored there.
		/// </summary>
		internal static IList<object> b(wlMu cell)
		{
			return (IList<object>) cell.IYlN(RlMN.plMk);
		}
		
		internal static IList<object> a(wlMu cell)
		{
			return (IList<object>) cell.IYlN(RlMN.slM7);
		}
		
		/// <summary>
		/// Four singleton sides; the private constructor keeps the set fixed, so sides are compared
		/// by reference.
		/// </summary>
		public class YlM6
		{
			public static readonly wlMu.YlM6 TlM2 = new wlMu.YlM6();

			public static readonly wlMu.YlM6 IlMb = new wlMu.YlM6();

			public static readonly wlMu.YlM6 QlMi = new wlMu.YlM6();

			public static readonly wlMu.YlM6 JlMM = new wlMu.YlM6();
			
			private YlM6()
			{
			}

			/// <summary>
			/// cqSx maps to TlM2, nqSg to IlMb, Left to JlMM and Right to QlMi; any other direction
			/// gives null.
			/// </summary>
			public static YlM6 ElMv(hqSe direction)
			{
				if (direction == hqSe.cqSx)
				{
					return TlM2;
				}
				if (direction == hqSe.nqSg)
				{
					return IlMb;
				}
				if (direction == hqSe.Left)
				{
					return JlMM;
				}
				if (direction == hqSe.Right)
				{
					return QlMi;
				}
				return null;
			}
		
			/// <summary>
			/// Entry side for a move: the side ElMv gives for direction.HqSk.
			/// </summary>
			public static wlMu.YlM6 OlMB(hqSe direction)
			{
				return ElMv(direction.HqSk);
			}

			/// <summary>
			/// The first position test that holds decides, in the order shown; none gives null.
			/// </summary>
			public static YlM6 flME(Jlly position)
			{
				if (position.JjIa())
				{
					return TlM2;
				}
				if (position.XjI8())
				{
					return IlMb;
				}
				if (position.WjIf())
				{
					return QlMi;
				}
				if (position.TjIZ())
				{
					return JlMM;
				}
				return null;
			}
		
			public static YlM6 IlMe(LllN source)
			{
				return flME(source.ijIg());
			}

			/// <summary>
			/// Returns the opposite side: TlM2 with IlMb, JlMM with QlMi.
			/// </summary>
			public virtual wlMu.YlM6 MYlX()
			{
				if (this == TlM2)
				{
					return IlMb;
				}
				if (this == IlMb)
				{
					return TlM2;
				}
				if (this == JlMM)
				{
					return QlMi;
				}
				if (this == QlMi)
				{
					return JlMM;
				}
				return null;
			}
		}
	}
}
