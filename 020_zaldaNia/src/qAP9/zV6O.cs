/*
 * Holds settings for a compaction step over an mV0i network and runs it in ej5P: an RVBn is built
 * from the network and configured, then an aViZ receives the expand strategy, the RVBn's network,
 * time limit, face comparator, influence and a graph data provider. d1 must be called before ej5P,
 * since it sets zV6m and EV6p, which ej5P reads.
 */
namespace qAP9
{
	internal class zV6O : eVGC
	{
		public static readonly ThhK<int> RV61 = new ThhK<int>(typeof(zV6O), "KanCompactor", "BorderDpKey");

		protected int iV6T = 3; // terms of influence (upto -3 to +3)
		protected int HV60 = 50; // terms of building a quality box around a node
		private long timeLimit = long.MaxValue; // time limit
		private short bendTolerance; // bend tolerance  (-1 ... +7)
		protected short aV6F; // expand mode ( 0 = bfs, 1 = dfs, 2 = kan)
		protected mV0i zV6m;
		protected LqyC EV6p;
		private EVvM faceComparator; // face comparator
		private bool useIllegalCorners; // use illegal corners
		private bool expandOneSidedBends; // expand onesided bends
		private bool checkBorderViolations; // check border violations
		private jVb7 sequenceGenerator; // sequence generator

		public zV6O()
		{
			// DVvB is the default comparator; only a DVvB receives w.i() in ej5P, so a comparator
			// set through a(EVvM) of another type gets nothing from RVBn.
			faceComparator = new DVvB();
		}

		public virtual long a()
		{
			return timeLimit;
		}

		public virtual void a(long limit)
		{
			timeLimit = limit;
		}

		public virtual bool b()
		{
			return checkBorderViolations;
		}

		public virtual void a(bool flag)
		{
			checkBorderViolations = flag;
		}

		public virtual jVb7 c()
		{
			return sequenceGenerator;
		}

		public virtual void a(jVb7 sequencer)
		{
			sequenceGenerator = sequencer;
		}

		public virtual void d1(mV0i network)
		{
			EV6p = (LqyC)(object)network.a();
			zV6m = network;
		}

		public virtual bool d()
		{
			return useIllegalCorners;
		}

		public virtual void b(bool flag)
		{
			useIllegalCorners = flag;
		}

		public virtual void d2(int penalty)
		{
			HV60 = penalty;
		}

		public virtual short e()
		{
			return bendTolerance;
		}

		public virtual void a(short tolerance)
		{
			bendTolerance = tolerance;
		}

		public virtual void b(short mode)
		{
			aV6F = mode;
		}

		protected virtual mVMC h()
		{
			// Unknown modes give null, which ej5P passes to dk unchecked; the default aV6F of 0
			// selects HVNi.
			switch (aV6F)
			{
				case 1:
				  return new gVMK();
				case 2:
				  return new iVN2();
				case 0:
				  return new HVNi();

				default:
				  return null;
			}
		}

		public virtual int f()
		{
			return iV6T;
		}

		public virtual void a(int influence)
		{
			iV6T = influence;
		}

		public virtual void a(EVvM comparator)
		{
			faceComparator = comparator;
		}

		public virtual bool g()
		{
			return expandOneSidedBends;
		}

		public virtual void c(bool flag)
		{
			expandOneSidedBends = flag;
		}

		public virtual void ej5P()
		{
			RVBn w = new RVBn(zV6m, bendTolerance, HV60, sequenceGenerator);
			w.a(checkBorderViolations);
			w.b(d());
			// Both flags are set before sj2T is called, and w.h() and w.i() are read only after
			// it.
			w.sj2T();

			aViZ dk = new aViZ();
			dk.a(h());
			dk.a((mV0i)w.h());
			dk.a(timeLimit);

			// initDP comes from the graph of w.h(), goes to dk and then to w.a together with EV6p,
			// and is passed to Djb6 on that same graph last.
			NqCc initDP = w.h().a().IjbT();

			qqOh comparable = w.i();
			if (faceComparator is DVvB)
			{
				((DVvB) faceComparator).b(comparable);
			}
			dk.a(faceComparator);
			dk.a(iV6T);
			dk.a(expandOneSidedBends);

			dk.a(initDP);
			w.a(initDP, EV6p);
			w.h().a().Djb6(initDP);
		}

	}

}
