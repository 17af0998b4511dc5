using zaldaNia.Algorithms;

namespace qAP9
{
  /// <summary>
  /// Base-class for all tree-level assignment cost function.
  /// </summary>
  abstract class LevelAssignmentCost
  {

    /// <summary>
    /// Retrieves the cost induced to all nodes based on the given assignment.
    /// </summary>
    /// <param name="edges">The edges incident to the assignment level</param>
    /// <param name="assignments">The node assignments</param>
    /// <param name="maximumAssignment">The number of assignment levels</param>
    /// <returns>The cost of this assignment</returns>
    internal abstract double GetInducedCost(Edge[] edges, IDataProvider assignments, int maximumAssignment);

    /// <summary>
    /// Creates a new cost which uses a tradeoff mechanism with the weights 0.2, 0.4 and 0.4
    /// of the <see cref="SelfInducedCost"/>,
    /// the <see cref="SpreadCost"/> and 
    /// the <see cref="BalanceCost"/> respectively.
    /// </summary>
    /// <returns>the grouping costs.</returns>
    internal static LevelAssignmentCost CreateDefaultTradeoff() { return new TradeoffCost(0.2, 0.4, 0.4); }

    /// <summary>
    /// Provides a tradeoff of <see cref="SelfInducedCost"/>, 
    /// <see cref="SpreadCost"/>, and
    /// <see cref="BalanceCost"/> using the specified
    /// weight factors.
    /// </summary>
    /// <param name="weightSelfInduced">the self induced cost weight</param>
    /// <param name="weightSpread">the spread cost weight</param>
    /// <param name="weightBalance">the balance cost weight</param>
    /// <returns>a node assignment metric which is a tradeoff of the specified metrics.</returns>
    internal static LevelAssignmentCost CreateTradeoff(double weightSelfInduced, double weightSpread, double weightBalance) { return new TradeoffCost(weightSelfInduced, weightSpread, weightBalance); }

    /// <summary>
    /// Constructs a new self induced cost metric, i.e. the share of the edges whose end nodes
    /// have the same assignment.
    /// </summary>
    /// <returns>the self induced cost metric.</returns>
    internal static LevelAssignmentCost CreateSelfInducedCost() { return new SelfInducedCost(); }

    /// <summary>
    /// Constructs a new balance metric which is based on the edges inside each assignment
    /// and the number of edges incident to each assignment.
    /// </summary>
    /// <returns>the balance metric.</returns>
    internal static LevelAssignmentCost CreateBalanceCost() { return new BalanceCost(); }

    /// <summary>
    /// Constructs a new metric which counts the edges whose end nodes have different assignments.
    /// </summary>
    /// <returns>the metric.</returns>
    internal static LevelAssignmentCost CreateCrossingEdgeCount() { return new CrossingEdgeCount(); }

    /// <summary>
    /// Constructs a new metric which counts the edges whose end nodes have the same assignment.
    /// </summary>
    /// <returns>the metric.</returns>
    internal static LevelAssignmentCost CreateInnerEdgeCount() { return new InnerEdgeCount(); }

    /// <summary>
    /// Constructs a new spread cost metric which relates the edges inside the assignments
    /// to the number of nodes of each assignment.
    /// </summary>
    /// <returns>the metric.</returns>
    internal static LevelAssignmentCost CreateSpreadCost() { return new SpreadCost(); }

    /// <summary>
    /// Retrieves an integer array containing the number of nodes for each assignment level, indexed by the assignment level.
    /// </summary>
    /// <param name="graph">The graph to be counted</param>
    /// <param name="assignments">The node assignments</param>
    /// <param name="maximumAssignment">The number of assignment levels</param>
    /// <returns>An array of size <paramref name="maximumAssignment"/></returns>
    internal static int[] CountNodes(Graph graph, IDataProvider assignments, int maximumAssignment) {
      int[] res = new int[maximumAssignment];
      for (gqJh nc = graph.Vjbm(); nc.vj5N(); nc.fj57()) {
        res[assignments.GetInt(nc.qjnJ)]++;
      }
      return res;
    }

    /// <summary>
    /// Retrieves a matrix containing counters for each assignment level,
    /// where [0][assignment] contains the number of edges inside the assignment and [1][assignment]
    /// contains the number of edges that connect nodes with the given assignment to nodes with another assignment.
    /// </summary>
    /// <param name="edges">all edges that are incident to the node assignments</param>
    /// <param name="assignments">the node assignments</param>
    /// <param name="maximumAssignment">the number of assignment levels</param>
    /// <returns>an array of size [2][M] where M is the number of assignment levels</returns>
    internal static double[][] CountEdges(Edge[] edges, IDataProvider assignments, int maximumAssignment)
    {
      double[][] res = (double[][])gqw7.a(typeof(double), 2, maximumAssignment);
      for (int i = 0; i < edges.Length; i++) {
        Edge e = edges[i];
        if (assignments.GetInt(e.Source) == assignments.GetInt(e.Target)) {
          res[0][assignments.GetInt(e.Source)]++;
        } else {
          res[1][assignments.GetInt(e.Source)]++;
          res[1][assignments.GetInt(e.Target)]++;
        }
      }
      return res;
    }
    /// <summary>
    /// Class that implements a tradeoff function for several classes
    /// </summary>
    private class TradeoffCost : LevelAssignmentCost
    {
      private readonly double weightSelfInduced;
      private readonly double weightSpread;
      private readonly double weightBalance;
      private readonly SelfInducedCost selfInducedCost;
      private readonly SpreadCost spreadCost;
      private readonly BalanceCost balanceCost;

      internal TradeoffCost(double weightSelfInduced, double weightSpread, double weightBalance)
      {
        this.weightSelfInduced = weightSelfInduced;
        this.weightSpread = weightSpread;
        this.weightBalance = weightBalance;
        selfInducedCost = new SelfInducedCost();
        spreadCost = new SpreadCost();
        balanceCost = new BalanceCost();
      }

      internal override double GetInducedCost(Edge[] edges, IDataProvider assignments, int maximumAssignment) {
        return weightSelfInduced * selfInducedCost.GetInducedCost(edges, assignments, maximumAssignment) +
               weightSpread * spreadCost.GetInducedCost(edges, assignments, maximumAssignment) +
               weightBalance * balanceCost.GetInducedCost(edges, assignments, maximumAssignment);
      }
    }

    private class SelfInducedCost : LevelAssignmentCost 
    {

      internal override double GetInducedCost(Edge[] edges, IDataProvider assignments, int maximumAssignment) {
        if (edges.Length == 0) {
          return 0;
        }
        return LevelAssignmentCost.CreateInnerEdgeCount().GetInducedCost(edges, assignments, maximumAssignment) / edges.Length;
      }
    }

    private class BalanceCost : LevelAssignmentCost
    {
      internal override double GetInducedCost(Edge[] edges, IDataProvider assignments, int maximumAssignment) {
        if (edges.Length == 0) {
          return -0.5;
        }
        double res = 0;
        double[][] sizeMatrix = LevelAssignmentCost.CountEdges(edges, assignments, maximumAssignment);
        for (int i = 0; i < maximumAssignment; i++) {
          res += sizeMatrix[0][i] / edges.Length;
          double assignmentSize = sizeMatrix[0][i] + sizeMatrix[1][i];
          res -= assignmentSize * assignmentSize / (4d * edges.Length * edges.Length);
        }
        return res;
      }
    }

    /// <summary>
    /// Cost function that counts the edges whose end nodes have different assignments.
    /// </summary>
    private class CrossingEdgeCount : LevelAssignmentCost
    {
      internal override double GetInducedCost(Edge[] edges, IDataProvider assignments, int maximumAssignment) {
        int res = 0;
        for (int i = 0; i < edges.Length; i++) {
          Edge e = edges[i];
          if (assignments.GetInt(e.Source) == assignments.GetInt(e.Target)) {
            continue;
          }
          res++;
        }
        return res;
      }
    }

    private class InnerEdgeCount : LevelAssignmentCost
    {
      internal override double GetInducedCost(Edge[] edges, IDataProvider assignments, int maximumAssignment) {
        int res = 0;
        for (int i = 0; i < edges.Length; i++) {
          Edge e = edges[i];
          if (assignments.GetInt(e.Source) != assignments.GetInt(e.Target)) {
            continue;
          } 
          res++;
        }
        return res;
      }
    }

    private class SpreadCost : LevelAssignmentCost
    {
      internal override double GetInducedCost(Edge[] edges, IDataProvider assignments, int maximumAssignment) {
        if (edges.Length == 0) {
          return 0;
        }
        Graph graph = edges[0].Source.Graph;
        double innerForwards = LevelAssignmentCost.CreateInnerEdgeCount().GetInducedCost(edges, assignments, maximumAssignment);
        int[] countMatrix = LevelAssignmentCost.CountNodes(graph, assignments, maximumAssignment);

        int normalizer = 0;
        for (int i = 0; i < countMatrix.Length; i++) {
          if (countMatrix[i] > 0) {
            normalizer += countMatrix[i] * (countMatrix[i] - 1);
          }
        }
        return 1 - ((2d / (graph.qAm8() * (graph.qAm8() - 1))) * ((1 - 2 * innerForwards / edges.Length) * edges.Length + 0.5d * normalizer));
      }
    }
  }
}
