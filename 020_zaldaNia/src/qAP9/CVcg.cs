using qAP9;

using zaldaNia.Algorithms;

namespace qAP9
{
	internal class CVcg : GVcq
	{
		private Phhn removedEdges;
        private Graph graph;
		public CVcg()
		{
			removedEdges = new Phhn();
		}

		public virtual Phhn ho()
		{
			return removedEdges;
		}

		/// <summary>
        /// Removes the collected edges from the graph and reverses the edges found for reversal.
        /// </summary>
		/// <param name="mapper"> Holds the graph and its edge and node data. </param>
        public virtual void SjoD(uVcl mapper) 
        {
            graph = mapper.e();
            removedEdges.Clear();
            QVkD b = new QVkD(mapper.e(), mapper.d());
            b.e();
            removedEdges.WqOY(b.c());
            fqJR c = removedEdges.thhs();
            while(c.vj5N())
            {
                graph.xjbP(c.SjnK);
                c.fj57();
            }
            fqJR d = b.d().thhs();
            while(d.vj5N())
            {
                mapper.fjbI(d.SjnK);
                d.fj57();
            }
            b.b();
        }
	}
}
