/*
 * Merges the Lqf3 values kept on marked edges into their partner edges before the base kjok runs,
 * then clears uVvu.
 */
namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;

	internal class IV6Z : BV6y
	{
		public override void kjok()
		{
			a();
			base.kjok();
			uVvu = false;
		}

		protected virtual void a()
		{
			bool[] marked = AVvq.DjeX();
			fqJR eIt = uVvh.Cjbp();
			while (eIt.vj5N())
			{
				Edge e = eIt.SjnK;
				if (marked[e.nAyb()])
				{
					Edge other = wVvl.p(AVvq.c(e));
					if (AVvq.f(other))
					{
						other = AVvq.c(other);
					}
					if (AVvq.f(e))
					{
						e = AVvq.c(e);
					}
					Lqf3 bns = (Lqf3) YVvR.Get(e);
					Lqf3 obns = (Lqf3) YVvR.Get(other);
					// e's entry is cleared before the merge; when both values exist, AVvq.f of the
					// unmapped iterator edge decides which one absorbs the other through ro.
					YVvR.Set(e, null);
					if (obns != null && bns != null)
					{
						if (AVvq.f(eIt.SjnK))
						{
							obns.ro(bns);
							YVvR.Set(other, obns);
						}
						else
						{
							bns.ro(obns);
							YVvR.Set(other, bns);
						}
					}
					else if (obns != null)
					{
						YVvR.Set(other, obns);
					}
					else if (bns != null)
					{
						YVvR.Set(other, bns);
					}
				}
				eIt.fj57();
			}
		}
	}
}
