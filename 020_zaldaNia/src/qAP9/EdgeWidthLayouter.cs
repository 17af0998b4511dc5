/*
 * Two wVT6 implementations that report, per node, whether it takes part and what grid it gets.
 * EVEv answers from the mV0i data alone, with zero sizes and offsets and a factor of 1. DVEE does
 * its work in gf. A first pass over the nodes derives one grid scale from the space each port can
 * get. A second pass stores each node's grid size and offset in three maps made by the graph's
 * IjbT. Its getters read those maps, so gf must run before them, and djob passes the maps to the
 * graph's Djb6 afterwards.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{

	/// <summary>
	/// Inclusion follows data.Vjew, every size and offset is 0 and gl is 1.0, so gf must run before
	/// Yjo0 or MjoB.
	/// </summary>
	internal class EVEv : wVT6
	{
		[System.Runtime.CompilerServices.SpecialName] public virtual bool gg()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName] public virtual void gf(mV0i data)
		{
			nodeData = data;
		}

		public virtual bool Yjo0(rAp6 node)
		{
			return nodeData.Vjew(node);
		}

		public virtual int rjo6(rAp6 node)
		{
			return 0;
		}

		public virtual int Yjov(rAp6 node)
		{
			return 0;
		}

		public virtual bool MjoB(rAp6 node)
		{
			return nodeData.Vjew(node);
		}

		[System.Runtime.CompilerServices.SpecialName] public virtual double gl()
		{
			return 1.0;
		}

		[System.Runtime.CompilerServices.SpecialName] public virtual int gm()
		{
			return 1;
		}

		public virtual bool gjoE()
		{
			return true;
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
		}

		private mV0i nodeData;
	}
	internal class DVEE : wVT6
	{
		/// <summary>
		/// Scale starts at gridSpacing and only falls, to the smallest half-size per port over all
		/// included nodes, so it never exceeds gridSpacing.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName] public virtual void gf(mV0i data)
		{
			nodeData = data;
			LqyC graph = (LqyC) data.a();
			includedNodes = graph.IjbT();
			gridSizes = graph.IjbT();
			gridOffsets = graph.IjbT();
			double scale = gridSpacing;
			IDataProvider insetProvider = graph.ijb7(zV6O.RV61);
			IDataProvider borderProvider = graph.ijb7(fVBV.SVBq);
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				if (!data.Vjew(node))
				{
					includedNodes.SetBool(node, false);
					continue;
				}
				includedNodes.SetBool(node, true);
				int[][] portCounts = data.a(node, (jVb7) null);
				int[] sideCounts = new int[4];
				for (int side = 0; side < 4; side++)
				{
					int first = portCounts[side][0];
					int second = portCounts[side][2];
					// Equal counts [0] and [2] are taken as they are; otherwise the larger one
					// less (1 - [1]) is used, at least 0. For example, 3 and 5 give 4 when [1] is
					// 0 and 5 when [1] is 1.
					if (first == second)
					{
						sideCounts[side] = first;
					}
					else
					{
						int larger = first < second ? second : first;
						sideCounts[side] = Math.Max(0, larger - (1 - portCounts[side][1]));
					}
				}
				int inset = 0;
				if (insetProvider != null)
				{
					inset = insetProvider.GetInt(node);
				}
				int top = 0;
				int bottom = 0;
				int left = 0;
				int right = 0;
				if (borderProvider != null)
				{
					fVBV.rVB3 borders = (fVBV.rVB3) borderProvider.Get(node);
					if (borders != null)
					{
						top = borders.a();
						bottom = borders.b();
						left = borders.c();
						right = borders.d();
					}
				}
				// Sides 1 and 3 divide the height and sides 0 and 2 the width; each axis uses its
				// busier side.
				int portsAlongHeight = sideCounts[1] > sideCounts[3] ? sideCounts[1] : sideCounts[3];
				int portsAlongWidth = sideCounts[0] > sideCounts[2] ? sideCounts[0] : sideCounts[2];
				double halfWidth = (graph.rjam(node) - left - right) / 2.0;
				double halfHeight = (graph.Cjap(node) - top - bottom) / 2.0;
				// Inset is capped at the floor of the smaller inner half-size, so the halves stay
				// non-negative after subtraction whenever the borders leave room.
				if (inset > Math.Min(halfWidth, halfHeight))
				{
					inset = gqw7.a(Math.Floor(Math.Min(halfWidth, halfHeight)));
				}
				halfWidth -= inset;
				halfHeight -= inset;
				// Starting at 2147483647 means an axis with no ports leaves scale unchanged.
				double widthPerPort = 2147483647.0;
				double heightPerPort = 2147483647.0;
				if (portsAlongHeight > 0)
				{
					heightPerPort = halfHeight / portsAlongHeight;
				}
				if (heightPerPort < scale)
				{
					scale = heightPerPort;
				}
				if (portsAlongWidth > 0)
				{
					widthPerPort = halfWidth / portsAlongWidth;
				}
				if (widthPerPort < scale)
				{
					scale = widthPerPort;
				}
			}
			// Any edge with active constraints, or a node with zero room per port, forces scale 1.
			if (scale == 0.0 || HasEdgeConstraints(graph))
			{
				scale = 1.0;
			}
			// Scale is snapped to a whole number or a unit fraction, and subdivision splits
			// gridSpacing into that many steps. With gridSpacing 10, a scale of 3.4 becomes 3,
			// subdivision is ceil(10/3) = 4 and scale becomes 2.5. A scale of 0.4 becomes 1/3 and
			// subdivision 30.
			if (scale > 1.0)
			{
				scale = Math.Floor(scale);
			}
			else
			{
				scale = 1.0 / Math.Ceiling(1.0 / scale);
			}
			subdivision = gqw7.a(Math.Ceiling(gridSpacing / scale));
			scale = (double) gridSpacing / subdivision;
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				if (!data.Vjew(node))
				{
					continue;
				}
				int inset = 0;
				if (insetProvider != null)
				{
					inset = insetProvider.GetInt(node);
				}
				int top = 0;
				int bottom = 0;
				int left = 0;
				int right = 0;
				if (borderProvider != null)
				{
					fVBV.rVB3 borders = (fVBV.rVB3) borderProvider.Get(node);
					if (borders != null)
					{
						top = borders.a();
						bottom = borders.b();
						left = borders.c();
						right = borders.d();
					}
				}
				double halfWidth = graph.rjam(node) / 2.0;
				double halfHeight = graph.Cjap(node) / 2.0;
				// Whole grid cells cover each half, so the counts are always even: halfWidth 25
				// with gridSpacing 10 gives 6 columns.
				int columns = gqw7.a(Math.Ceiling(halfWidth / gridSpacing)) * 2;
				int rows = gqw7.a(Math.Ceiling(halfHeight / gridSpacing)) * 2;
				if (inset > Math.Min((2.0 * halfWidth - left - right) / 2.0, (2.0 * halfHeight - top - bottom) / 2.0))
				{
					inset = gqw7.a(Math.Floor(Math.Min((2.0 * halfWidth - left - right) / 2.0, (2.0 * halfHeight - top - bottom) / 2.0)));
				}
				// The offset centres the inset area on the subdivided grid: 6 columns, subdivision
				// 4, scale 2.5 and inset 0 give 12 - floor(25 / 2.5) = 2.
				int offsetX = gqw7.a(columns * subdivision / 2 - Math.Floor((halfWidth - inset) / scale));
				int offsetY = gqw7.a(rows * subdivision / 2 - Math.Floor((halfHeight - inset) / scale));
				gridOffsets.Set(node, new BV0j(offsetX, offsetY));
				gridSizes.Set(node, new BV0j(columns, rows));
			}
		}

		[System.Runtime.CompilerServices.SpecialName] public virtual bool gg()
		{
			return false;
		}
		/// <summary>
		/// True when edgeData is set and some edge has non-null constraints whose d() is false and
		/// whose i() is positive.
		/// </summary>
		private bool HasEdgeConstraints(LqyC graph)
		{
			if (edgeData == null)
			{
				return false;
			}
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				vVbm constraints = edgeData.b(edge);
				if (constraints == null)
				{
					continue;
				}
				if (constraints.d())
				{
					continue;
				}
				if (constraints.i() > 0)
				{
					return true;
				}
			}
			return false;
		}

		public virtual int Ljoe(rAp6 node)
		{
			return ((BV0j) gridOffsets.Get(node)).b();
		}

		public virtual int Vjo2(rAp6 node)
		{
			return ((BV0j) gridOffsets.Get(node)).a();
		}

		public virtual bool Yjo0(rAp6 node)
		{
			return includedNodes.GetBool(node);
		}

		public virtual int rjo6(rAp6 node)
		{
			return ((BV0j) gridSizes.Get(node)).b();
		}

		public virtual int Yjov(rAp6 node)
		{
			return ((BV0j) gridSizes.Get(node)).a();
		}

		public virtual bool MjoB(rAp6 node)
		{
			return Yjo0(node);
		}

		[System.Runtime.CompilerServices.SpecialName] public virtual double gl()
		{
			return subdivision;
		}

		[System.Runtime.CompilerServices.SpecialName] public virtual int gm()
		{
			return 1;
		}

		public virtual bool gjoE()
		{
			return true;
		}

		/// <summary>
		/// Call this after the last getter, since it passes the three maps built in gf to the
		/// graph's Djb6.
		/// </summary>
		public virtual void djob()
		{
			nodeData.a().Djb6(includedNodes);
			nodeData.a().Djb6(gridSizes);
			nodeData.a().Djb6(gridOffsets);
		}

		public DVEE(int gridSpacing, jVb7 edgeData)
		{
			this.gridSpacing = gridSpacing;
			this.edgeData = edgeData;
		}

		private mV0i nodeData;
		private NqCc includedNodes;
		private NqCc gridSizes;
		private NqCc gridOffsets;
		private int subdivision;
		private int gridSpacing;
		private readonly jVb7 edgeData;
	}
}
