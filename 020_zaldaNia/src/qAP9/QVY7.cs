/*
 * Builds and maintains the dual of a planar embedding. The dual is itself an embedding whose graph
 * has one node per primal face and one directed dual edge per directed primal face edge. c()
 * builds the dual from the primal faces and fills paired lookups (face to node, primal edge to
 * dual edge), and the accessors throw until it has finished. lj5O, lj51, Aj5m and jj5p patch the
 * dual in place when primal edges are split or merged or faces are re-formed, then call the e()
 * hook. d() uses the dual's own faces to reorder each primal node's out-edges.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// The inherited graph zVYX (returned by j()) is the dual graph; the primal graph is reached
	/// only through embedding.j().
	/// </summary>
	internal class QVY7 : eVYW, QVjJ
    {
        private Graph primalGraph;
        /// <summary>
        /// Allocated from the dual graph (Cjb0), so it is keyed by dual edges and yields the primal
        /// edge each one crosses.
        /// </summary>
        private XqXT primalEdgeOfDual;
        /// <summary>
        /// Keyed by primal edges; it comes from uhOT.ahOd() rather than from either graph.
        /// </summary>
        private XqXT dualEdgeOfPrimal;
        /// <summary>
        /// nodeOfFace and faceOfNode are kept as inverses by MapFace; only nodeOfFace is cleared
        /// when the dual is rebuilt.
        /// </summary>
        private IDictionary<object, object> nodeOfFace;
        private NqCc faceOfNode;
        /// <summary>
        /// Set only at the end of a successful c(); all four lookup accessors throw while it is
        /// false.
        /// </summary>
        private bool dualComputed;
        private eVYW embedding;

        public QVY7(eVYW embedding)
          : this(embedding, null)
        {
        }

        /// <summary>
        /// The edges cursor is walked twice: Ajbj on each edge before the lookup maps are
        /// allocated, and xjbP on each edge afterwards; the dual is then built by c().
        /// </summary>
        public QVY7(eVYW embedding, Phhn edges)
          : base(new Graph())
        {
            this.embedding = embedding;
            this.primalGraph = this.embedding.j();
            if (edges != null)
            {
                for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
                    this.primalGraph.Ajbj(cursor.SjnK);
            }
            this.nodeOfFace = new Bqwq();
            this.primalEdgeOfDual = this.j().Cjb0();
            this.dualEdgeOfPrimal = uhOT.ahOd();
            this.faceOfNode = this.j().IjbT();
            if (edges != null)
            {
                for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
                    this.primalGraph.xjbP(cursor.SjnK);
            }
            this.c();
        }

        /// <summary>
        /// Passes this object to the embedding's a() only when the embedding is an XV3n; otherwise
        /// nothing happens. b() below does the same with b().
        /// </summary>
        public virtual void a()
        {
            if (!(this.embedding is XV3n))
                return;
            ((XV3n)this.embedding).a((QVjJ)this);
        }

        public virtual void b()
          {
              if (!(this.embedding is XV3n)) {
                  return;
              }
              ((XV3n)this.embedding).b((QVjJ) this);
          }

        /// <summary>
        /// Dual node to primal face; like the three lookups below, it refuses to answer before c()
        /// has completed.
        /// </summary>
        public virtual VVY4 a(rAp6 node)
        {
            if (!this.dualComputed)
                throw new Exception("Wrong execution order: call computeDualGraph() first!");
            return (VVY4)this.faceOfNode.Get((object)node);
        }

        public virtual rAp6 a(VVY4 face)
        {
            if (!this.dualComputed)
                throw new Exception("Wrong execution order: call computeDualGraph() first!");
            return (rAp6)this.nodeOfFace[(object)face];
        }

        public virtual Edge a(Edge dualEdge)
        {
            if (this.dualComputed)
                return (Edge)this.primalEdgeOfDual.Get((object)dualEdge);
            throw new Exception("Wrong execution order: call computeDualGraph() first!");
        }

        public virtual Edge b(Edge primalEdge)
        {
            if (!this.dualComputed)
                throw new Exception("Wrong execution order: call computeDualGraph() first!");
            return (Edge)this.dualEdgeOfPrimal.Get((object)primalEdge);
        }

        /// <summary>
        /// Two passes over the primal faces: the first gives each face a new dual node, so that in
        /// the second every edge's opposite face already has a node. Each directed edge e on face F
        /// becomes a dual edge from node(F) to node(face of reverse(e)). If the reverse was handled
        /// earlier, its dual edge is paired with this one as mutual reverses.
        /// </summary>
        public virtual void c()
        {
            Graph dual = j();
            // rjb3 on the dual and clearing nodeOfFace make a rebuild start from an empty dual.
            dual.rjb3();
            nodeOfFace.Clear();
            for (FVuA faces = embedding.Kj26(); faces.vj5N(); faces.fj57())
            {
                VVY4 face = faces.eu();
                rAp6 node = dual.tjbA();
                MapFace(face, node);
            }
            for (FVuA faces = embedding.Kj26(); faces.vj5N(); faces.fj57())
            {
                VVY4 face = faces.eu();
                rAp6 source = (rAp6)nodeOfFace[(object)face];
                fqJR edges = face.b();
                edges.wj5d();
                while (edges.vj5N())
                {
                    Edge reverseDual = null;
                    Edge edge = edges.SjnK;
                    Edge reverse = embedding.n(edge);
                    // Null until the reverse edge's face has been walked, so only the second edge
                    // of each pair does the reverse pairing.
                    reverseDual = (Edge)dualEdgeOfPrimal.Get(reverse);
                    rAp6 target = (rAp6)nodeOfFace[(object)embedding.cjdR(reverse)];
                    Edge dualEdge = dual.fjbV(source, target);
                    if (reverseDual != null)
                    {
                        c(reverseDual, dualEdge);
                        if ((object)reverseDual.Source != (object)dualEdge.Target && (object)reverseDual.Target != (object)dualEdge.Source)
                            throw new Exception(" ***** Error setting reverse edge *****");
                    }
                    MapEdge(edge, dualEdge);
                    edges.pj5k();
                }
            }
            // One dual edge is created per face-edge entry, so a complete dual matches the primal
            // edge count and has one node per face. Example: a triangle's 6 directed edges on 2
            // faces give 6 dual edges and 2 dual nodes.
            bool valid = dual.vAmy() == primalGraph.vAmy() && embedding.dVYJ.Count == nodeOfFace.Count;
            if (!valid)
                throw new Exception("Error computing dual graph!");
            this.dualComputed = true;
        }

        /// <summary>
        /// cjdR() computes the dual's own faces. Walking each dual face numbers the primal reverses
        /// of its dual edges 0, 1, 2… in walk order. Each primal node's edges are then sorted with
        /// EdgeOrderComparer, which puts higher numbers first. Example: indices 0, 1, 2 end up
        /// ordered 2, 1, 0.
        /// </summary>
        public virtual void d()
        {
            // Int map backed by an array sized to the primal edge count, filled with each edge's
            // position within its dual face.
            XqXT edgeOrder = uhOT.KhOi(new int[primalGraph.E]);
            cjdR();
            FVuA faces = Kj26();
            while (faces.vj5N())
            {
                fqJR edges = faces.eu().b();
                int index = 0;
                while (edges.vj5N())
                {
                    Edge primalEdge = (Edge)primalEdgeOfDual.Get(edges.SjnK);
                    edgeOrder.SetInt(embedding.n(primalEdge), index++);
                    edges.fj57();
                }
                faces.fj57();
            }
            gqJh nodes = primalGraph.Vjbm();
            while (nodes.vj5N())
            {
                nodes.qjnJ.RApk(new QVY7.EdgeOrderComparer(edgeOrder));
                nodes.fj57();
            }
        }

        /// <summary>
        /// Rebuilds the dual after a primal edge is split into newEdges. The dual endpoints stay
        /// the nodes of the faces on either side of edge. Each new dual edge is inserted After the
        /// one inserted before it, starting after the old dual edge. Each new reverse is inserted
        /// Before the old reverse dual edge. The old pair is unmapped and removed only after all
        /// new edges exist.
        /// </summary>
        public virtual void lj5O(Edge edge, Edge[] newEdges)
          {
              Edge dualEdge = b(edge);
              // No dual counterpart means nothing to rebuild; b() itself throws if the dual was
              // never computed.
              if (dualEdge == null) {
                  return;
              }
              Edge reverse = embedding.n(edge);
              VVY4 face = embedding.cjdR(edge);
              rAp6 source = a(face);
              VVY4 reverseFace = embedding.cjdR(reverse);
              rAp6 target = a(reverseFace);
              Edge reverseDual = b(reverse);
              Edge after = dualEdge;
              Edge before = reverseDual;
              for (int index = 0; index < newEdges.Length; index++) {
                  Edge newEdge = newEdges[index];
                  Edge newReverse = embedding.n(newEdge);
                  Edge newDual = zVYX.fjbV(source, after, target, null, WhRH.After, WhRH.After);
                  Edge newReverseDual = zVYX.fjbV(target, before, source, null, WhRH.Before, WhRH.Before);
                  c(newDual, newReverseDual);
                  MapEdge(newEdge, newDual);
                  MapEdge(newReverse, newReverseDual);
                  after = newDual;
              }
              // The old mappings are cleared before kjbl removes the old dual edges, so no lookup
              // refers to a removed edge.
              dualEdgeOfPrimal.Set(edge, null);
              dualEdgeOfPrimal.Set(reverse, null);
              zVYX.kjbl(dualEdge);
              zVYX.kjbl(reverseDual);
              e();
          }

        /// <summary>
        /// Several primal edges were merged into edge. One new dual pair is created between the
        /// faces on the two sides of edge, so those faces must already include edge. Then each old
        /// edge's dual pair is unmapped and removed.
        /// </summary>
        public virtual void lj51(Edge[] oldEdges, Edge edge)
          {
              Edge reverse = embedding.n(edge);
              VVY4 face = embedding.cjdR(edge);
              rAp6 source = a(face);
              VVY4 reverseFace = embedding.cjdR(reverse);
              rAp6 target = a(reverseFace);
              Edge dualEdge = zVYX.fjbV(source, target);
              Edge reverseDual = zVYX.fjbV(target, source);
              c(dualEdge, reverseDual);
              MapEdge(edge, dualEdge);
              MapEdge(reverse, reverseDual);
              for (int index = 0; index < oldEdges.Length; index++)
              {
                  Edge oldEdge = oldEdges[index];
                  Edge oldReverse = embedding.n(oldEdge);
                  Edge oldDual = b(oldEdge);
                  Edge oldReverseDual = b(oldReverse);
                  dualEdgeOfPrimal.Set(oldEdge, null);
                  dualEdgeOfPrimal.Set(oldReverse, null);
                  zVYX.kjbl(oldDual);
                  zVYX.kjbl(oldReverseDual);
              }
              e();
          }

          /// <summary>
          /// Updates the dual after oldFaces were replaced by newFaces that edge and its reverse
          /// now border. All new nodes are made and mapped first, so a() can resolve the face
          /// across edge even when that face is new. Within each new face, edge and its reverse get
          /// new dual edges. Every other border edge keeps its dual pair and has only its endpoint
          /// on this face moved to the new node.
          /// </summary>
          public virtual void Aj5m(Edge edge, VVY4[] oldFaces, VVY4[] newFaces)
          {
              Edge reverse = embedding.n(edge);
              rAp6[] oldNodes = new rAp6[oldFaces.Length];
              for (int index = 0; index < oldFaces.Length; ++index)
                  oldNodes[index] = (rAp6)nodeOfFace[(object)oldFaces[index]];

              rAp6[] newNodes = new rAp6[newFaces.Length];
              for (int index = 0; index < newFaces.Length; ++index)
              {
                  newNodes[index] = zVYX.tjbA();
                  MapFace(newFaces[index], newNodes[index]);
              }
              Edge dualEdge = null;
              Edge reverseDual = null;
              for (int faceIndex = 0; faceIndex < newFaces.Length; ++faceIndex)
              {
                  rAp6 node = newNodes[faceIndex];
                  for (fqJR edges = newFaces[faceIndex].b(); edges.vj5N(); edges.fj57())
                  {
                      Edge faceEdge = edges.SjnK;
                      if ((object)faceEdge == (object)edge)
                      {
                          dualEdge = zVYX.fjbV(node, a(embedding.cjdR(reverse)));
                      }
                      else if ((object)faceEdge == (object)reverse)
                      {
                          reverseDual = zVYX.fjbV(node, a(embedding.cjdR(edge)));
                      }
                      else
                      {
                          Edge faceReverse = embedding.n(edges.SjnK);
                          Edge faceDual = b(faceEdge);
                          Edge faceReverseDual = b(faceReverse);
                          // faceDual leaves this face and faceReverseDual enters it, matching how
                          // c() orients dual edges from an edge's own face.
                          zVYX.xjbG(faceDual, node, faceDual.Target);
                          zVYX.xjbG(faceReverseDual, faceReverseDual.Source, node);
                      }
                  }
              }
              c(dualEdge, reverseDual);
              MapEdge(edge, dualEdge);
              MapEdge(reverse, reverseDual);
              // Old nodes go last because surviving dual edges stayed attached to them until the
              // re-anchoring loop above.
              for (int index = 0; index < oldNodes.Length; ++index)
                  zVYX.ejbq(oldNodes[index]);

              e();
          }

          /// <summary>
          /// Same face rebuild as Aj5m, except that no edge gets a new dual pair: every edge of
          /// each new face keeps its dual pair and is re-anchored onto the new node.
          /// </summary>
          public virtual void jj5p(Edge edge, VVY4[] oldFaces, VVY4[] newFaces)
          {
              rAp6[] oldNodes = new rAp6[oldFaces.Length];
              for (int index = 0; index < oldFaces.Length; ++index)
                  oldNodes[index] = (rAp6)nodeOfFace[(object)oldFaces[index]];

              rAp6[] newNodes = new rAp6[newFaces.Length];
              for (int index = 0; index < newFaces.Length; ++index)
              {
                  newNodes[index] = zVYX.tjbA();
                  MapFace(newFaces[index], newNodes[index]);
              }
              for (int faceIndex = 0; faceIndex < newFaces.Length; ++faceIndex)
              {
                  rAp6 node = newNodes[faceIndex];
                  for (fqJR edges = newFaces[faceIndex].b(); edges.vj5N(); edges.fj57())
                  {
                      Edge faceEdge = edges.SjnK;
                      Edge faceReverse = embedding.n(edges.SjnK);
                      Edge faceDual = b(faceEdge);
                      Edge faceReverseDual = b(faceReverse);
                      zVYX.xjbG(faceDual, node, faceDual.Target);
                      zVYX.xjbG(faceReverseDual, faceReverseDual.Source, node);
                  }
              }
              for (int index = 0; index < oldNodes.Length; ++index)
                  zVYX.ejbq(oldNodes[index]);

              e();
          }

        /// <summary>
        /// After the base cleanup of the dual (temporary dual edges, per-edge info), passes the
        /// dual-side maps to Fjbv and Djb6 and empties nodeOfFace.
        /// </summary>
        public override void Yj5E()
        {
            base.Yj5E();
            Graph dual = j();
            dual.Fjbv(primalEdgeOfDual);
            dual.Djb6(faceOfNode);
            nodeOfFace.Clear();
        }

        /// <summary>
        /// Every face-node pairing goes through here, keeping both directions in step.
        /// </summary>
        private void MapFace(VVY4 face, rAp6 node)
        {
            this.nodeOfFace[(object)face] = (object)node;
            this.faceOfNode.Set((object)node, (object)face);
        }

        /// <summary>
        /// Keeps both edge lookups in step; used for every dual edge that c() or the update methods
        /// create.
        /// </summary>
        private void MapEdge(Edge primalEdge, Edge dualEdge)
        {
            this.primalEdgeOfDual.Set((object)dualEdge, (object)primalEdge);
            this.dualEdgeOfPrimal.Set(primalEdge, (object)dualEdge);
        }

        /// <summary>
        /// Empty hook called at the end of each incremental update; subclasses override it to
        /// react.
        /// </summary>
        protected virtual void e()
        {
        }

        /// <summary>
        /// Sorts edges by descending index from edgeOrder: a higher index compares as smaller.
        /// </summary>
        private sealed class EdgeOrderComparer : IComparer<object>
        {
            private readonly XqXT edgeOrder;

            public EdgeOrderComparer(XqXT edgeOrder)
            {
                this.edgeOrder = edgeOrder;
            }

            public int Compare(object x, object y)
            {
                Edge first = (Edge)x;
                Edge second = (Edge)y;
                int firstIndex = this.edgeOrder.GetInt((object)first);
                int secondIndex = this.edgeOrder.GetInt((object)second);
                if (firstIndex == secondIndex)
                    return 0;
                // Example: indices 3 and 1 give -1, so the edge with index 3 sorts first.
                return firstIndex >= secondIndex ? -1 : 1;
            }
        }
    }
}
