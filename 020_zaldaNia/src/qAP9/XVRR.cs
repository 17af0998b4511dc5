/*
 * Holds one edge's routing state: source and target port candidates, optional overrides, and first
 * and last segment lengths. The readers b() and c() return an override when one is set and
 * otherwise the base candidate. The setters b(LllN) and c(LllN) change only the base, while d and
 * e change only the overrides.
 */
using zaldaNia.Algorithms;
using zaldaNia.Layout;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
	internal class XVRR
	{
		private Edge edge;
		private LllN sourceCandidate;
		private LllN targetCandidate;
		private LllN sourceOverride;
		private LllN targetOverride;
		private double firstSegmentLength;
		private double lastSegmentLength;

		internal XVRR(Edge edge, LllN source, LllN target)
		{
			this.edge = edge;
			sourceCandidate = source;
			targetCandidate = target;
		}

		internal virtual Edge a()
		{
			return edge;
		}

		internal virtual LllN b()
		{
			if (sourceOverride != null)
			{
				return sourceOverride;
			}
			return sourceCandidate;
		}

		internal virtual LllN c()
		{
			if (targetOverride != null)
			{
				return targetOverride;
			}
			return targetCandidate;
		}

		internal virtual void b(LllN candidate)
		{
			sourceCandidate = candidate;
		}

		internal virtual void c(LllN candidate)
		{
			targetCandidate = candidate;
		}

		internal virtual void d(LllN candidate)
		{
			sourceOverride = candidate;
		}

		internal virtual void e(LllN candidate)
		{
			targetOverride = candidate;
		}

		internal virtual double d()
		{
			return firstSegmentLength;
		}

		internal virtual void a(double length)
		{
			firstSegmentLength = length;
		}

		internal virtual double e()
		{
			return lastSegmentLength;
		}

		internal virtual void b(double length)
		{
			lastSegmentLength = length;
		}

		/// <summary>
		/// Only the base candidate is simplified; a set override still wins on read, and a null
		/// base stays null.
		/// </summary>
		internal virtual void a(bool atSource)
		{
			if (atSource)
			{
				if (sourceCandidate != null)
				{
					sourceCandidate = Simplify(sourceCandidate);
				}
			}
			else
			{
				if (targetCandidate != null)
				{
					targetCandidate = Simplify(targetCandidate);
				}
			}
		}

		private LllN Simplify(LllN candidate)
		{
			// Rebuilds the candidate from WjI7 and EjIW alone via wllk.
			return LllN.wllk(candidate.WjI7(), candidate.EjIW());
		}

		/// <summary>
		/// The copy takes this record's effective candidates, with overrides applied, as its base
		/// and has no overrides of its own.
		/// </summary>
		internal virtual XVRR f()
		{
			XVRR copy = new XVRR(a(), b(), c());
			copy.a(d());
			copy.b(e());
			return copy;
		}
	}
}
