/*
 * Works out, for the nodes of a graph, which side strategies each may use and how many rows and
 * columns each is split into, storing everything in one DA9c that is returned. a() sets the three
 * fields first, since every later step reads them: InitStrategies fills gridValues for nodes whose
 * XApW() is nonzero, and InitDefaultSizes gives nodes whose XApW() is zero one-entry count and
 * scaling arrays. CalculateSizes then walks a component from each given node, lets every strategy
 * write its counts, and UpdateComponentSizes picks a size for the start node and passes it on.
 * Last, a provider over the result is registered under fl3B.Al3E.
 */
namespace qAP9
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Assigns side strategies to the nodes of a graph and computes how the
	/// nodes are subdivided into rows and columns.
	/// </summary>
	internal class CAUl
	{
		/// <summary>
		/// The computed data
		/// </summary>
		private DA9c dataSide;

		/// <summary>
		/// Contains the side strategies of the nodes
		/// </summary>
		private NqCc gridValues;

		/// <summary>
		/// Node directedness values
		/// </summary>
		private IlmA nodeDirectednessValues;

		/// <summary>
		/// Each call replaces all three fields, so an instance holds only the state of its latest
		/// run. InitStrategies must come before CalculateSizes, because ApplyStrategies and
		/// ApplyStrategy read the lists in gridValues.
		/// </summary>
		internal virtual DA9c a(LqyC graph, Cqsf nodes, IDataProvider edgeProvider, IDataProvider nodeScalings, IlmA nodeDirectedness)
		{
			dataSide = new DA9c(graph, edgeProvider, nodeDirectedness);
			nodeDirectednessValues = nodeDirectedness;
			gridValues = uhOT.chOk();
			InitStrategies(graph, nodeScalings);
			InitDefaultSizes(graph);
			CalculateSizes(nodes);
			// The provider reads owner.dataSide whenever it is queried, so it answers from
			// whatever DA9c the owner holds at that moment.
			dataSide.Vjew().ujeh(fl3B.Al3E, new GridIndexProvider(this));
			dataSide.uA9t.Add(fl3B.Al3E);
			return dataSide;
		}

		/// <summary>
		/// Assigns the possible side strategies to each node of the graph
		/// </summary>
		private void InitStrategies(LqyC graph, IDataProvider nodeScalings)
		{
			// When the graph has no such provider, m stays null and only the scaling decides the
			// strategy list.
			IDataProvider typeProvider = graph.ijb7(bljL.Sljn);
			System.Collections.Generic.IList<object>[] possibleSidesPerNodeCombinationArray = CreateDefaultStrategies();
			gqJh nc = graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				if (node.XApW() == 0)
				{
					nc.fj57();
					continue;
				}
				bljL.tlYH m = typeProvider == null ? null : (bljL.tlYH)typeProvider.Get(node);
				// Nodes passing dataSide.b or d choose from the shared default lists. Any other
				// node gets a single zA9N built from its directedness value.
				if (dataSide.b(node) || d(node))
				{
					// The scaling indexes the six-slot array from CreateDefaultStrategies, so it
					// must lie in 0..5. Scaling 1 is tested before m, so a type value never
					// overrides it.
					int scaling = nodeScalings.GetInt(node);
					if (scaling == 1)
					{
						gridValues.Set(node, possibleSidesPerNodeCombinationArray[1]);
					}
					else if (m != null && m.MlYA != 4 && UAUC.a(node, m.MlYA))
					{
						gridValues.Set(node, CreateFixedStrategies(m.MlYA));
					}
					else
					{
						// The same list object is stored for every node with this scaling. For
						// example, scaling 2 gives the four entries UAUC.a(1), a(0), a(3), a(2).
						gridValues.Set(node, possibleSidesPerNodeCombinationArray[scaling]);
					}
				}
				else
				{
					zA9N strategy = new zA9N();
					strategy.a(nodeDirectednessValues.aj4v(node));
					gridValues.Set(node, CreateStrategyList(strategy));
				}
				nc.fj57();
			}
		}

		/// <summary>
		/// Returns a new list holding just this strategy; CreateFixedStrategies appends further
		/// entries to it.
		/// </summary>
		private static System.Collections.Generic.IList<object> CreateStrategyList(zA9V edgeDir)
		{
			System.Collections.Generic.IList<object> l = new Lqf3();
			l.Add(edgeDir);
			return l;
		}

		/// <summary>
		/// Every entry is marked with a(true). For nodeDir 3 the list is UAUC.a(3), a(0), a(1); for
		/// any other value it holds UAUC.a(nodeDir) alone.
		/// </summary>
		private static System.Collections.Generic.IList<object> CreateFixedStrategies(int nodeDir)
		{
			zA9V idir = UAUC.a(nodeDir);
			idir.a(true);
			System.Collections.Generic.IList<object> l = CreateStrategyList(idir);
			if (nodeDir == 3)
			{
				zA9V odir = UAUC.a(0);
				odir.a(true);
				l.Add(odir);
				zA9V sdir = UAUC.a(1);
				sdir.a(true);
				l.Add(sdir);
			}
			return l;
		}

		private System.Collections.Generic.IList<object>[] CreateDefaultStrategies()
		{
			// Slots are indexed by scaling, not by order of creation. Slot 1 holds UAUC.a(4) and
			// slot 3 holds UAUC.a(5); slots 0, 2, 4 and 5 hold 3, 4, 2 and 3 entries.
			System.Collections.Generic.IList<object>[] result = new System.Collections.Generic.IList<object>[6];
			System.Collections.Generic.IList<object> l0 = new Lqf3();
			l0.Add(UAUC.a(4));
			result[1] = l0;
			System.Collections.Generic.IList<object> l1 = new Lqf3();
			l1.Add(UAUC.a(1));
			l1.Add(UAUC.a(0));
			l1.Add(UAUC.a(3));
			result[0] = l1;
			System.Collections.Generic.IList<object> l2 = new Lqf3();
			l2.Add(UAUC.a(1));
			l2.Add(UAUC.a(0));
			result[4] = l2;
			System.Collections.Generic.IList<object> l3 = new Lqf3();
			l3.Add(UAUC.a(1));
			l3.Add(UAUC.a(0));
			l3.Add(UAUC.a(3));
			l3.Add(UAUC.a(2));
			result[2] = l3;
			System.Collections.Generic.IList<object> l4 = new Lqf3();
			l4.Add(UAUC.a(1));
			l4.Add(UAUC.a(0));
			l4.Add(UAUC.a(2));
			result[5] = l4;
			System.Collections.Generic.IList<object> l6 = new Lqf3();
			l6.Add(UAUC.a(5));
			result[3] = l6;
			return result;
		}

		/// <summary>
		/// Calculates the size of a node and applies the strategies to the other nodes of its component
		/// </summary>
		/// <param name="connectedNodes"> The nodes of the component </param>
		private void UpdateComponentSizes(rAp6 currentPortNode, rAp6[] connectedNodes)
		{
			// ComputeSize has already stored its chosen option for the node before old is read
			// here.
			int size = ComputeSize(currentPortNode);
			Bhm5 old = dataSide.sj2T(currentPortNode);
			dataSide.a(currentPortNode, size);
			// For size 3, row values derived from the old width are copied onto each neighbour.
			if (size == 3)
			{
				NqCc rows = dataSide.b(gqw7.a(old.Width), currentPortNode);
				gqJh nc = currentPortNode.LApb();
				while (nc.vj5N())
				{
					rAp6 neighbour = nc.qjnJ;
					dataSide.b(neighbour, rows.GetInt(neighbour));
					nc.fj57();
				}
			}
			// Index 0 is the start node itself, since CollectComponent adds it first. Each other
			// node follows the first node from cAp2(): it either copies that node's value from
			// dataSide.i or applies the strategy that node chose.
			for (int i = 1; i < connectedNodes.Length; ++i)
			{
				rAp6 currentNode = connectedNodes[i];
				rAp6 opposite = currentNode.cAp2().qjnJ;
				if (currentNode.XApW() <= 0)
				{
					dataSide.a(currentNode, dataSide.i(opposite));
				}
				else
				{
					ApplyStrategy(currentNode);
				}
			}
		}

		/// <summary>
		/// An aspect ratio of 0 takes the option with the smallest squared distance from the
		/// origin. Otherwise the column option from the first counts is compared with the row
		/// option from the second counts, and ties go to the row option. For example, with ratio 2,
		/// a column option (2,1) scores 0 and a row option (3,2) scores 0.5, so the column option
		/// wins.
		/// </summary>
		private int ComputeSize(rAp6 node)
		{
			IntArray firstCounts = dataSide.d(node);
			IntArray secondCounts = dataSide.c(node);
			IntArray[] scalings = dataSide.e(node);
			IntArray rowScaling = scalings[0];
			IntArray columnScaling = scalings[1];
			double aspectRatio = bljL.a(dataSide.Vjew()).Fj4u(node).b();
			int resultSize;
			Bhm5 rowsSide, columnsSide, theSide;
			if (aspectRatio == 0)
			{
				Bhm5 minSize = SmallestOption(firstCounts);
				resultSize = rowScaling.a(gqw7.a(minSize.Width));
				rowsSide = minSize;
			}
			else
			{
				columnsSide = BestRowOption(secondCounts, aspectRatio);
				theSide = BestColumnOption(firstCounts, aspectRatio);
				double colDscore = AspectRatioDeviation(gqw7.a(theSide.Width), gqw7.a(theSide.Height), aspectRatio);
				double rowDscore = AspectRatioDeviation(gqw7.a(columnsSide.Width), gqw7.a(columnsSide.Height), aspectRatio);
				if (colDscore < rowDscore)
				{
					rowsSide = theSide;
					resultSize = rowScaling.a(gqw7.a(theSide.Width));
				}
				else
				{
					rowsSide = columnsSide;
					resultSize = columnScaling.a(gqw7.a(columnsSide.Height));
				}
			}
			dataSide.a(node, rowsSide);
			return resultSize;
		}

		/// <summary>
		/// Applies the strategy of the neighbouring node whose id matches the strategy chosen for that neighbour
		/// </summary>
		private void ApplyStrategy(rAp6 node)
		{
			// Looks up the neighbour's stored option and strategy id, then runs the first strategy
			// in the neighbour's list whose ujb8() equals that id. If none matches, it throws
			// InvalidOperationException.
			rAp6 otherNode = node.cAp2().qjnJ;
			Bhm5 best = dataSide.sj2T(otherNode);
			int strategyId = dataSide.i(otherNode);
			IIterator result = mqf8.c<object>((System.Collections.Generic.IList<object>)gridValues.Get(otherNode));
			while (result.HasNext())
			{
				zA9V strategy = (zA9V)result.Next();
				if (strategy.ujb8() == strategyId)
				{
					strategy.ijbD(node, best, dataSide);
					return;
				}
			}
			throw new System.InvalidOperationException("Invalid strategy id " + strategyId.ToString() + "!");
		}

		/// <summary>
		/// Calculates the row and column counts of the nodes
		/// </summary>
		private void CalculateSizes(Cqsf nodes)
		{
			khli services = khli.shl7(dataSide.Vjew());
			gqJh it = nodes.iqsw();
			while (it.vj5N())
			{
				rAp6 node = it.qjnJ;
				// Nothing marks nodes as done, so a node reached from several entries of nodes is
				// processed once for each.
				rAp6[] component = CollectComponent(node);
				// The component is processed from the last collected node back to the start node.
				for (int i = component.Length - 1; i >= 0; --i)
				{
					rAp6 currentNode = component[i];
					if (currentNode.XApW() <= 0)
						continue;
					services.nYq9();
					// InitializeCounts sets every slot to int.MaxValue, the value that
					// BestRowOption, BestColumnOption and SmallestOption skip as empty. The node's
					// strategies then write into these arrays.
					int segments = dataSide.Kj26(currentNode);
					IntArray xs = new IntArray(segments);
					IntArray ys = new IntArray(segments);
					IntArray[] arrays = new IntArray[2];
					InitializeCounts(xs, ys, arrays);
					ApplyStrategies(currentNode, xs, ys, arrays);
					dataSide.b(currentNode, ys);
					dataSide.a(currentNode, xs);
					dataSide.a(currentNode, arrays);
				}
				UpdateComponentSizes(node, component);
				it.fj57();
			}
		}

		/// <summary>
		/// arrays[0] takes the length of ys and arrays[1] the length of xs; every slot of all four
		/// arrays starts at int.MaxValue.
		/// </summary>
		private static void InitializeCounts(IntArray xs, IntArray ys, IntArray[] arrays)
		{
			for (int i = 0; i < xs.a(); ++i)
			{
				xs.a(i, int.MaxValue);
			}
			for (int i = 0; i < ys.a(); ++i)
			{
				ys.a(i, int.MaxValue);
			}
			IntArray xsVal = new IntArray(ys.a());
			IntArray ysVal = new IntArray(xs.a());
			for (int i = 0; i < xsVal.a(); ++i)
			{
				xsVal.a(i, int.MaxValue);
			}
			for (int i = 0; i < ysVal.a(); ++i)
			{
				ysVal.a(i, int.MaxValue);
			}
			arrays[0] = xsVal;
			arrays[1] = ysVal;
		}

		/// <summary>
		/// Each strategy writes into the same arrays, in list order.
		/// </summary>
		private void ApplyStrategies(rAp6 n, IntArray xs, IntArray ys, IntArray[] arrays)
		{
			IIterator result = mqf8.c<object>((System.Collections.Generic.IList<object>)gridValues.Get(n));
			while (result.HasNext())
			{
				((zA9V)result.Next()).pjbs(n, xs, ys, arrays, dataSide);
			}
		}

		/// <summary>
		/// Get the best option for a row/column entry side combination from the set of all alternatives
		/// </summary>
		/// <returns> point with the best entry value in x, and its index in y </returns>
		private static Bhm5 BestRowOption(IntArray ncMap, double aspectRatio)
		{
			int theBestColumnRect = 1;
			int theBestRowRect = 1;
			double bestAspectRatioValue = double.MaxValue;
			int previousRow = int.MaxValue;
			for (int nr = 0; nr < ncMap.a(); nr++)
			{
				int currentRow = ncMap.a(nr);
				// only entries smaller than the previous entry are considered
				if (currentRow != int.MaxValue && currentRow < previousRow)
				{
					double currentAspectRatioValue = AspectRatioDeviation(currentRow, nr, aspectRatio);
					if (currentAspectRatioValue <= bestAspectRatioValue)
					{
						bestAspectRatioValue = currentAspectRatioValue;
						theBestColumnRect = currentRow;
						theBestRowRect = nr;
					}
				}
				previousRow = currentRow;
			}
			return new Bhm5(theBestColumnRect, theBestRowRect);
		}

		/// <summary>
		/// Get the best option for a row/column entry side combination from the set of all alternatives
		/// </summary>
		/// <returns> point with the best index in x, and its entry value in y </returns>
		private static Bhm5 BestColumnOption(IntArray node2cell, double aspect_ratio)
		{
			int minimumRow = 1;
			int minimumColumn = 1;
			double smallestValue = double.MaxValue;
			int previousRow = int.MaxValue;
			for (int nr = 1; nr < node2cell.a(); nr++)
			{
				int currentRow = node2cell.a(nr);
				// only entries smaller than the previous entry are considered
				if (currentRow != int.MaxValue && currentRow < previousRow)
				{
					double value = AspectRatioDeviation(nr, currentRow, aspect_ratio);
					if (value <= smallestValue)
					{
						smallestValue = value;
						minimumColumn = nr;
						minimumRow = currentRow;
					}
				}
				previousRow = currentRow;
			}
			return new Bhm5(minimumColumn, minimumRow);
		}

		/// <summary>
		/// Chooses the entry with the smallest sum of the squared index and the squared entry value
		/// </summary>
		/// <param name="node2cell"> the entries </param>
		private static Bhm5 SmallestOption(IntArray node2cell)
		{
			int theColumnRect = 1;
			int theRowRect = 1;
			double bestAspectRatioValue = double.MaxValue;
			for (int m = 0; m < node2cell.a(); m++)
			{
				if (node2cell.a(m) == int.MaxValue)
				{
					continue;
				}

				double currentValue = node2cell.a(m) * node2cell.a(m) + m * m;
				if (currentValue <= bestAspectRatioValue)
				{
					bestAspectRatioValue = currentValue;
					theColumnRect = m;
					theRowRect = node2cell.a(m);
				}
			}
			return new Bhm5(theColumnRect, theRowRect);
		}

		/// <summary>
		/// Initializes the rows, columns and scalings of the nodes without connections
		/// from the node sizes
		/// </summary>
		/// <param name="graph"> </param>
		private void InitDefaultSizes(LqyC graph)
		{
			IntArray[] scaling = new IntArray[2];
			gqJh nc = graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				if (node.XApW() != 0)
				{
					nc.fj57();
					continue;
				}
				IntArray rows = new IntArray(1);
				IntArray columns = new IntArray(1);
				IntArray columnScaling = new IntArray(1);
				IntArray rowScaling = new IntArray(1);
				Bhm5 size = dataSide.f(node);
				int nodeWidth = gqw7.a(size.Width);
				int nodeHeight = gqw7.a(size.Height);
				for (int m = 0; m < rows.a(); m++)
				{
					rows.a(m, nodeWidth);
				}
				for (int n = 0; n < columns.a(); n++)
				{
					columns.a(n, nodeHeight);
				}
				for (int m = 0; m < columnScaling.a(); m++)
				{
					columnScaling.a(m, 1);
				}
				for (int n = 0; n < rowScaling.a(); n++)
				{
					rowScaling.a(n, 1);
				}
				dataSide.b(node, columns);
				dataSide.a(node, rows);
				scaling[0] = rowScaling;
				scaling[1] = columnScaling;
				dataSide.a(node, scaling);
				nc.fj57();
			}
		}

		internal virtual bool d(rAp6 node)
		{
			return nodeDirectednessValues.Fj4u(node) != null;
		}

		/// <summary>
		/// Performs a breadth-first walk from n, which comes first in the result. Nodes passing
		/// dataSide.b or d hand all their neighbours to LqOu. Other nodes enqueue only neighbours
		/// that fail both checks.
		/// </summary>
		private rAp6[] CollectComponent(rAp6 n)
		{
			Cqsf result = new Cqsf();
			Cqsf queue = new Cqsf(n);
			while (!queue.kqOp())
			{
				rAp6 cur = queue.GqsS();
				result.Add(cur);
				if (dataSide.b(cur) || d(cur))
				{
					queue.LqOu(cur.LApb());
					continue;
				}

				gqJh it = cur.LApb();
				while (it.vj5N())
				{
					rAp6 neighbour = it.qjnJ;
					if (!dataSide.b(neighbour) && !d(neighbour))
					{
						queue.Add(neighbour);
					}
					it.fj57();
				}
			}
			return result.Mqs4();
		}

		private static double AspectRatioDeviation(int width, int height, double aspect_ratio)
		{
			double tempD = (double) width / (double) height;
			return System.Math.Sqrt((aspect_ratio - tempD) * (aspect_ratio - tempD));
		}

		/// <summary>
		/// Maps each node to dataSide.fjbI(node) for consumers of the registered key.
		/// </summary>
		private sealed class GridIndexProvider : DataProviderBase
		{
			private readonly CAUl owner;
			public GridIndexProvider(CAUl e)
			{
				owner = e;
			}
			public override int GetInt(object e)
			{
				return owner.dataSide.fjbI((rAp6) e);
			}
		}
	}

}
