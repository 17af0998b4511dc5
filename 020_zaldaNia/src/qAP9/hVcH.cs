using qAP9;

using zaldaNia.Algorithms;

namespace qAP9
{
	internal class hVcH : BVuu, GVcq
	{
		private Phhn removedEdges;
        private Graph graph;

		public hVcH()
		{
			removedEdges = new Phhn();
		}

		public virtual Phhn ho()
		{
			return removedEdges;
		}

		/// <summary>
		/// Cleans the graph of the mapper, marks its reversed edges and maps them to their reverse counterparts.
		/// </summary>
		/// <param name="mapper"> Holds the graph and its edge and node data. </param>
		public virtual void SjoD(uVcl mapper)
		{
			graph = mapper.e();
			XV3n x = new XV3n(graph);
			x.a(mapper.b().d());
			removedEdges.Clear();
			b();
			a();
			yVuU = new yVdj(mapper.e(), mapper.d());
			Dj53(x);

            fqJR ctr = graph.Cjbp();
			while(ctr.vj5N())
			{
				Edge edge = ctr.SjnK;
				if(x.Sj52(edge))
				{
                    mapper.a(edge, true);
                    ((eVYW)x).a(edge, false);
                    Edge po = x.n(edge);
                    mapper.a(edge, po);
				}
				ctr.fj57();
			}
			removedEdges.WqOY(e());
			x.Yj5E();
		}

		private void b()
		{
            fqJR ctr = graph.Cjbp();
            while(ctr.vj5N())
            {
                if(ctr.SjnK.gAy7())
                {
                    removedEdges.zqOU(ctr.SjnK);
                    graph.xjbP(ctr.SjnK);
                }
                ctr.fj57();
            }
		}

		/// <summary>
		/// Removes every further edge that connects a node to a neighbor it is already connected to.
		/// </summary>
		private void a()
		{
			NqCc neighborEdges = graph.IjbT();
            gqJh nodes = graph.Vjbm();
			while(nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
                fqJR edges = node.QApv();
				while(edges.vj5N())
				{
					Edge edge = edges.SjnK;
					rAp6 neighbor = edge.jAye(node);
					Edge known = (Edge) neighborEdges.Get(neighbor);
					if(known == edge)
					{
						edges.fj57();
						continue;
					}
					if(known != null)
					{
						removedEdges.zqOU(edge);
						graph.xjbP(edge);
						edges.fj57();
						continue;
					}
					neighborEdges.Set(neighbor, edge);
					edges.fj57();
				}
				fqJR resetEdges = node.QApv();
				while(resetEdges.vj5N())
				{
					rAp6 neighbor = resetEdges.SjnK.jAye(node);
					neighborEdges.Set(neighbor, null);
					resetEdges.fj57();
				}
				nodes.fj57();
			}
			graph.Djb6(neighborEdges);
		}
	}
}
