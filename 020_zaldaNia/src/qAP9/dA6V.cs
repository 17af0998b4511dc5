/*
 * Assigns each graph node a cell in a row-by-column grid so that nodes joined by edges sit close
 * together. The cost is the summed row-plus-column distance along every edge for which gAy7() is
 * false. The static entry point saves the graph's providers under three keys, runs up to twenty
 * restarts of simulated annealing and writes the cheapest grid into rowMap and columnMap. The
 * rows, columns and costs maps are shared state: Swap, SetPosition and UpdateIndices keep rows and
 * columns matched to the grid, and ComputeTotalCost fills the cost cache before the swaps read it.
 * When no node has a fixed position, an rlDQ layouter then runs with the computed rows and columns
 * registered on the graph.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class dA6V
    {
        /// <summary>
        /// Current column and row of each node in the working grid. Every write to the grid must be
        /// matched here, because Swap and ComputeCost take positions only from these maps.
        /// </summary>
        private NqCc columns;
        private NqCc rows;
        /// <summary>
        /// Cached per-node cost, filled by ComputeTotalCost and updated for the two swapped nodes
        /// when a move is accepted.
        /// </summary>
        private NqCc costs;
        /// <summary>
        /// Time-budget state for CanContinue: the value of gqw7.d() at the start, and the largest
        /// allowed difference from it.
        /// </summary>
        private long startTime;
        private long maxDuration;

        private khli abortHandler;

        /// <summary>
        /// Keys whose providers this class registers or removes on the graph. Their providers are
        /// saved before placement and put back afterwards, so a caller's providers under these keys
        /// survive the call.
        /// </summary>
        private static readonly object[] BackupKeys = new object[]
        {
            rlDQ.Rl8G,
            rlDQ.Xl8P,
            rlDZ.KlDy
        };
        private dA6V()
        {
        }
        /// <summary>
        /// Runs the placement. When no fixed positions exist, it also runs a layout with rowMap and
        /// columnMap registered on the graph. timeLimit caps the difference that CanContinue
        /// measures.
        /// </summary>
        internal static void a(LqyC graph, IDataProvider fixedPositions, int rowCount, int columnCount, NqCc rowMap, NqCc columnMap, long timeLimit)
        {
            IDataProvider[] backup = new IDataProvider[dA6V.BackupKeys.Length];
            for (int i = 0; i < dA6V.BackupKeys.Length; i++)
            {
                backup[i] = graph.ijb7(dA6V.BackupKeys[i]);
            }
            new dA6V().Place(graph, rowCount, columnCount, fixedPositions, rowMap, columnMap, timeLimit);
            if (!dA6V.HasFixedNodes(graph, fixedPositions))
            {
                graph.ujeh(rlDZ.KlDy, rowMap);
                graph.ujeh(rlDQ.Xl8P, columnMap);
                rlDQ layouter = new rlDQ();
                layouter.KY1Y((vlDV)6);
                layouter.jYOz(true);
                layouter.ApplyLayout(graph);
                // Both keys are removed after the layout, and the saved providers are then
                // re-registered; keys that had no provider before stay unregistered.
                graph.Ijbk(rlDZ.KlDy);
                graph.Ijbk(rlDQ.Xl8P);
            }
            for (int j = 0; j < dA6V.BackupKeys.Length; j++)
            {
                IDataProvider provider = backup[j];
                if (provider != null)
                {
                    graph.ujeh(dA6V.BackupKeys[j], provider);
                }
            }
        }
        /// <summary>
        /// Returns true as soon as any node has a non-null value in fixedPositions, and false for a
        /// null provider.
        /// </summary>
        private static bool HasFixedNodes(LqyC graph, IDataProvider fixedPositions)
        {
            if (fixedPositions != null)
            {
                gqJh cursor = graph.Vjbm();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    if (fixedPositions.Get(node) != null)
                    {
                        return true;
                    }
                    cursor.fj57();
                }
            }
            return false;
        }
        /// <summary>
        /// Checked between restarts and between cooling rounds but not inside a round, so a round
        /// that has started always runs all its iterations.
        /// </summary>
        private bool CanContinue()
        {
            return gqw7.d() - startTime <= maxDuration && !abortHandler.nYq9();
        }
        private void Place(LqyC graph, int rowCount, int columnCount, IDataProvider fixedPositions, NqCc rowMap, NqCc columnMap, long timeLimit)
        {
            // grid holds the working placement, and bestGrid holds a copy of the cheapest
            // placement found so far.
            rAp6[][] grid = (rAp6[][])gqw7.a(typeof(rAp6), rowCount, columnCount);
            maxDuration = timeLimit;
            startTime = gqw7.d();
            abortHandler = khli.shl7(graph);
            rows = uhOT.lhOB(new int[graph.yAmf()]);
            columns = uhOT.lhOB(new int[graph.yAmf()]);
            costs = uhOT.JhOv(new double[graph.yAmf()]);
            // The constant seed 42 means repeated calls on the same input draw the same random
            // sequence.
            hqDO random = new hqDO(42L);
            double bestCost = double.MaxValue;
            rAp6[][] bestGrid = (rAp6[][])gqw7.a(typeof(rAp6), rowCount, columnCount);
            rAp6[] nodes = graph.DAmL();
            rAp6[] movableNodes = GetMovableNodes(nodes, fixedPositions);
            // With at most one movable node no swap can happen, so only fixed positions are
            // written to the maps; the movable node, if there is one, gets no entry here.
            if (movableNodes.Length <= 1)
            {
                if (fixedPositions != null)
                {
                    gqJh cursor = graph.Vjbm();
                    while (cursor.vj5N())
                    {
                        rAp6 node = cursor.qjnJ;
                        ihHA position = (ihHA)fixedPositions.Get(node);
                        if (position != null)
                        {
                            rowMap.SetInt(node, position.Bj5G.jjg4());
                            columnMap.SetInt(node, position.gYF4.jjg4());
                        }
                        cursor.fj57();
                    }
                }
                return;
            }
            // Up to 20 restarts: the first starts from the layout-based order, and each later one
            // from the node array after random.a.
            for (int i = 0; i < 20; i++)
            {
                if (i != 0)
                {
                    FillRandomly(grid, nodes, random);
                }
                else
                {
                    FillFromLayout(grid, nodes, graph);
                }
                // Positions must be indexed before ApplyFixedPositions, which reads each node's
                // current cell in order to move it.
                UpdateIndices(grid);
                ApplyFixedPositions(grid, graph, fixedPositions);
                double cost = Anneal(grid, movableNodes, graph, random);
                // A restart replaces the best grid only when it is strictly cheaper, so on a tie
                // the earlier restart is kept.
                if (cost < bestCost)
                {
                    for (int j = 0; j < rowCount; j++)
                    {
                        for (int k = 0; k < bestGrid[j].Length; k++)
                        {
                            bestGrid[j][k] = grid[j][k];
                        }
                    }
                    bestCost = cost;
                }
                if (!CanContinue())
                {
                    break;
                }
            }
            // Empty cells are null and are skipped, so nodes that never got a cell receive no
            // entry in rowMap or columnMap.
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = 0; column < bestGrid[row].Length; column++)
                {
                    rAp6 node = bestGrid[row][column];
                    if (node != null)
                    {
                        rowMap.SetInt(node, row);
                        columnMap.SetInt(node, column);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the original array when fixedPositions is null; otherwise it returns a new array
        /// of the nodes with no fixed position. Fixed nodes are therefore never picked for swaps.
        /// </summary>
        private rAp6[] GetMovableNodes(rAp6[] nodes, IDataProvider fixedPositions)
        {
            if (fixedPositions == null)
            {
                return nodes;
            }
            Cqsf movable = new Cqsf();
            for (int i = 0; i < nodes.Length; i++)
            {
                rAp6 node = nodes[i];
                if (fixedPositions.Get(node) == null)
                {
                    movable.Add(node);
                }
            }
            return movable.Mqs4();
        }
        /// <summary>
        /// Simulated annealing over random swaps of two movable nodes. Only the swapped nodes' own
        /// costs are recomputed and compared with their cached values.
        /// </summary>
        private double Anneal(rAp6[][] grid, rAp6[] movableNodes, LqyC graph, hqDO random)
        {
            double totalCost = ComputeTotalCost(graph);
            // At least 1000 swaps per temperature and more for larger graphs: a yAmf() of 200
            // gives 4000.
            int iterations = System.Math.Max(1000, 20 * graph.yAmf());
            double temperature = 100.0;
            // The temperature starts at 100 and is multiplied by 0.85 each round. At most 43
            // rounds run before it drops to 0.1 or below, since 100 × 0.85^43 ≈ 0.092.
            while (temperature > 0.1 && CanContinue())
            {
                for (int i = 0; i < iterations; i++)
                {
                    rAp6 first = movableNodes[random.ejsh(movableNodes.Length)];
                    rAp6 second = movableNodes[random.ejsh(movableNodes.Length)];
                    // Picking the same node twice changes nothing but still uses up one iteration.
                    if (!object.ReferenceEquals(first, second))
                    {
                        // oldCost is read from the cost cache rather than recomputed.
                        double oldCost = costs.GetDouble(first) + costs.GetDouble(second);
                        Swap(first, second, grid);
                        double firstCost = ComputeCost(first);
                        double secondCost = ComputeCost(second);
                        double delta = firstCost + secondCost - oldCost;
                        if (Accept(delta, temperature, random))
                        {
                            totalCost += delta;
                            costs.SetDouble(first, firstCost);
                            costs.SetDouble(second, secondCost);
                        }
                        else
                        {
                            // A rejected move is undone by swapping the same pair back, which
                            // restores both cells and both position entries.
                            Swap(first, second, grid);
                        }
                    }
                }
                temperature *= 0.85;
            }
            return totalCost;
        }
        /// <summary>
        /// All four coordinates are read before any write, because SetPosition overwrites the
        /// entries that the second half of the swap needs.
        /// </summary>
        private void Swap(rAp6 first, rAp6 second, rAp6[][] grid)
        {
            int firstRow = rows.GetInt(first);
            int firstColumn = columns.GetInt(first);
            int secondRow = rows.GetInt(second);
            int secondColumn = columns.GetInt(second);
            grid[firstRow][firstColumn] = second;
            SetPosition(second, firstRow, firstColumn);
            grid[secondRow][secondColumn] = first;
            SetPosition(first, secondRow, secondColumn);
        }
        /// <summary>
        /// Improvements and equal moves are always accepted. A worse move is accepted when
        /// exp(-delta / temperature) is at least random.b(): a delta of 10 gives about 0.905 at
        /// temperature 100 but about 0.000045 at temperature 1.
        /// </summary>
        private bool Accept(double delta, double temperature, hqDO random)
        {
            return delta <= 0.0 || System.Math.Exp(-delta / temperature) >= random.b();
        }
        /// <summary>
        /// Rebuilds rows and columns from a freshly filled grid. Empty cells write nothing, so a
        /// node that is not in the grid keeps whatever entry it had before.
        /// </summary>
        private void UpdateIndices(rAp6[][] grid)
        {
            for (int i = 0; i < grid.Length; i++)
            {
                for (int j = 0; j < grid[i].Length; j++)
                {
                    rAp6 node = grid[i][j];
                    if (node != null)
                    {
                        rows.SetInt(node, i);
                        columns.SetInt(node, j);
                    }
                }
            }
        }
        /// <summary>
        /// random.a is called on the node array itself, and the cells are then filled row by row in
        /// the resulting order. Cells left over stay null, and nodes beyond the cell count are left
        /// out; every row is assumed to be as wide as row 0.
        /// </summary>
        private void FillRandomly(rAp6[][] grid, rAp6[] nodes, hqDO random)
        {
            random.a(nodes);
            int index = 0;
            for (int i = 0; i < grid.Length; i++)
            {
                rAp6[] row = grid[i];
                for (int j = 0; j < grid[0].Length; j++)
                {
                    row[j] = (index < nodes.Length ? nodes[index++] : null);
                }
            }
        }
        /// <summary>
        /// Moves each fixed node to its cell. If the cell is occupied, the node and the occupant
        /// are swapped; if it is empty, the node moves in and its previous cell is cleared.
        /// </summary>
        private void ApplyFixedPositions(rAp6[][] grid, LqyC graph, IDataProvider fixedPositions)
        {
            if (fixedPositions != null)
            {
                gqJh cursor = graph.Vjbm();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    ihHA position = (ihHA)fixedPositions.Get(node);
                    if (position != null)
                    {
                        int row = position.Bj5G.jjg4();
                        int column = position.gYF4.jjg4();
                        rAp6 occupant = grid[row][column];
                        if (occupant != null)
                        {
                            if (!object.ReferenceEquals(occupant, node))
                            {
                                Swap(node, occupant, grid);
                            }
                        }
                        else
                        {
                            // The node's previous cell comes from rows and columns, which
                            // UpdateIndices has just set.
                            grid[rows.GetInt(node)][columns.GetInt(node)] = null;
                            grid[row][column] = node;
                            SetPosition(node, row, column);
                        }
                    }
                    cursor.fj57();
                }
            }
        }
        private void SetPosition(rAp6 node, int row, int column)
        {
            rows.SetInt(node, row);
            columns.SetInt(node, column);
        }
        /// <summary>
        /// Registers an order map under Rl8G and runs rlDQ with it. Mqfm.a is then called on the
        /// nodes with LayoutOrderComparer, and the grid is filled row by row in the resulting
        /// order.
        /// </summary>
        private void FillFromLayout(rAp6[][] grid, rAp6[] nodes, LqyC graph)
        {
            NqCc order = graph.IjbT();
            graph.ujeh(rlDQ.Rl8G, order);
            rlDQ layouter = new rlDQ();
            // Graphs whose vAmy() exceeds 1000 use setting 4 instead of 1.
            if (graph.vAmy() > 1000)
            {
                layouter.KY1Y((vlDV)4);
            }
            else
            {
                layouter.KY1Y((vlDV)1);
            }
            layouter.LYOS(true);
            layouter.ApplyLayout(graph);
            graph.Ijbk(rlDQ.Rl8G);
            dA6V.LayoutOrderComparer comparer = new LayoutOrderComparer(order);
            Mqfm.a(nodes, comparer);
            // The order map is handed to graph.Djb6 only after the comparer has finished reading
            // it.
            graph.Djb6(order);
            int index = 0;
            for (int i = 0; i < grid.Length; i++)
            {
                rAp6[] row = grid[i];
                for (int j = 0; j < grid[0].Length; j++)
                {
                    row[j] = (index < nodes.Length ? nodes[index++] : null);
                }
            }
        }
        /// <summary>
        /// Recomputes and caches every node's cost. Each counted edge appears in the cost of both
        /// its endpoints, so the total counts it twice.
        /// </summary>
        private double ComputeTotalCost(LqyC graph)
        {
            double total = 0.0;
            gqJh cursor = graph.Vjbm();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                double cost = ComputeCost(node);
                costs.SetDouble(node, cost);
                total += cost;
                cursor.fj57();
            }
            return total;
        }
        /// <summary>
        /// Sums the row-plus-column distance to the other end of each in and out edge for which
        /// gAy7() is false. For example, a node at row 2, column 3 with a neighbour at row 0,
        /// column 1 adds 4.
        /// </summary>
        private double ComputeCost(rAp6 node)
        {
            int row = rows.GetInt(node);
            int column = columns.GetInt(node);
            double cost = 0.0;
            for (zaldaNia.Algorithms.Edge inEdge = node.CApn; inEdge != null; inEdge = inEdge.cAyg)
            {
                if (!inEdge.gAy7())
                {
                    cost += Math.Abs(column - columns.GetInt(inEdge.Source)) + Math.Abs(row - rows.GetInt(inEdge.Source));
                }
            }
            for (zaldaNia.Algorithms.Edge outEdge = node.GApt; outEdge != null; outEdge = outEdge.gAyd)
            {
                if (!outEdge.gAy7())
                {
                    cost += Math.Abs(column - columns.GetInt(outEdge.Target)) + Math.Abs(row - rows.GetInt(outEdge.Target));
                }
            }
            return cost;
        }
        /// <summary>
        /// Orders nodes by the int in the order map; ties are broken by each node's YAp5() minus
        /// XApW(), smaller first.
        /// </summary>
        private class LayoutOrderComparer : IComparer<object>
        {
            private readonly IDataProvider order;
            internal LayoutOrderComparer(IDataProvider order)
            {
                this.order = order;
            }
            public int Compare(object x, object y)
            {
                int first = this.order.GetInt(x);
                int second = this.order.GetInt(y);
                int result = aA0I.a(first, second);
                if (result == 0)
                {
                    rAp6 node = (rAp6)x;
                    int firstBalance = node.YAp5() - node.XApW();
                    rAp6 node2 = (rAp6)y;
                    int secondBalance = node2.YAp5() - node2.XApW();
                    return aA0I.a(firstBalance, secondBalance);
                }
                return result;
            }
        }
    }
}
