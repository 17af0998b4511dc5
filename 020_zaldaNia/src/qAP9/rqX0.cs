/*
 * Computes eigenvector centrality for every node of the graph and writes each value into the given
 * node map. It builds per-node neighbor index lists and seeds up to two random start vectors. Each
 * seed runs power iteration that alternates multiplication and max-normalization until two
 * successive vectors differ by at most the tolerance. If neither attempt converges, every node
 * gets 0.0 and false is returned.
 */
using System;
using System.Linq;
using zaldaNia.Algorithms;

namespace qAP9
{
	///<summary>
	/// Eigenvector centrality computed by power iteration.
	///</summary>
	///<remarks>
	/// Each node receives the sum of the eigencentralities of the adjacent nodes.<br/>
	/// The product of the vector with the adjacency matrix is computed in O(v+e) time per iteration step.
	///</remarks>
	internal class rqX0
	{
		private rqX0()
		{
		}

		///<summary>
		/// Returns false if no convergence.
		/// </summary>
		internal static bool a(Graph graph, NqCc centrality, double tolerance = 0.001)
		{
			// An empty graph reports success without writing any values.
			if (graph.yAmf() == 0)
			{
				return true;
			}
			chOO copy = new chOO(graph);
			Wqon.a(graph, copy, false);
			int[][] adjacency = BuildAdjacency(graph);
			// The tolerance is floored at 1E-08, so a tolerance of 0 becomes 1E-08.
			double limit = Math.Max(tolerance, 1E-08);
			float[] vector = ComputeEigenvector(adjacency, limit);
			bool result = vector != null;
			double value;
			gqJh nodes = graph.Vjbm();
			rAp6 node;
			while (nodes.vj5N())
			{
				node = nodes.qjnJ;
				// mApJ indexes the vector exactly as BuildAdjacency indexed the rows, so it must
				// lie in 0..yAmf()-1.
				value = result ? vector[node.mApJ()] : 0.0;
				centrality.SetDouble(node, value);
				nodes.fj57();
			}
			copy.xY6i();
			return result;
		}

		private static int[][] BuildAdjacency(Graph graph)
		{
			int[][] adjacency = new int[graph.yAmf()][];
			gqJh nodes = graph.Vjbm();
			rAp6 node;
			while (nodes.vj5N())
			{
				node = nodes.qjnJ;
				gqJh neighbors = node.HApe();
				// Each row is sized by the neighbor count and filled in the neighbor cursor's
				// order.
				int[] indices = new int[neighbors.lj5o];
				int count = 0;
				while (neighbors.vj5N())
				{
					indices[count++] = neighbors.qjnJ.mApJ();
					neighbors.fj57();
				}
				adjacency[node.mApJ()] = indices;
				nodes.fj57();
			}
			return adjacency;
		}

		private static float[] ComputeEigenvector(int[][] adjacency, double tolerance)
		{
			int count = adjacency.Length;
			// The fixed seed makes results repeatable across calls, and the second attempt
			// continues the same random sequence.
			hqDO random = new hqDO(42L);
			int attempt = 0;
			while (attempt < 2)
			{
				float[] start = new float[count];
				int index = 0;
				while (index < count)
				{
					start[index] = random.c();
					index++;
				}
				float[] result = PowerIterate(adjacency, start, tolerance);
				if (result != null)
				{
					return result;
				}
				attempt++;
			}
			return null;
		}

		private static float[] PowerIterate(int[][] adjacency, float[] start, double tolerance)
		{
			float[] current = start;
			int count = adjacency.Length;
			Normalize(current);
			float[] next = new float[count];
			int iteration = 0;
			// Each of the up to 500 rounds applies the adjacency twice, so next holds A·x and
			// current holds A·A·x before both are normalized and compared.
			while (iteration < 500)
			{
				Multiply(adjacency, current, next);
				Multiply(adjacency, next, current);
				Normalize(next);
				Normalize(current);
				if (HasConverged(next, current, tolerance))
				{
					return current;
				}
				iteration++;
			}
			return null;
		}

		private static void Normalize(float[] values)
		{
			double maxValue = 0.0;
			for (int i = 0; i < values.Length; i++)
			{
				// The entry of largest magnitude is kept with its sign, so it becomes exactly 1.
				// For example, [2, -4] gives factor -0.25 and becomes [-0.5, 1]. An all-zero
				// vector is left unchanged.
				if (Math.Abs(values[i]) > Math.Abs(maxValue))
				{
					maxValue = values[i];
				}
			}
			if (maxValue == 0.0)
			{
				return;
			}
			double factor = 1.0 / maxValue;
			for (int j = 0; j < values.Length; j++)
			{
				values[j] = (float)(values[j] * factor);
			}
		}

		private static float[] Multiply(int[][] adjacency, float[] input, float[] output)
		{
			for (int i = 0; i < adjacency.Length; i++)
			{
				int[] neighbors = adjacency[i];
				float sum = 0f;
				for (int j = 0; j < neighbors.Length; j++)
				{
					// A node without neighbors gets a sum of 0.
					sum += input[neighbors[j]];
				}
				output[i] = sum;
			}
			return output;
		}

		///<summary>Returns false if a larger difference than maxDiff occurred.</summary>
		private static bool HasConverged(float[] first, float[] second, double maxDiff)
		{
			if (first.Length != second.Length)
			{
				throw new ArgumentException();
			}
			for (int i = 0; i < first.Length; i++)
			{
				if (Math.Abs(first[i] - second[i]) > maxDiff)
				{
					return false;
				}
			}
			return true;
		}
	}
}
