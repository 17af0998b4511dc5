/*
 * Forwards cursor moves to a cursor over a qqOh collection and exposes the current element as a
 * VVY4. a steps backward and b steps forward, and each wraps to the opposite end when the cursor
 * runs off, giving cyclic traversal.
 */
namespace qAP9
{
	internal class kVYz : FVuA, WVYw
	{
		internal WVYw bVuH;

		internal kVYz(qqOh faces)
		{
			bVuH = faces.Cursor();
		}

		public virtual VVY4 eu()
		{
			return (VVY4)bVuH.sj55;
		}

		public virtual void a()
		{
			pj5k();
			if (!vj5N())
			{
				wj5d();
			}
		}

		public virtual void b()
		{
			fj57();
			if (!vj5N())
			{
				nj5c();
			}
		}

		public virtual bool vj5N()
		{
			return bVuH.vj5N();
		}

		public virtual void fj57()
		{
			bVuH.fj57();
		}

		public virtual void pj5k()
		{
			bVuH.pj5k();
		}

		public virtual void nj5c()
		{
			bVuH.nj5c();
		}

		public virtual void wj5d()
		{
			bVuH.wj5d();
		}

		public virtual object Mj5x()
		{
			return bVuH.sj55;
		}

		public virtual int Qjek()
		{
			return bVuH.lj5o;
		}
	}
}
