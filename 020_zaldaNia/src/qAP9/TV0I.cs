/*
 * Holds a link between two mVBH ports with its type, VVeD direction, index, length and flags; only
 * length, type and the flags change after construction.
 */
namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;

	internal class TV0I
	{
		private mVBH firstPort; // port1
		private mVBH secondPort; // port2
		private int type; // type der Verkettung
		private VVeD direction; // Richtung der Verkettung
		private int index; // index der Verkettung
		private bool movable; // darf ohne Überschneidung verschoben werden
		private bool rotatable; // darf ohne überschneidung verdreht werden
		private double length; // Länge der Verkettung
		internal bool oV6h; // Elementverkettung darf geflippt werden

		public TV0I(mVBH port1, mVBH port2, int type, VVeD dir, int index)
			: this(port1, port2, type, dir, index, port1.a())
		{}

		public TV0I(mVBH port1, mVBH port2, int type, VVeD dir, int index, double len)
			: base()
		{
			firstPort = port1;
			secondPort = port2;
			this.type = type;
			direction = dir;
			this.index = index;
			length = len;
			// oV6h starts true, whereas movable and rotatable keep their default false until set.
			oV6h = true;
		}

		public virtual double a()
		{
			return length;
		}

		public virtual void a(double delta)
		{
			// Adds delta and clamps at zero, e.g. length 2.0 with delta -3.5 gives 0.0 rather than
			// -1.5.
			length += delta;
			if (length < 0.0)
				length = 0.0;
		}

		public virtual int b()
		{
			return type;
		}

		public virtual void a(int value)
		{
			type = value;
		}

		public virtual int c()
		{
			return index;
		}

		public virtual VVeD d()
		{
			return direction;
		}

		public virtual mVBH e()
		{
			return firstPort;
		}

		public virtual mVBH f()
		{
			return secondPort;
		}

		public virtual bool g()
		{
			return movable;
		}

		public virtual void a(bool value)
		{
			movable = value;
		}

		public virtual bool h()
		{
			return rotatable;
		}

		public virtual void b(bool value)
		{
			rotatable = value;
		}

		public override string ToString()
		{
			// Only type 1 prints as KONKAVE; every other value prints as KONVEX.
			string str = (type == 1) ? "KONKAVE" : "KONVEX";
			return "type=" + str + " dir=" + direction;
		}
	}
}
