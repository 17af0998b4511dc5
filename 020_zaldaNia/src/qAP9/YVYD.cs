/*
 * Adapts an edge cursor into a cursor over edge pairs. Construction rewinds it with nj5c, and
 * every move refreshes a cached valid flag from vj5N. Oj5M fills a two-slot array with the current
 * edge and the one after it. It steps forward with qjnW and back with RjnX, so reading a pair
 * leaves the position unchanged, and Mj5x returns that pair as a new array.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class YVYD : iVYf, WVYw
	{
		private fqJR cursor;
		private bool valid;

		public YVYD(fqJR a)
		{
			cursor = a;
			cursor.nj5c();
			valid = cursor.vj5N();
		}

		public virtual void Oj5M(Edge[] edges)
		{
			if (edges == null)
			{
				throw new ArgumentException("Parameter == null");
			}
			if (edges.Length < 2)
			{
				throw new ArgumentException("Parameter Array Size < 2");
			}
			if (!valid)
			{
				throw new Exception("Cursor is not valid");
			}
			edges[0] = cursor.SjnK;
			cursor.qjnW();
			edges[1] = cursor.SjnK;
			cursor.RjnX();
		}

		public virtual bool vj5N()
		{
			return valid;
		}

		public virtual void fj57()
		{
			cursor.fj57();
			valid = cursor.vj5N();
		}

		public virtual void pj5k()
		{
			cursor.pj5k();
			valid = cursor.vj5N();
		}

		public virtual void nj5c()
		{
			cursor.nj5c();
			valid = cursor.vj5N();
		}

		public virtual void wj5d()
		{
			cursor.wj5d();
			valid = cursor.vj5N();
		}

		public virtual object Mj5x()
		{
			Edge[] a = new Edge[2];
			Oj5M(a);
			return a;
		}

		public virtual int Qjek()
		{
			return cursor.lj5o;
		}
	}
}
