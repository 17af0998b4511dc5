/*
 * Places each node accepted by model.Vjew into a grid cell derived from its four-entry pattern,
 * and centres it in that cell through the layout. gf has to run first: it fills cellMap, which
 * rjo6, Yjov and djob read, and djob hands the map to model.a().Djb6.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	internal class wVTU : wVT6
	{
		//コンストラクター
		public wVTU(int cellSize)
		{
			this.cellSize = cellSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void gf(mV0i model)
		{
			grid = model;

			// The layout is the same model.a() object that supplies cellMap, cast to LqyC.
			LqyC layout = (LqyC)(object)model.a();

			cellMap = model.a().IjbT();

			gqJh iterator = model.a().Vjbm();

			while (iterator.vj5N())
			{
				rAp6 Node = iterator.qjnJ;

				if (model.Vjew(Node))
				{
					BV0j myPoint = null;

					int[] PenaltyNodesPatterns = model.l(Node);
					if (PenaltyNodesPatterns[0] > 1 || PenaltyNodesPatterns[1] > 1 || PenaltyNodesPatterns[2] > 1 || PenaltyNodesPatterns[3] > 1)
					{
						// Each coordinate is the larger of two opposite pattern entries minus one,
						// never below 0. The pattern {3,1,2,4} gives BV0j(2,3), and a pattern with
						// no entry above 1 gives BV0j(0,0).
						int secondIndex = PenaltyNodesPatterns[1] > PenaltyNodesPatterns[3] ? PenaltyNodesPatterns[1] : PenaltyNodesPatterns[3];
						int firstIndex = PenaltyNodesPatterns[0] > PenaltyNodesPatterns[2] ? PenaltyNodesPatterns[0] : PenaltyNodesPatterns[2];
						if (secondIndex > 0)
						{
							secondIndex--;
						}
						if (firstIndex > 0)
						{
							firstIndex--;
						}
						myPoint = new BV0j(firstIndex, secondIndex);
					}
					else
					{
						myPoint = new BV0j(0, 0);
					}

					cellMap.Set(Node, myPoint);
					// With cellSize 10, a coordinate of 3 lands at 35, the middle of its cell;
					// integer division rounds the half-size down for odd sizes.
					layout.Mjem(Node, myPoint.b() * cellSize + cellSize / 2, myPoint.a() * cellSize + cellSize / 2);
				}

				iterator.fj57();
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool gg()
		{
			return false;
		}

		public virtual bool Yjo0(rAp6 node)
		{
			return grid.Vjew(node);
		}

		public virtual int rjo6(rAp6 node)
		{
			return ((BV0j)cellMap.Get(node)).b();
		}

		public virtual int Yjov(rAp6 node)
		{
			return ((BV0j)cellMap.Get(node)).a();
		}

		public virtual bool MjoB(rAp6 node)
		{
			return Yjo0(node);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double gl()
		{
			return 1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int gm()
		{
			return 1;
		}

		public virtual bool gjoE()
		{
			return false;
		}

		public virtual int Ljoe(rAp6 node)
		{
			return 0;
		}

		public virtual int Vjo2(rAp6 node)
		{
			return 0;
		}

		public virtual void djob()
		{
			grid.a().Djb6(cellMap);
		}

		private mV0i grid;
		private NqCc cellMap;

		private int cellSize;
	}
}
