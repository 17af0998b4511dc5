/*
 * Builds, for each node of a graph, a list of edge paths that run between consecutive label runs
 * in the node's cyclic edge order, and tags each path with a step count and a weight. Both a
 * setters must be called before a(NqCc). That method first calls rj5e on each labelled edge whose
 * f is false, then walks around every node, using the private helpers to find label changes and
 * measure the gaps.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class SV9E
	{
		protected zaldaNia.Algorithms.Graph SV9N;
		protected mV0i UV97;
		protected kVFp NV9k;
		
		public virtual void  a(mV0i graphData)
		{
			UV97 = graphData;
			SV9N = graphData.a();
		}

		public virtual void  a(kVFp nodeEdges)
		{
			NV9k = nodeEdges;
		}
		
		/// <summary> Records, for every node, the edge sequences between the label runs 
		/// around the node.
		/// 
		/// </summary>
		public virtual void  a(NqCc result)
		{
			Edge[] edges = SV9N.yAmn();
			
			for (int index = 0; index < edges.Length; index++)
			{
				Edge edge = edges[index];
				
				if (UV97.f(edge) == true)
					continue;
				
				if (UV97.BjeZ(edge) == null)
					continue;
				
				UV97.rj5e(edge);
			}
			
			gqJh nodes;
			for (nodes = SV9N.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node;
				node = nodes.qjnJ;
				Edge firstEdge = NV9k.b(node);
				Edge secondEdge = NV9k.a(node);
				// The start edge is NV9k.b, then NV9k.a, then (only where sj2T holds) the first
				// labelled edge around the node. A node with no start edge gets an empty path
				// list.
				Edge start = null;
				
				if (firstEdge != null)
				{
					start = firstEdge;
				}
				else if (secondEdge != null)
				{
					start = secondEdge;
				}
				else if (UV97.sj2T(node))
				{
					fqJR around;
					for (around = node.BApE(null); around.vj5N(); around.fj57())
					{
						Edge current = around.SjnK;
						if (UV97.BjeZ(current) == null)
							continue;
						
						if (start == null)
							start = around.SjnK;
					}
				}
				
				qqOh paths = new qqOh();
				
				if (start != null)
				{
					fqJR cursor = node.BApE(null);
					MoveTo(cursor, start);
					fqJR runs = CollectRunBorders(cursor).thhs();
					Edge runEnd = runs.SjnK;
					runs.fj57();
					// The cursor is put back on start. Each path then begins at the edge where the
					// previous one ended, so consecutive paths share a border edge.
					MoveTo(cursor, start);
					
					while (runs.vj5N())
					{
						Edge previous = runEnd;
						runEnd = runs.SjnK;
						
						sV0v path = new sV0v();
						path.a(cursor.SjnK);
						do
						{
							cursor.qjnW();
							path.a(cursor.SjnK);
						}
						while (cursor.SjnK != runEnd);
						
						int steps = CountSteps(previous, runEnd, start);
						path.a(steps);
						
						if (UV97.sj2T(node) == false)
							path.a(new int?(5000));
						else if (steps != 0)
							path.a(new int?(0));
						else
							path.a(new int?(500));
						
						paths.Add(path);
						runs.fj57();
					}
				}
				
				result.Set(node, paths);
			}
		}
		
		private Phhn CollectRunBorders(fqJR cursor)
		{
			Phhn borders = new Phhn();
			zaldaNia.Algorithms.Edge first = cursor.SjnK;
			borders.Add(first);
			cursor.qjnW();
			zaldaNia.Algorithms.Edge last = first;
			zaldaNia.Algorithms.Edge runStart = first;
			
			// With labels A, A, B, B starting at first, this yields edges 1, 2, 3, 4, 1. Each run
			// adds its first and last edge, and the list is closed by repeating first.
			while (cursor.SjnK != first)
			{
				zaldaNia.Algorithms.Edge current = cursor.SjnK;
				string label = UV97.BjeZ(current);
				
				if (label != null)
				{
					if (!UV97.BjeZ(runStart).Equals(label))
					{
						if (last != runStart)
						{
							borders.Add(last);
						}
						borders.Add(current);
						runStart = current;
					}
					last = current;
				}
				
				cursor.qjnW();
			}
			
			if (last != runStart)
			{
				borders.Add(last);
			}
			
			borders.Add(first);
			
			return borders;
		}
		
		private void  MoveTo(fqJR cursor, zaldaNia.Algorithms.Edge target)
		{
			zaldaNia.Algorithms.Edge start = cursor.SjnK;
		    while (cursor.SjnK != target)
		    {
		        cursor.qjnW();
		        if (cursor.SjnK == start)
		            throw new System.ArgumentException("edge is not in EdgeCursor");
		    }
		}

		private int CountSteps(zaldaNia.Algorithms.Edge from, zaldaNia.Algorithms.Edge to, zaldaNia.Algorithms.Edge start)
		{
			VVeD target = UV97.Kj26(from);
			VVeD current = UV97.Kj26(to);
			// Because steps starts at -1, equal objects give -1 and one b() step gives 0. The -1
			// result becomes 3 only when to is the start edge.
			int steps = - 1;
			while (current != target)
			{
				current = current.b();
				steps++;
			}
			
			if (steps == - 1 && to == start)
				steps = 3;
			
			return steps;
		}
	}
}
