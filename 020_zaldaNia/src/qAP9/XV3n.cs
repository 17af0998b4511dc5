/*
 * Keeps a planar face structure in step while edges are inserted, removed, split into chains of
 * segments through new nodes, and joined back. Each node carries a type (0, 1 or 2, held in TV34)
 * and each edge an original flag (held in oV3z). edgeToSegments, segmentsToEdge, splitEdges and
 * splitEdgeCells together record which original edge each chain of segments stands for. Every
 * face-changing method rewires faces, updates these maps, and then reports the old and new faces
 * or the edge/segment change to the registered QVjJ listeners. f() is called last: it reinserts
 * the originals, copies the segment points onto them and deletes the type 1 and 2 nodes.
 */
using System;
using zaldaNia.Algorithms;
using System.Collections.Generic;

namespace qAP9
{

    internal class XV3n : eVYW
    {

        /// <summary>
        /// Node-keyed map from the graph's IjbT(); Kj26(rAp6) fills it lazily with TV34 records, so
        /// a node that was never typed reads as type 0.
        /// </summary>
        private NqCc nodeInfos;

        //this maps edges to lists of edge segments (simple implementation of edge to path mapping)
        private XqXT edgeToSegments;

        //this maps path segments to their original edge
        //the original edge can be reconstructed from the segment
        private XqXT segmentsToEdge;

        /// <summary>
        /// Split original edges, each stored once. splitEdgeCells holds each edge's cell in this
        /// list, so an edge can be removed with WqOM without a search.
        /// </summary>
        private Phhn splitEdges;

        /// <summary>
        /// Edge-keyed map from an original edge to its cell in splitEdges. A null entry means the
        /// edge has no segment path, which is how i(Edge) decides whether to return just the edge
        /// itself.
        /// </summary>
        private XqXT splitEdgeCells;

        /// <summary>
        /// QVjJ listeners, called in the order they were added by the protected notify methods
        /// after each face change, split or recovery.
        /// </summary>
        private Lqf3 listeners;


        /// <summary>
        /// Every edge present at construction is flagged original, so the edge splits and
        /// recoveries below treat these edges as the ones to restore. Edges created later keep the
        /// default flag of false.
        /// </summary>
        public XV3n(zaldaNia.Algorithms.Graph graph) : base(graph)
        {
            nodeInfos = graph.IjbT();
            edgeToSegments = graph.Cjb0();
            segmentsToEdge = graph.Cjb0();
            splitEdgeCells = uhOT.ahOd();
            listeners = new Lqf3();
            splitEdges = new Phhn();
            fqJR edges = graph.Cjbp();
            while (true)
            {
                if (!edges.vj5N())
                {
                    break;
                }
                l(edges.SjnK).b(true);
                edges.fj57();
            }
        }

        private CVjx edgeInfoProvider;
        /// <summary>
        /// Returns the provider set by a(CVjx), or null if none has been set or Yj5E() has run.
        /// </summary>
        public virtual CVjx d()
        {
            return this.edgeInfoProvider;
        }

        /// <summary>
        /// A non-null provider is also registered as a listener, so it must be a QVjJ too, or the
        /// cast throws InvalidCastException. Passing null only clears the field and removes no
        /// listener.
        /// </summary>
        public virtual void a(CVjx provider)
        {
            this.edgeInfoProvider = provider;
            if (provider != null)
            {
                this.a((QVjJ)provider);
            }
        }

        /// <summary>
        /// With no provider set, every edge gets 1. Otherwise the value comes from gqw7.a applied
        /// to the provider's b(edge).
        /// </summary>
        public virtual int d(zaldaNia.Algorithms.Edge edge)
        {
            if (this.edgeInfoProvider != null)
            {
                return gqw7.a(this.edgeInfoProvider.b(edge));
            }
            return 1;
        }

        /// <summary>
        /// Same as d(Edge), but it reads the provider's c(edge); the value is also 1 when no
        /// provider is set.
        /// </summary>
        public virtual int e(zaldaNia.Algorithms.Edge edge)
        {
            if (this.edgeInfoProvider != null)
            {
                return gqw7.a(this.edgeInfoProvider.c(edge));
            }
            return 1;
        }

        /// <summary>
        /// Frees the node and edge maps through the graph and drops the split bookkeeping. The
        /// listeners list is left untouched, and afterwards splitEdgeCells is null, so the methods
        /// that read it will fail.
        /// </summary>
        public override void Yj5E()
        {
            base.Yj5E();
            zVYX.Fjbv(edgeToSegments);
            zVYX.Fjbv(segmentsToEdge);
            zVYX.Djb6(nodeInfos);
            if (this.edgeInfoProvider != null)
            {
                this.edgeInfoProvider = null;
            }
            splitEdges.Clear();
            splitEdgeCells = null;
        }

        /// <summary>
        /// Stores the type on the node's lazily created TV34. The readers below compare it with 0,
        /// 1 and 2.
        /// </summary>
        public virtual void a(rAp6 node, int type)
        {
            this.Kj26(node).a(type);
        }

        public virtual int c(rAp6 node)
        {
            return this.Kj26(node).a();
        }

        public virtual bool d(rAp6 node)
        {
            return this.c(node) == 1;
        }

        public virtual void e(rAp6 node)
        {
            this.a(node, 1);
        }

        public virtual void f(rAp6 node)
        {
            this.a(node, 2);
        }

        public virtual bool Vjew(rAp6 node)
        {
            return c(node) == 2;
        }

        public virtual bool BjeZ(rAp6 node)
        {
            return this.c(node) == 0;
        }

        public virtual void i(rAp6 node)
        {
            this.a(node, 0);
        }

        /// <summary>
        /// Walks all nodes of the graph and counts those of type 1. This is O(node count) on every
        /// call, with no cached value.
        /// </summary>
        public virtual int e()
        {
            int count = 0;
            gqJh nodes = this.zVYX.Vjbm();
            while (nodes.vj5N())
            {
                if (d(nodes.qjnJ))
                {
                    count++;
                }
                nodes.fj57();
            }
            return count;
        }

        public virtual VVY4[] a(VVY4 face, Edge edge)
        {
            return this.a(face, edge, null, null);
        }

        /// <summary>
        /// Splits face into two faces by inserting edge together with a new partner made by GjMK.
        /// When given, sourceFaceEdge and targetFaceEdge must lie on face; otherwise they are found
        /// as the face edges that end at edge.Source and at edge.Target.
        /// </summary>
        public virtual VVY4[] a(VVY4 face, Edge edge, Edge sourceFaceEdge, Edge targetFaceEdge)
        {
            if (sourceFaceEdge != null && this.cjdR(sourceFaceEdge) != face)
            {
                throw new Exception("Fatal Error in edge to face assignment!");
            }
            if (targetFaceEdge != null && this.cjdR(targetFaceEdge) != face)
            {
                throw new Exception("Fatal Error in edge to face assignment!");
            }
            // A type 2 endpoint becomes type 1 once a real edge is attached to it, so f() still
            // removes it but it no longer counts as a split node.
            if (this.Vjew(edge.Source))
            {
                this.e(edge.Source);
            }
            if (this.Vjew(edge.Target))
            {
                this.e(edge.Target);
            }
            this.dVYJ.Remove(face);
            fqJR faceEdges = face.b();
            // The target search goes on from where the source search stopped, so targetFaceEdge is
            // the first edge ending at edge.Target after sourceFaceEdge in the face's order.
            if (sourceFaceEdge == null)
            {
                while (faceEdges.vj5N() && faceEdges.SjnK.Target != edge.Source)
                {
                    faceEdges.qjnW();
                }
                sourceFaceEdge = faceEdges.SjnK;
            }
            if (targetFaceEdge == null)
            {
                while (faceEdges.vj5N() && faceEdges.SjnK.Target != edge.Target)
                {
                    faceEdges.qjnW();
                }
                targetFaceEdge = faceEdges.SjnK;
            }
            Edge reverseEdge = this.GjMK(edge);
            VVY4[] newFaces = new VVY4[2];
            VVY4 firstFace = new VVY4();
            VVY4 secondFace = new VVY4();
            Edge firstEdge;
            Edge secondEdge;
            // Picks which of edge and its new partner closes the first face. If sourceFaceEdge
            // already ends at edge.Target, edge runs the other way around this face, so edge
            // itself goes with the first face.
            if (sourceFaceEdge.Target == edge.Target)
            {
                firstEdge = edge;
                secondEdge = reverseEdge;
            }
            else
            {
                firstEdge = reverseEdge;
                secondEdge = edge;
            }
            this.l(firstEdge).a(firstFace);
            this.l(secondEdge).a(secondFace);
            // The cursor is reset and moved to sourceFaceEdge. The walks below depend on qjnW
            // wrapping around the face's edge cycle: the first face gets the edges after
            // sourceFaceEdge up to and including targetFaceEdge, and the second face gets the
            // rest.
            faceEdges.nj5c();
            while (faceEdges.vj5N() && faceEdges.SjnK != sourceFaceEdge)
            {
                faceEdges.qjnW();
            }
            faceEdges.qjnW();
            while (faceEdges.vj5N() && faceEdges.SjnK != targetFaceEdge)
            {
                this.l(faceEdges.SjnK).a(firstFace);
                firstFace.a(faceEdges.SjnK);
                faceEdges.qjnW();
            }
            this.l(targetFaceEdge).a(firstFace);
            firstFace.a(targetFaceEdge);
            firstFace.a(firstEdge);
            this.dVYJ.Add(firstFace);
            newFaces[0] = firstFace;
            faceEdges.qjnW();
            while (faceEdges.vj5N() && faceEdges.SjnK != sourceFaceEdge)
            {
                this.l(faceEdges.SjnK).a(secondFace);
                secondFace.a(faceEdges.SjnK);
                faceEdges.qjnW();
            }
            this.l(sourceFaceEdge).a(secondFace);
            secondFace.a(sourceFaceEdge);
            secondFace.a(secondEdge);
            this.dVYJ.Add(secondFace);
            newFaces[1] = secondFace;
            // If the split face was the outer face, the larger new face takes over that role. For
            // example, with 3 and 5 edges the 5-edge face is chosen, and on a tie of 4 and 4 the
            // second face is chosen.
            if (this.l() == face)
            {
                this.d(a(firstFace, secondFace));
            }
            this.zVYX.xjbG(firstEdge, this.n(targetFaceEdge), null, WhRH.AFWv, WhRH.AGey);
            this.zVYX.xjbG(secondEdge, this.n(sourceFaceEdge), null, WhRH.AFWv, WhRH.AGey);
            VVY4[] oldFaces = new VVY4[] { face };
            VVY4[] createdFaces = new VVY4[2];
            createdFaces[0] = firstFace;
            createdFaces[1] = secondFace;
            // Inserting an original edge this way ends its split state, so its splitEdges entry
            // and its cell are dropped. Its edgeToSegments entry is not changed here.
            if (this.l(edge).f())
            {
                HhGx cell = (HhGx)this.splitEdgeCells.Get(edge);
                if (cell != null)
                {
                    this.splitEdges.WqOM(cell);
                    this.splitEdgeCells.Set(edge, null);
                }
            }
            this.a(edge, oldFaces, createdFaces);
            return newFaces;
        }

        /// <summary>
        /// Returns whichever face has more edges, with second winning ties.
        /// </summary>
        private static VVY4 a(VVY4 first, VVY4 second)
        {
            if (first.b().lj5o <= second.b().lj5o)
            {
                return second;
            }
            return first;
        }

        /// <summary>
        /// Adds edge, whose partner GjMK creates, when it does not close a cycle. If no faceEdge is
        /// given and the source has EApx() above 2, another out-edge of the source is chosen as
        /// faceEdge and the method calls itself once. The last candidate whose face has exactly one
        /// edge is preferred; otherwise the first candidate other than edge is used.
        /// </summary>
        public virtual void b(Edge faceEdge, Edge edge)
        {
            if (faceEdge == null && edge.Source.EApx() > 2)
            {
                Edge chosen = null;
                fqJR outEdges = edge.Source.BApE(null);
                while (outEdges.vj5N())
                {
                    Edge candidate = outEdges.SjnK;
                    if (candidate != edge)
                    {
                        if (chosen == null)
                        {
                            chosen = candidate;
                        }
                        if (this.cjdR(candidate).b().lj5o == 1)
                        {
                            chosen = candidate;
                        }
                    }
                    outEdges.fj57();
                }
                this.b(chosen, edge);
                return;
            }
            // The partner edge always gets a face of its own, with one edge, in this method.
            VVY4 newFace = new VVY4();
            Edge reverse = this.GjMK(edge);
            newFace.a(reverse);
            this.dVYJ.Add(newFace);
            this.l(reverse).a(newFace);
            // With no faceEdge, edge also gets a new single-edge face. Listeners receive an empty
            // old-face array and the two new faces.
            if (faceEdge == null)
            {
                VVY4 edgeFace = new VVY4();
                this.dVYJ.Add(edgeFace);
                this.l(edge).a(edgeFace);
                edgeFace.a(edge);
                VVY4[] oldFaces = new VVY4[0];
                VVY4[] createdFaces = new VVY4[2];
                createdFaces[0] = newFace;
                createdFaces[1] = edgeFace;
                this.a(edge, oldFaces, createdFaces);
            }
            else
            {
                // With a faceEdge, edge is put into faceEdge's face through face.a(faceEdge, edge,
                // faceEdge), and that face is reported both as the old face and as one of the
                // created faces.
                VVY4 face = this.cjdR(faceEdge);
                face.a(faceEdge, edge, faceEdge);
                this.l(edge).a(face);
                VVY4[] oldFaces = new VVY4[] { face };
                VVY4[] createdFaces = new VVY4[2];
                createdFaces[0] = newFace;
                createdFaces[1] = face;
                this.a(edge, oldFaces, createdFaces);
            }
        }

        /// <summary>
        /// Builds one face that joins the face around edge.Source with the face around edge.Target
        /// through edge and its new partner. The order is: the partner, the full cycle of the
        /// source face, edge, then the full cycle of the target face. Each joined face is removed
        /// from the face list and reported as removed.
        /// </summary>
        public virtual VVY4 a(Edge edge, Edge sourceFaceEdge, Edge targetFaceEdge)
        {
            VVY4 face = new VVY4();
            VVY4 sourceFace = null;
            VVY4 targetFace = null;
            fqJR sourceCursor = null;
            fqJR targetCursor = null;
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;
            Edge startEdge;
            Edge reverse = this.GjMK(edge);
            // With a given sourceFaceEdge, the walk starts just after it and wraps around to take
            // it last, so the source face's cycle ends exactly at the point where edge leaves.
            if (sourceFaceEdge != null)
            {
                face.a(reverse);
                this.l(reverse).a(face);
                sourceFace = this.cjdR(sourceFaceEdge);
                this.dVYJ.Remove(sourceFace);
                sourceCursor = sourceFace.b();
                while (sourceCursor.vj5N() && sourceCursor.SjnK != sourceFaceEdge)
                {
                    sourceCursor.qjnW();
                }
                sourceCursor.qjnW();
                while (sourceCursor.vj5N() && sourceCursor.SjnK != sourceFaceEdge)
                {
                    Edge current = sourceCursor.SjnK;
                    face.a(current);
                    this.l(current).a(face);
                    sourceCursor.qjnW();
                }
                face.a(sourceFaceEdge);
                this.l(sourceFaceEdge).a(face);
                face.a(edge);
                this.l(edge).a(face);
                if (this.l() == sourceFace)
                {
                    this.d(face);
                }
            }
            else if (source.EApx() == 2)
            {
                face.a(reverse);
                this.l(reverse).a(face);
                face.a(edge);
                this.l(edge).a(face);
            }
            else
            {
                face.a(reverse);
                this.l(reverse).a(face);
                // Otherwise the cycle is taken from the face of the source's GApt edge, starting
                // at that edge. It throws if GApt is edge itself, since that edge has no face yet.
                Edge adjacent = source.GApt;
                if (adjacent == edge)
                {
                    throw new Exception("Bridge Face failed !");
                }
                sourceFace = this.cjdR(adjacent);
                this.dVYJ.Remove(sourceFace);
                sourceCursor = sourceFace.b();
                while (sourceCursor.vj5N() && sourceCursor.SjnK != adjacent)
                {
                    sourceCursor.qjnW();
                }
                startEdge = sourceCursor.SjnK;
                face.a(startEdge);
                this.l(startEdge).a(face);
                sourceCursor.qjnW();
                while (sourceCursor.vj5N() && sourceCursor.SjnK != startEdge)
                {
                    face.a(sourceCursor.SjnK);
                    this.l(sourceCursor.SjnK).a(face);
                    sourceCursor.qjnW();
                }
                face.a(edge);
                this.l(edge).a(face);
                if (this.l() == sourceFace)
                {
                    this.d(face);
                }
            }
            if (targetFaceEdge != null)
            {
                targetFace = this.cjdR(targetFaceEdge);
                this.dVYJ.Remove(targetFace);
                targetCursor = targetFace.b();
                while (targetCursor.vj5N() && targetCursor.SjnK != targetFaceEdge)
                {
                    targetCursor.qjnW();
                }
                targetCursor.qjnW();
                while (targetCursor.vj5N() && targetCursor.SjnK != targetFaceEdge)
                {
                    Edge current = targetCursor.SjnK;
                    face.a(current);
                    this.l(current).a(face);
                    targetCursor.qjnW();
                }
                face.a(targetFaceEdge);
                this.l(targetFaceEdge).a(face);
            }
            else if (target.EApx() != 2)
            {
                Edge adjacent = target.GApt;
                if (adjacent == reverse)
                {
                    throw new Exception("Error in bridge Face !");
                }
                targetFace = this.cjdR(adjacent);
                this.dVYJ.Remove(targetFace);
                targetCursor = targetFace.b();
                while (targetCursor.vj5N() && targetCursor.SjnK != adjacent)
                {
                    targetCursor.qjnW();
                }
                startEdge = targetCursor.SjnK;
                face.a(startEdge);
                this.l(startEdge).a(face);
                targetCursor.qjnW();
                while (targetCursor.vj5N() && targetCursor.SjnK != startEdge)
                {
                    face.a(targetCursor.SjnK);
                    this.l(targetCursor.SjnK).a(face);
                    targetCursor.qjnW();
                }
                if (this.l() == targetFace)
                {
                    this.d(face);
                }
            }
            this.dVYJ.Add(face);
            if (this.l() == targetFace)
            {
                this.d(face);
            }
            // xjbG is called only for face edges the caller named, to place edge, or the edge n
            // gives for edge, next to the edge n gives for the matching face edge. The GApt-based
            // cases leave the order unchanged.
            if (sourceFaceEdge != null)
            {
                zVYX.xjbG(edge, this.n(sourceFaceEdge), null, WhRH.AFWv, WhRH.AGey);
            }
            if (targetFaceEdge != null)
            {
                this.zVYX.xjbG(this.n(edge), this.n(targetFaceEdge), null, WhRH.AFWv, WhRH.AGey);
            }
            VVY4[] createdFaces = new VVY4[] { face };
            // Only faces that were actually joined are reported, so the removed array holds 0, 1
            // or 2 entries.
            Lqf3 removed = new Lqf3(2);
            if (sourceFace != null)
            {
                removed.Add(sourceFace);
            }
            if (targetFace != null)
            {
                removed.Add(targetFace);
            }
            VVY4[] removedFaces = new VVY4[removed.Count];
            removed.ru(removedFaces);
            if (this.l(edge).f())
            {
                HhGx cell = (HhGx)this.splitEdgeCells.Get(edge);
                if (cell != null)
                {
                    this.splitEdges.WqOM(cell);
                    this.splitEdgeCells.Set(edge, null);
                }
            }
            this.a(edge, removedFaces, createdFaces);
            return face;
        }

        public virtual VVY4 f(Edge edge)
        {
            return this.a(edge, (Edge)null, (Edge)null);
        }

        /// <summary>
        /// Removes edge together with the edge n gives for it. When both lie on the same face, that
        /// face breaks into the part between edge and its partner and the part after the partner.
        /// Otherwise the two faces are joined into one. The cursor loops have no end check and
        /// depend on edge and its partner being on the faces being walked.
        /// </summary>
        public virtual void Vjew(Edge edge)
        {
            Edge reverse = this.n(edge);
            if (this.cjdR(edge) == this.cjdR(reverse))
            {
                VVY4 face = this.cjdR(edge);
                VVY4 firstFace = new VVY4();
                VVY4 secondFace = new VVY4();
                VVY4[] oldFaces = new VVY4[1];
                VVY4[] newFaces = new VVY4[2];
                newFaces[0] = firstFace;
                newFaces[1] = secondFace;
                oldFaces[0] = face;
                this.dVYJ.Remove(face);
                fqJR cursor = face.b();
                while (cursor.SjnK != edge)
                {
                    cursor.qjnW();
                }
                cursor.qjnW();
                while (cursor.SjnK != reverse)
                {
                    firstFace.a(cursor.SjnK);
                    this.l(cursor.SjnK).a(firstFace);
                    cursor.qjnW();
                }
                cursor.qjnW();
                while (cursor.SjnK != edge)
                {
                    secondFace.a(cursor.SjnK);
                    this.l(cursor.SjnK).a(secondFace);
                    cursor.qjnW();
                }
                // Empty parts are dropped. If the old face was the outer face, each non-empty part
                // is made outer in turn, so the second one wins when both have edges.
                if (firstFace.b().lj5o > 0)
                {
                    if (face == this.l())
                    {
                        this.d(firstFace);
                    }
                    this.dVYJ.Add(firstFace);
                }
                if (secondFace.b().lj5o > 0)
                {
                    if (face == this.l())
                    {
                        this.d(secondFace);
                    }
                    this.dVYJ.Add(secondFace);
                }
                // When both parts are empty, no face is left from this split, and the outer face
                // comes from Kj26().eu().
                if (firstFace.b().lj5o == 0 && secondFace.b().lj5o == 0)
                {
                    this.d(this.Kj26().eu());
                }
                this.b(edge);
                this.b(reverse);
                this.b(edge, oldFaces, newFaces);
            }
            else
            {
                VVY4 face = this.cjdR(edge);
                VVY4 reverseFace = this.cjdR(reverse);
                VVY4 mergedFace = new VVY4();
                VVY4[] oldFaces = new VVY4[2];
                VVY4[] newFaces = new VVY4[1];
                oldFaces[0] = face;
                oldFaces[1] = reverseFace;
                newFaces[0] = mergedFace;
                fqJR faceCursor = face.b();
                fqJR reverseCursor = reverseFace.b();
                this.dVYJ.Remove(face);
                this.dVYJ.Remove(reverseFace);
                // The face's own cursor moves with fj57, going through once. When it reaches edge,
                // the other face's edges from after the partner up to just before it are spliced
                // in, so both removed edges are left out of the joined face.
                while (faceCursor.vj5N())
                {
                    Edge current = faceCursor.SjnK;
                    if (current == edge)
                    {
                        while (reverseCursor.SjnK != reverse)
                        {
                            reverseCursor.qjnW();
                        }
                        reverseCursor.qjnW();
                        while (reverseCursor.SjnK != reverse)
                        {
                            mergedFace.a(reverseCursor.SjnK);
                            this.l(reverseCursor.SjnK).a(mergedFace);
                            reverseCursor.qjnW();
                        }
                    }
                    else
                    {
                        mergedFace.a(current);
                        this.l(current).a(mergedFace);
                    }
                    faceCursor.fj57();
                }
                this.b(edge);
                this.b(reverse);
                this.dVYJ.Add(mergedFace);
                if (face == this.l() || reverseFace == this.l())
                {
                    this.d(mergedFace);
                }
                this.b(edge, oldFaces, newFaces);
            }
        }

        /// <summary>
        /// Puts edge and a new partner (from GjMK) into face as a pair. The order depends on
        /// whether edge ends at node: (edge, partner) if it does, otherwise (partner, edge).
        /// </summary>
        public virtual void a(Edge edge, rAp6 node, VVY4 face)
        {
            Edge reverse = this.GjMK(edge);
            if (!edge.Target.Equals(node))
            {
                face.a(reverse, edge);
            }
            else
            {
                face.a(edge, reverse);
            }
            this.l(edge).a(face);
            this.l(reverse).a(face);
        }

        /// <summary>
        /// Splits edge at a new type 2 node into source-to-node and node-to-target segments, and
        /// does the same for the edge n gives for it. Both original edges go through b(Edge), which
        /// hides or removes them, and the new node is returned.
        /// </summary>
        public virtual rAp6 BjeZ(Edge edge)
        {
            Edge reverse = this.n(edge);
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;
            rAp6 splitNode = this.zVYX.tjbA();

            this.f(splitNode);
            // The edge arguments and the WhRH pairs given to fjbV place each new segment where
            // edge or its partner sat at the shared endpoint, so the order of edges around the
            // endpoints stays the same.
            Edge sourceSegment = this.zVYX.fjbV(source, edge, splitNode, null, WhRH.AGey, WhRH.AFWv);
            this.l(sourceSegment).c(false);
            Edge targetSegment = this.zVYX.fjbV(splitNode, null, target, edge, WhRH.AFWv, WhRH.AGey);
            this.l(targetSegment).c(false);
            Edge reverseTargetSegment = this.zVYX.fjbV(target, reverse, splitNode, null, WhRH.AGey, WhRH.AFWv);
            this.l(reverseTargetSegment).c(true);
            Edge reverseSourceSegment = this.zVYX.fjbV(splitNode, null, source, reverse, WhRH.AFWv, WhRH.AGey);
            this.l(reverseSourceSegment).c(true);
            // Only the two forward segments are recorded as the path of edge. The reverse segments
            // are linked to them through c(segment, reverseSegment) instead.
            Phhn segments = new Phhn();
            segments.Add(sourceSegment);
            segments.Add(targetSegment);
            this.a(edge, segments, EVuh.EWYY);
            VVY4 face = this.cjdR(edge);
            VVY4 reverseFace = this.cjdR(reverse);
            this.l(sourceSegment).a(face);
            this.l(targetSegment).a(face);
            this.l(reverseTargetSegment).a(reverseFace);
            this.l(reverseSourceSegment).a(reverseFace);
            face.a(edge, sourceSegment, targetSegment);
            reverseFace.a(reverse, reverseTargetSegment, reverseSourceSegment);
            this.c(sourceSegment, reverseSourceSegment);
            this.c(targetSegment, reverseTargetSegment);
            this.a(edge, segments.QhhI());
            this.b(edge);
            this.b(reverse);
            return splitNode;
        }

        /// <summary>
        /// Splits edge into count + 1 segments through count new type 2 nodes, and the edge n gives
        /// for it likewise, then returns the forward path. count must be at least 1, because
        /// dummies[0] and dummies[count - 1] are read. For example, count = 2 gives pathNodes
        /// [source, d0, d1, target] and segments source→d0, d0→d1, d1→target.
        /// </summary>
        public virtual Phhn a(Edge edge, int count)
        {
            Edge reverse = this.n(edge);
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;
            VVY4 face = this.cjdR(edge);
            VVY4 reverseFace = this.cjdR(reverse);
            rAp6[] dummies = new rAp6[count];
            rAp6[] pathNodes = new rAp6[count + 2];
            bool reversed = this.Sj52(edge);
            pathNodes[0] = source;
            pathNodes[count + 1] = target;
            for (int i = 0; i < count; i++)
            {
                dummies[i] = this.zVYX.tjbA();
                pathNodes[i + 1] = dummies[i];
                this.f(dummies[i]);
            }
            Phhn path = new Phhn();
            Phhn reversePath = new Phhn();
            // Only the end segments are placed next to the original edges with fjbV's edge and
            // WhRH arguments. The inner segments are created with plain fjbV(from, to).
            Edge first = this.zVYX.fjbV(source, edge, dummies[0], null, WhRH.AGey, WhRH.AFWv);
            path.XqOG(first);
            Edge firstReverse = this.zVYX.fjbV(dummies[0], null, source, reverse, WhRH.AFWv, WhRH.AGey);
            reversePath.bqOR(firstReverse);
            this.c(first, firstReverse);
            for (int i = 1; i < count; i++)
            {
                Edge segment = this.zVYX.fjbV(pathNodes[i], pathNodes[i + 1]);
                Edge reverseSegment = this.zVYX.fjbV(pathNodes[i + 1], pathNodes[i]);
                path.XqOG(segment);
                reversePath.bqOR(reverseSegment);
                this.c(segment, reverseSegment);
            }
            Edge last = this.zVYX.fjbV(dummies[count - 1], null, target, edge, WhRH.AFWv, WhRH.AGey);
            path.XqOG(last);
            Edge lastReverse = this.zVYX.fjbV(target, reverse, dummies[count - 1], null, WhRH.AGey, WhRH.AFWv);
            reversePath.bqOR(lastReverse);
            this.c(last, lastReverse);
            // The path is stored against whichever of edge and its partner is not flagged by Sj52,
            // so the recorded original is the forward one. Listeners are told about the forward
            // path in either case.
            if (reversed)
            {
                this.a(reverse, reversePath, EVuh.EWYY);
            }
            else
            {
                this.a(edge, path, EVuh.EWYY);
            }

            this.a(edge, path.QhhI());

            this.b(edge);
            this.b(reverse);
            // Segments take the faces of the edges they replace. The Sj52 value is passed to c on
            // the forward segments and its negation on the reverse ones.
            for (fqJR cursor = path.thhs(); cursor.vj5N(); cursor.fj57())
            {
                Edge segment = cursor.SjnK;
                this.l(segment).a(face);
                this.l(segment).c(reversed);
            }
            for (fqJR cursor = reversePath.thhs(); cursor.vj5N(); cursor.fj57())
            {
                Edge segment = cursor.SjnK;
                this.l(segment).a(reverseFace);
                this.l(segment).c(!reversed);
            }
            face.a(edge, path);
            reverseFace.a(reverse, reversePath);
            return path;
        }

        /// <summary>
        /// Removes a node inside a segment path and joins its in-segment and out-segment into one
        /// edge. The node must pass YAp5() == 2 and XApW() == 2, and have exactly two in-edges and
        /// two out-edges. The new edge is the original itself only when the two segments reach both
        /// ends of the original. For example, for the path s→x, x→y, y→t of e: removing x creates
        /// s→y, and removing y after that restores e.
        /// </summary>
        public virtual Edge j(rAp6 node)
        {
            Phhn segments = new Phhn();
            if (node.YAp5() != 2)
            {
                throw new Exception("Node is not a crossing");
            }
            if (node.XApW() == 2)
            {
                fqJR inEdges = node.mApB(null);
                Edge firstIn = inEdges.SjnK;
                inEdges.fj57();
                Edge secondIn = inEdges.SjnK;
                fqJR outEdges = node.BApE(null);
                Edge firstOut = outEdges.SjnK;
                outEdges.fj57();
                Edge secondOut = outEdges.SjnK;
                Edge inEdge;
                Edge reverseIn;
                // The in-edge not flagged by Sj52 is the forward segment. Its out-edge is the one
                // that is not n(inEdge), because n(inEdge) leaves the node as the reverse segment.
                if (this.Sj52(firstIn))
                {
                    inEdge = secondIn;
                    reverseIn = firstIn;
                }
                else
                {
                    inEdge = firstIn;
                    reverseIn = secondIn;
                }
                Edge outEdge;
                Edge reverseOut;
                if (firstOut == this.n(inEdge))
                {
                    outEdge = secondOut;
                    reverseOut = firstOut;
                }
                else
                {
                    outEdge = firstOut;
                    reverseOut = secondOut;
                }
                Edge original = (Edge)this.segmentsToEdge.Get(inEdge);
                Edge restored;
                if (inEdge.Source == original.Source && outEdge.Target == original.Target)
                {
                    this.a(original);
                    restored = original;
                }
                else
                {
                    restored = this.zVYX.fjbV(inEdge.Source, outEdge.Target);
                }
                // GjMK creates the restored edge's partner, and it must run from reverseIn's
                // source to reverseOut's target. If it does not, this throws before any face or
                // map is changed.
                Edge restoredReverse = this.GjMK(restored);
                if (reverseIn.Source != restoredReverse.Source || reverseOut.Target != restoredReverse.Target)
                {
                    throw new Exception("Reverse Edge Restauration failed!");
                }
                VVY4 face = this.cjdR(inEdge);
                face.b(inEdge, outEdge, restored);
                this.l(restored).a(face);
                VVY4 reverseFace = this.cjdR(reverseIn);
                reverseFace.b(reverseIn, reverseOut, restoredReverse);
                this.l(restoredReverse).a(reverseFace);
                this.a(node);
                // The two segments are collected in the order of the path (in-segment, then
                // out-segment), because recovery mode checks them against the stored path one cell
                // after another.
                segments.bqOR(outEdge);
                segments.bqOR(inEdge);
                this.a(restored, segments, EVuh.EWYn);
                this.a(segments.QhhI(), restored);
                return restored;
            }
            else
            {
                throw new Exception("Node is not a crossing");
            }
        }

        public virtual void a(QVjJ listener)
        {
            this.listeners.Add(listener);
        }

        /// <summary>
        /// Removes only the first matching entry. A listener that was not registered is ignored.
        /// </summary>
        public virtual void b(QVjJ listener)
        {
            int index = this.listeners.IndexOf(listener);
            if (index >= 0)
            {
                this.listeners.rm(index);
            }
        }

        /// <summary>
        /// Tells listeners that edge was replaced by the given segments.
        /// </summary>
        protected internal virtual void a(Edge edge, Edge[] segments)
        {
            for (int i = 0; i < this.listeners.Count; i++)
            {
                ((QVjJ)this.listeners[i]).lj5O(edge, segments);
            }
        }

        /// <summary>
        /// Tells listeners that the given segments were joined into edge.
        /// </summary>
        protected virtual void a(Edge[] segments, Edge edge)
        {
            for (int i = 0; i < this.listeners.Count; i++)
            {
                ((QVjJ)this.listeners[i]).lj51(segments, edge);
            }
        }

        /// <summary>
        /// Tells listeners that inserting edge replaced oldFaces with newFaces.
        /// </summary>
        protected virtual void a(Edge edge, VVY4[] oldFaces, VVY4[] newFaces)
        {
            for (int i = 0; i < this.listeners.Count; i++)
            {
                ((QVjJ)this.listeners[i]).Aj5m(edge, oldFaces, newFaces);
            }
        }

        /// <summary>
        /// Tells listeners that removing edge replaced oldFaces with newFaces.
        /// </summary>
        protected virtual void b(Edge edge, VVY4[] oldFaces, VVY4[] newFaces)
        {
            for (int i = 0; i < this.listeners.Count; i++)
            {
                ((QVjJ)this.listeners[i]).jj5p(edge, oldFaces, newFaces);
            }
        }

        /// <summary>
        /// Returns a cursor over the current segments of an original edge. When the edge is not
        /// split, it returns a new one-element list holding just the edge.
        /// </summary>
        public virtual fqJR i(Edge edge)
        {
            if ((HhGx)splitEdgeCells.Get(edge) == null)
            {
                Phhn single = new Phhn();
                single.Add(edge);
                return single.thhs();
            }
            // Gives a cursor over the shared path list itself, so changing that list while
            // iterating affects this map.
            return ((Phhn)edgeToSegments.Get(edge)).thhs();
        }

        /// <summary>
        /// Returns the original edge a segment belongs to. An edge with no recorded original, such
        /// as an unsplit original, returns itself.
        /// </summary>
        public virtual Edge j(Edge segment)
        {
            Edge original = (Edge)segmentsToEdge.Get(segment);
            if (original == null)
            {
                original = segment;
            }
            return original;
        }

        /// <summary>
        /// Updates the maps for a split (EWYY) or a recovery (EWYn); any other mode throws.
        /// Invariant: an original edge and each of its segments map in edgeToSegments to the same
        /// list, and each segment maps in segmentsToEdge to the original.
        /// </summary>
        public virtual void a(Edge edge, Phhn segments, EVuh mode)
        {
            if (mode == EVuh.EWYY)
            {
                // Splitting an original edge records it once in splitEdges, then points the edge
                // and every segment at the given list.
                if (this.l(edge).f())
                {
                    if (splitEdgeCells.Get(edge) == null)
                    {
                        splitEdgeCells.Set(edge, splitEdges.XqOG(edge));
                    }
                    edgeToSegments.Set(edge, segments);
                    for (fqJR cursor = segments.thhs(); cursor.vj5N(); cursor.fj57())
                    {
                        Edge segment = cursor.SjnK;
                        segmentsToEdge.Set(segment, edge);
                        edgeToSegments.Set(segment, segments);
                    }
                }
                else
                {
                    // Splitting a segment that is already on a path puts the new segments in order
                    // at its cell, removes it from the path, and points all path members at the
                    // same list again. The removed segment keeps its own map entries.
                    Phhn path = (Phhn)edgeToSegments.Get(edge);
                    HhGx cell = path.uqOk(edge);
                    Edge original = (Edge)segmentsToEdge.Get(cell.AhGX);
                    HhGx insertCell = cell;
                    for (fqJR cursor = segments.thhs(); cursor.vj5N(); cursor.fj57())
                    {
                        Edge segment = cursor.SjnK;
                        segmentsToEdge.Set(segment, original);
                        path.WqOm(segment, insertCell);
                        insertCell = path.QqO6(insertCell);
                    }
                    path.WqOM(cell);
                    for (fqJR pathCursor = path.thhs(); pathCursor.vj5N(); pathCursor.fj57())
                    {
                        edgeToSegments.Set(pathCursor.SjnK, path);
                    }
                }
            }
            else
            {
                if (mode != EVuh.EWYn)
                {
                    throw new Exception("UNSPECIFIED EDGE RECOVERY");
                }
                // Recovery: the new edge takes over the first segment's path and original, is
                // inserted at that segment's cell, and then the given segments are removed one
                // cell at a time. They must appear in the same order as in the path, or this
                // throws.
                fqJR cursor = segments.thhs();
                edgeToSegments.Set(edge, edgeToSegments.Get(cursor.SjnK));
                segmentsToEdge.Set(edge, segmentsToEdge.Get(cursor.SjnK));
                Phhn path = (Phhn)edgeToSegments.Get(edge);
                HhGx cell = path.uqOk(cursor.SjnK);
                path.qqO3(edge, cell);
                while (cursor.vj5N())
                {
                    if (cursor.SjnK != path.XqOe(cell))
                    {
                        throw new Exception("WRONG SEGMENTS IN EDGE RECOVERY");
                    }
                    HhGx next = path.QqO6(cell);
                    path.WqOM(cell);
                    cell = next;
                    cursor.fj57();
                }
                // When only one edge is left on the path, it is the original again: its split
                // record is dropped and it is flagged original.
                if (path.Count == 1)
                {
                    splitEdges.WqOM((HhGx)splitEdgeCells.Get(edge));
                    splitEdgeCells.Set(edge, null);
                    this.Kj26(edge);
                }
            }
        }

        /// <summary>
        /// Finishes the structure. Each split original is reinserted and given the points of its
        /// segments in path order, with the position of each type 2 node between them. For a path
        /// s→x→t with x of type 2, the points are those of s→x, then x's JjK9 value, then those of
        /// x→t. The graph must be an LqyC.
        /// </summary>
        public virtual void f()
        {
            LqyC layoutGraph = (LqyC)this.zVYX;
            qqOh points = new qqOh();
            fqJR splitCursor = splitEdges.thhs();
            while (splitCursor.vj5N())
            {
                points.Clear();
                Edge edge = splitCursor.SjnK;
                this.a(edge);
                fqJR segmentCursor = ((Phhn)edgeToSegments.Get(edge)).thhs();
                if (segmentCursor != null && segmentCursor.vj5N())
                {
                    while (segmentCursor.vj5N())
                    {
                        qqOh segmentPoints = layoutGraph.tja0(segmentCursor.SjnK);
                        points.sqOo(segmentPoints);
                        if (this.Vjew(segmentCursor.SjnK.Target))
                        {
                            points.Add(layoutGraph.JjK9(segmentCursor.SjnK.Target));
                        }
                        segmentCursor.fj57();
                    }
                    layoutGraph.hjaE(edge, points);
                    segmentCursor.nj5c();
                    // Fja2 is read from the first segment and Wjab from the last one, and they are
                    // passed to sjai and PjaM on the original edge.
                    layoutGraph.sjai(edge, layoutGraph.Fja2(segmentCursor.SjnK));
                    segmentCursor.wj5d();
                    layoutGraph.PjaM(edge, layoutGraph.Wjab(segmentCursor.SjnK));
                }
                edgeToSegments.Set(splitCursor.SjnK, null);
                splitCursor.fj57();
            }
            // All split records are cleared and a new cell map is made. Then every node of type 1
            // or 2 is deleted together with its remaining edges.
            splitEdges.Clear();
            splitEdgeCells = uhOT.ahOd();
            gqJh nodes = this.zVYX.Vjbm();
            while (nodes.vj5N())
            {
                if (d(nodes.qjnJ) || this.Vjew(nodes.qjnJ))
                {
                    this.a(nodes.qjnJ);
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Removes each listed edge. An unsplit edge is removed directly with Vjew(Edge). For a
        /// split edge, each segment is removed and the inner nodes are collected. j is then called
        /// on each of them to join the segments of any other path that still has two in-edges and
        /// two out-edges there.
        /// </summary>
        public virtual void a(Phhn edges)
        {
            fqJR edgeCursor = edges.thhs();
            while (edgeCursor.vj5N())
            {
                Edge edge = edgeCursor.SjnK;
                HhGx cell = (HhGx)this.splitEdgeCells.Get(edge);
                if (cell != null)
                {
                    Cqsf crossings = new Cqsf();
                    Phhn segments = (Phhn)this.edgeToSegments.Get(edge);
                    this.splitEdges.WqOM(cell);
                    this.splitEdgeCells.Set(edge, null);
                    for (fqJR segmentCursor = segments.thhs(); segmentCursor.vj5N(); segmentCursor.fj57())
                    {
                        Edge segment = segmentCursor.SjnK;
                        this.Vjew(segment);
                        // Segments on their own are collected in a Cqsf so that a node is handed
                        // to j once. The path's last target is the original's endpoint, not an
                        // inner node, so it is skipped.
                        if (segment.Target != edge.Target)
                        {
                            crossings.Add(segment.Target);
                        }
                    }
                    for (gqJh crossingCursor = crossings.iqsw(); crossingCursor.vj5N(); crossingCursor.fj57())
                    {
                        this.j(crossingCursor.qjnJ);
                    }
                }
                else
                {
                    this.Vjew(edge);
                }
                edgeCursor.fj57();
            }
        }

        public virtual void Kj26(zaldaNia.Algorithms.Edge edge)
        {
            l(edge).b(true);
        }

        /// <summary>
        /// Creates the node's record on first access through the overridable Vjew() factory and
        /// stores it, so later reads and writes share one TV34.
        /// </summary>
        protected virtual XV3n.TV34 Kj26(rAp6 node)
        {
            XV3n.TV34 info = (XV3n.TV34)nodeInfos.Get(node);
            if (info == null)
            {
                info = this.Vjew();
                nodeInfos.Set(node, info);
            }
            return info;
        }

        protected virtual XV3n.TV34 Vjew()
        {
            XV3n.TV34 info = new XV3n.TV34();
            return info;
        }

        /// <summary>
        /// The cast works because Ej5i makes the base class create oV3z records for edges.
        /// </summary>
        protected virtual XV3n.oV3z l(zaldaNia.Algorithms.Edge edge)
        {
            return (XV3n.oV3z)this.dj5b(edge);
        }

        protected virtual XV3n.oV3z BjeZ()
        {
            XV3n.oV3z info = new XV3n.oV3z();
            return info;
        }

        /// <summary>
        /// Factory used by the base class for edge records, sent through BjeZ() so subclasses can
        /// provide their own oV3z type.
        /// </summary>
        protected override eVYW.oVOA Ej5i()
        {
            return this.BjeZ();
        }

        /// <summary>
        /// Original edges go through xjbP and other edges through kjbl. Only originals can later
        /// come back through Ajbj in a(Edge).
        /// </summary>
        private void b(Edge edge)
        {
            if (this.l(edge).f())
            {
                this.zVYX.xjbP(edge);
            }
            else
            {
                this.zVYX.kjbl(edge);
            }
        }

        /// <summary>
        /// Puts a removed original edge back. Any other edge throws, since it went through kjbl
        /// rather than xjbP.
        /// </summary>
        private void a(Edge edge)
        {
            if (this.l(edge).f())
            {
                this.zVYX.Ajbj(edge);
            }
            else
            {
                throw new Exception("Tried to reinsert non-original edge !");
            }
        }

        /// <summary>
        /// Removes each of the node's edges with b(Edge) first, so original edges stay available
        /// for reinsertion, and then deletes the node with ejbq.
        /// </summary>
        private void a(rAp6 node)
        {
            fqJR edges = node.QApv();
            while (edges.vj5N())
            {
                this.b(edges.SjnK);
                edges.fj57();
            }
            this.zVYX.ejbq(node);
        }

        /// <summary>
        /// Checks the maps and throws at the first breach. Each split path must run from the
        /// original's source to its target, each segment must point back to its original, and each
        /// segment must start where the previous one ended. Every non-original edge not flagged by
        /// Sj52 must also be on some path.
        /// </summary>
        public virtual void i()
        {
            // Indexed by each edge's nAyb(), so the array has to be sized by zVYX.vAmy().
            bool[] covered = new bool[this.zVYX.vAmy()];
            fqJR splitCursor = this.splitEdges.thhs();
            while (splitCursor.vj5N())
            {
                Edge edge = splitCursor.SjnK;
                Phhn path = (Phhn)this.edgeToSegments.Get(edge);
                if (path.Vhha().Source != edge.Source)
                {
                    throw new Exception("Path has wrong source !!");
                }
                if (path.RhhD().Target != edge.Target)
                {
                    throw new Exception("Path has wrong target !!");
                }
                Edge previous = null;
                fqJR segmentCursor = path.thhs();
                while (segmentCursor.vj5N())
                {
                    Edge segment = segmentCursor.SjnK;
                    if (this.segmentsToEdge.Get(segment) != edge)
                    {
                        throw new Exception("Wrong backlink in segmentsToEdge : " + edge);
                    }
                    if (previous != null && previous.Target != segment.Source)
                    {
                        throw new Exception("Recovery info is no path :" + edge);
                    }
                    previous = segment;
                    covered[segment.nAyb()] = true;
                    segmentCursor.fj57();
                }
                splitCursor.fj57();
            }
            for (fqJR edgeCursor = zVYX.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
            {
                Edge edge = edgeCursor.SjnK;
                if (!this.Sj52(edge) && !this.l(edge).f() && !covered[edge.nAyb()])
                {
                    throw new Exception("Edge " + edge + " is contained in no path");
                }
            }
        }

        /// <summary>
        /// Logs each split edge through XqsQ. The detailed form writes one line per segment with
        /// its original, and the short form writes one line per edge with its whole segment list.
        /// </summary>
        public virtual void a(bool detailed)
        {
            fqJR splitCursor = this.splitEdges.thhs();
            XqsQ.b(0, "Edge recovery info:");
            if (detailed)
            {
                while (splitCursor.vj5N())
                {
                    Edge edge = splitCursor.SjnK;
                    for (fqJR segmentCursor = ((Phhn)this.edgeToSegments.Get(edge)).thhs(); segmentCursor.vj5N(); segmentCursor.fj57())
                    {
                        XqsQ.b(0, "    segment: " + segmentCursor.SjnK + " org. Edge: " + (Edge)this.segmentsToEdge.Get(segmentCursor.SjnK));
                    }
                    splitCursor.fj57();
                }
            }
            else
            {
                while (splitCursor.vj5N())
                {
                    Edge edge = splitCursor.SjnK;
                    Phhn segments = (Phhn)this.edgeToSegments.Get(edge);
                    XqsQ.b(0, "edge: " + edge + " segments: " + segments);
                    splitCursor.fj57();
                }
            }
        }

        /// <summary>
        /// Node record for the type used throughout (0, 1 or 2). A new record starts at 0.
        /// </summary>
        public class TV34
        {

            private int type;

            internal virtual int a()
            {
                return this.type;
            }

            internal virtual void a(int value)
            {
                this.type = value;
            }

        }

        /// <summary>
        /// Edge record that adds the original flag to the base edge data. It starts as false; the
        /// constructor and Kj26(Edge) set it.
        /// </summary>
        public class oV3z : eVYW.oVOA
        {

            private bool isOriginal;

            internal virtual bool f()
            {
                return this.isOriginal;
            }

            internal virtual void b(bool value)
            {
                this.isOriginal = value;
            }

        }
    }
}
