/*
 * Represents a planar embedding of a graph in which edges are paired with reverse edges and faces
 * are closed edge walks. Per-edge data (reverse, temporary flag, face) lives in a graph edge map
 * and is created lazily by dj5b. cjdR() and a(successors) find faces by repeatedly following a
 * successor rule from each unvisited edge until the walk returns to its start, recording each face
 * in dVYJ and on its edges. q() checks the resulting structure, and Yj5E() removes temporary edges
 * and passes the edge map to Fjbv.
 */
using System;
using System.Text;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class eVYW
    {
        /// <summary>
        /// The embedded graph; the dual builder passes in its own fresh graph here.
        /// </summary>
        protected Graph zVYX;
        /// <summary>
        /// Face list, replaced by a new list on each face computation.
        /// </summary>
        public qqOh dVYJ;
        /// <summary>
        /// Outer face; set only through d(), and reset to null when faces are recomputed on a
        /// non-empty graph.
        /// </summary>
        protected VVY4 PVYK;
        private XqXT edgeInfos;
        /// <summary>
        /// Default successor rule used by cjdR(): the next edge of a face is r(edge).
        /// </summary>
        private readonly oV3F faceSuccessors;

        public eVYW(Graph graph)
        {
            this.faceSuccessors = new eVYW.FaceSuccessorProvider(this);
            this.zVYX = graph;
            this.edgeInfos = graph.Cjb0();
            this.dVYJ = new qqOh();
        }

        public virtual Graph j()
        {
            return this.zVYX;
        }

        /// <summary>
        /// Adds the opposite-direction edge, pairs the two as reverses and flags only the new one
        /// temporary, so Yj5E() later removes it but keeps edge.
        /// </summary>
        public virtual Edge GjMK(Edge edge)
        {
            Edge reverse = this.zVYX.fjbV(edge.Target, edge.Source);
            c(edge, reverse);
            this.dj5b(reverse).c(true);
            return reverse;
        }

        public virtual void c(Edge edge, Edge reverse)
        {
            this.dj5b(edge).a(reverse);
            this.dj5b(reverse).a(edge);
        }

        /// <summary>
        /// Null for an edge whose reverse was never set, because a freshly created oVOA has no
        /// reverse.
        /// </summary>
        public virtual Edge n(Edge edge)
        {
            return this.dj5b(edge).Vjew();
        }

        public virtual FVuA Kj26()
        {
            return (FVuA)new kVYz(this.dVYJ);
        }

        public virtual VVY4 l()
        {
            return this.PVYK;
        }

        public virtual void d(VVY4 outerFace)
        {
            this.PVYK = outerFace;
        }

        public virtual int GjMK()
        {
            return this.dVYJ.Count;
        }

        public virtual VVY4 cjdR(Edge edge)
        {
            return this.dj5b(edge).i();
        }

        public virtual void a(Edge edge, VVY4 face)
        {
            this.dj5b(edge).a(face);
        }

        /// <summary>
        /// The dual is built from the current dVYJ, so faces must already be computed. The dual
        /// reorders the primal out-edges through d() and is then disposed.
        /// </summary>
        public virtual void n()
        {
            QVY7 dualGraph = new QVY7(this);
            dualGraph.d();
            dualGraph.Yj5E();
        }

          public virtual void cjdR()
          {
              a(faceSuccessors);
          }

          /// <summary>
          /// A graph with no edges returns early with an empty face list and leaves the outer face
          /// as it was. The visited array is indexed by nAyb(), so edge indices must stay below the
          /// edge count.
          /// </summary>
          public virtual void a(oV3F successors)
          {
              dVYJ = new qqOh();
              if (zVYX.vAmy() == 0) {
                  return;
              }
              bool[] visited = new bool[zVYX.vAmy()];
              fqJR edges = zVYX.Cjbp();
              while (edges.vj5N()) {
                  Edge edge = edges.SjnK;
                  if (!visited[edge.nAyb()]) {
                      a(edge, successors, visited);
                  }
                  edges.fj57();
              }
              d(null);
          }

          /// <summary>
          /// Tags each edge with the face and marks it visited. The walk stops when the successor
          /// is start; reaching any other visited edge means that edge would belong to two faces,
          /// which is reported as non-planar. Example: if successors take a→b to b→c, b→c to c→a
          /// and c→a to a→b, the face holds those three edges.
          /// </summary>
          public virtual VVY4 a(Edge start, oV3F successors, bool[] visited)
          {
              VVY4 face = new VVY4();
              Edge first = start;
              Edge edge = start;
              bool walking = true;
              while (walking) {
                  face.a(edge);
                  dj5b(edge).a(face);
                  visited[edge.nAyb()] = true;
                  Edge next = successors.Vj54(edge);
                  if (visited[next.nAyb()]) {
                      if ((object)next != (object)first) {
                          throw new Exception("Graph is not Planar !");
                      }
                      walking = false;
                  }
                  edge = next;
              }
              dVYJ.Add(face);
              return face;
          }

        public virtual BVuo p()
        {
            return (BVuo)new VVug();
        }

        public virtual void a(BVuo cursor)
        {
            ((VVug)cursor).a();
        }

        public virtual Edge p(Edge edge)
        {
            Edge next = edge.gAyd;
            if (next != null)
                return next;
            return edge.Source.GApt;
        }

        public virtual Edge q(Edge edge)
        {
            Edge previous = edge.YAyo;
            if (previous != null)
                return previous;
            return edge.Source.LApa;
        }

        /// <summary>
        /// Face successor: p is applied to the reverse, whose source is edge's target, so p's
        /// fallback draws on the node where edge ends.
        /// </summary>
        protected virtual Edge r(Edge edge)
        {
            return this.p(this.n(edge));
        }

        /// <summary>
        /// Returns false at the first failed check. Every edge must lie in exactly one face. Each
        /// pair from a face's c() cursor must connect head to tail. Every face edge must record its
        /// own face. p(reverse(next)) must return edge for each edge and the one after it. Finally,
        /// an Euler count must hold.
        /// </summary>
        public virtual bool q()
        {
            Graph graph = this.j();
            bool[] seen = new bool[graph.vAmy()];
            for (int index = 0; index < graph.vAmy(); ++index)
                seen[index] = false;
            for (FVuA faces = this.Kj26(); faces.vj5N(); faces.fj57())
            {
                for (fqJR edges = faces.eu().b(); edges.vj5N(); edges.fj57())
                {
                    Edge edge = edges.SjnK;
                    if (seen[edge.nAyb()])
                        return false;
                    seen[edge.nAyb()] = true;
                }
            }
            for (fqJR edges = this.zVYX.Cjbp(); edges.vj5N(); edges.fj57())
            {
                if (!seen[edges.SjnK.nAyb()])
                    return false;
            }
            for (FVuA faces = this.Kj26(); faces.vj5N(); faces.fj57())
            {
                Edge[] pair = new Edge[2];
                for (iVYf pairs = faces.eu().c(); pairs.vj5N(); pairs.fj57())
                {
                    pairs.Oj5M(pair);
                    if ((object)pair[0].Target != (object)pair[1].Source)
                        return false;
                }
            }
            for (FVuA faces = this.Kj26(); faces.vj5N(); faces.fj57())
            {
                VVY4 face = faces.eu();
                for (fqJR edges = face.b(); edges.vj5N(); edges.fj57())
                {
                    if ((object)this.cjdR(edges.SjnK) != (object)face)
                        return false;
                }
            }
            for (FVuA faces = this.Kj26(); faces.vj5N(); faces.fj57())
            {
                for (fqJR edges = faces.eu().b(); edges.vj5N(); edges.fj57())
                {
                    Edge edge = edges.SjnK;
                    edges.RjnX();
                    Edge next = edges.SjnK;
                    edges.qjnW();
                    Edge reverse = this.n(next);
                    if ((object)this.p(reverse) != (object)edge)
                        return false;
                }
            }
            int nodeCount = graph.yAmf();
            int edgeCount = graph.vAmy();
            int faceCount = this.Kj26().lj5o;
            int componentCount = AhRC.XhRr(graph).Length;
            int isolatedCount = 0;
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                if (nodes.qjnJ.EApx() == 0)
                    ++isolatedCount;
            }
            // E counts directed edges, so E/2 is the undirected count, and integer division lets
            // totals of -1, 0 or 1 pass. Triangle: 6/2 + 2·1 − 3 − 0 − 2 = 0. An isolated node
            // adds 2 through the component term and subtracts 1 each as a node and as isolated,
            // leaving the total unchanged.
            if ((edgeCount / 2 + 2 * componentCount - nodeCount - isolatedCount - faceCount) / 2 != 0)
                return false;
            return true;
        }

        /// <summary>
        /// Deletes every edge flagged temporary, such as reverses added by GjMK, then passes the
        /// per-edge info map to Fjbv.
        /// </summary>
        public virtual void Yj5E()
          {
              fqJR edges = this.zVYX.Cjbp();
              while (edges.vj5N()) {
                  Edge edge = edges.SjnK;
                  if (this.Sj52(edge)) {
                      this.zVYX.kjbl(edge);
                  }
                  edges.fj57();
              }
              this.zVYX.Fjbv(this.edgeInfos);
          }

        /// <summary>
        /// True only when an outer face is set and is still among the current faces.
        /// </summary>
        public virtual bool r()
        {
            if (this.l() == null)
                return false;
            VVY4 outerFace = this.l();
            bool found = false;
            for (FVuA faces = this.Kj26(); faces.vj5N(); faces.fj57())
            {
                VVY4 face = faces.eu();
                if ((object)outerFace == (object)face)
                    found = true;
            }
            return found;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("Facelist:\n");
            for (FVuA faces = this.Kj26(); faces.vj5N(); faces.fj57())
            {
                VVY4 face = faces.eu();
                stringBuilder.Append("Face :");
                if ((object)face == (object)this.PVYK)
                    stringBuilder.Append("  --> Outer-Face <---");
                stringBuilder.Append("\n");
                stringBuilder.Append((object)face);
                stringBuilder.Append("\n");
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Flags edge temporary so Yj5E() deletes it.
        /// </summary>
        public virtual void rj5e(Edge edge)
        {
            this.a(edge, true);
        }

        public virtual void a(Edge edge, bool temporary)
        {
            this.dj5b(edge).c(temporary);
        }

        public virtual bool Sj52(Edge edge)
        {
            return this.dj5b(edge).BjeZ();
        }

        /// <summary>
        /// Debug output through XqsQ.d of each node's out-edges in BApE(null) order.
        /// </summary>
        public virtual void rj5e()
          {
              XqsQ.d("CIRCULAR OUTEDGE ORDER");
              gqJh nodes = this.zVYX.Vjbm();
              while (nodes.vj5N()) {
                  XqsQ.d("Node: " + nodes.qjnJ?.ToString());
                  for (fqJR edges = nodes.qjnJ.BApE(null); edges.vj5N(); edges.fj57()) {
                      XqsQ.d("  edge: " + edges.SjnK?.ToString());
                  }
                  nodes.fj57();
              }
          }

        public virtual void Sj52()
          {
              XqsQ.d("SHOWING FACES");
              for (FVuA faces = this.Kj26(); faces.vj5N(); faces.fj57()) {
                  XqsQ.d("Face: " + faces.eu()?.ToString());
              }
          }

        /// <summary>
        /// Creates the info on first access, so an unseen edge reads as having no reverse, not
        /// temporary and no face, rather than null.
        /// </summary>
        protected virtual eVYW.oVOA dj5b(Edge edge)
        {
            eVYW.oVOA info = (eVYW.oVOA)this.edgeInfos.Get((object)edge);
            if (info == null)
            {
                info = this.Ej5i();
                this.edgeInfos.Set((object)edge, (object)info);
            }
            return info;
        }

        /// <summary>
        /// Factory for per-edge info; subclasses can override it to supply an oVOA subclass.
        /// </summary>
        protected virtual eVYW.oVOA Ej5i()
        {
            return new eVYW.oVOA();
        }

        /// <summary>
        /// Per-edge record holding the reverse edge, the temporary flag and the face most recently
        /// assigned to the edge.
        /// </summary>
        public class oVOA
        {
            private Edge reverseEdge;
            private bool isTemporary;
            private VVY4 face;

            internal virtual void a(Edge reverse)
            {
                this.reverseEdge = reverse;
            }

            internal virtual Edge Vjew()
            {
                return this.reverseEdge;
            }

            internal virtual bool BjeZ()
            {
                return this.isTemporary;
            }

            internal virtual void c(bool temporary)
            {
                this.isTemporary = temporary;
            }

            internal virtual VVY4 i()
            {
                return this.face;
            }

            internal virtual void a(VVY4 value)
            {
                this.face = value;
            }
        }

        /// <summary>
        /// Adapter that gives face tracing the embedding's r(edge) rule; cjdR() passes it to
        /// a(successors).
        /// </summary>
        private sealed class FaceSuccessorProvider : oV3F
        {
            private readonly eVYW embedding;

            public FaceSuccessorProvider(eVYW embedding)
            {
                this.embedding = embedding;
            }

            public Edge Vj54(Edge edge)
            {
                return this.embedding.r(edge);
            }
        }
    }
}
