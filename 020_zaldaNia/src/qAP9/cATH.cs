/*
 * Holds a box's size and corner mapped through a transform, and answers coordinate queries on the
 * result. A negative transformed width or height moves the corner by that amount and flips the
 * sign: x 100 with width -30 becomes x 70 with width 30.
 */
using System;

namespace qAP9
{
	internal class cATH
	{
		private KAFY.Ql1F transform;
		private eAYX box;
		private double width;
		private double height;
		private double x;
		private double y;
		internal cATH(KAFY.Ql1F transform, eAYX box)
		{
			this.transform = transform;
			this.box = box;
			KAFY.yl17 size = KAFY.yl17.a(box.Aj2A, box.Vj2V).a(transform);
			width = size.b(0);
			height = size.b(1);
			KAFY.yl17 location = KAFY.yl17.a(box.X, box.Y).a(transform);
			x = location.b(0);
			y = location.b(1);
			if (width < 0d)
			{
				x += width;
				width = -width;
			}
			if (height < 0d)
			{
				y += height;
				height = -height;
			}
		}

		internal virtual KAFY.Ql1F a()
		{
			return transform;
		}

		internal virtual eAYX b()
		{
			return box;
		}

		/// <summary>
		/// Vl1k gives f, kl1d gives f plus the height, Sl1x gives e, and Rl1c gives e plus the
		/// width; any other direction throws ArgumentException.
		/// </summary>
		public virtual double a(KAFY.yl17 direction)
		{
			if (direction.Equals(KAFY.yl17.Vl1k))
			{
				return f();
			}
			if (direction.Equals(KAFY.yl17.kl1d))
			{
				return f() + c();
			}
			if (direction.Equals(KAFY.yl17.Sl1x))
			{
				return e();
			}
			if (direction.Equals(KAFY.yl17.Rl1c))
			{
				return e() + d();
			}
			string message = "Invalid direction ";
			string name = direction != null ? direction.ToString() : null;
			throw new ArgumentException(message + name);
		}

		public virtual double c()
		{
			return height;
		}

		public virtual double d()
		{
			return width;
		}

		public virtual double e()
		{
			return x;
		}

		public virtual double f()
		{
			return y;
		}

		public virtual double g()
		{
			return x;
		}

		public virtual double h()
		{
			return y;
		}

		public virtual double i()
		{
			return x + width;
		}

		public virtual double j()
		{
			return y + height;
		}

		public virtual double k()
		{
			return x + width / 2.0;
		}
	}
}
