namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// Disjoint sets of the nodes of a graph (union-find with path halving and union by size),
	/// as the spanning tree algorithms join the ends of the edges they take.
	/// </summary>
	public class DisjointSets
	{
		private readonly int[] parent;
		private readonly int[] size;

		public DisjointSets(Graph graph)
		{
			parent = new int[graph.N];
			size = new int[graph.N];
			for (int i = 0; i < parent.Length; i++)
			{
				parent[i] = i;
				size[i] = 1;
			}
		}

		/// <summary>Whether the two nodes are already in one set.</summary>
		public virtual bool InSameSet(Node u, Node v)
		{
			return Find(u.Index) == Find(v.Index);
		}

		/// <summary>Joins the sets of the two nodes.</summary>
		public virtual void Union(Node u, Node v)
		{
			int a = Find(u.Index);
			int b = Find(v.Index);
			if (a == b)
			{
				return;
			}
			if (size[a] < size[b])
			{
				int t = a;
				a = b;
				b = t;
			}
			parent[b] = a;
			size[a] += size[b];
		}

		private int Find(int i)
		{
			while (parent[i] != i)
			{
				parent[i] = parent[parent[i]];
				i = parent[i];
			}
			return i;
		}
	}
}
