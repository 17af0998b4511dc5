/*
 * Takes the edges for which gAy7 holds out of a graph and later reinserts them into the layout
 * graph of an mV0i drawing, fanned around their source node. Calls must run in order: a(graph)
 * collects and hides those edges, a(drawing) stores the drawing, its XV3n representation and that
 * representation's graph, and a() groups the hidden edges by source index. For each node with
 * hidden edges, SelectDirection scores four pairs of neighbouring directions from the drawing's
 * per-node counts and lengths. CompleteFace then links the edges in using the DirectionSequences
 * entry for the chosen direction.
 */
using System;
using System.Linq;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	/// <summary>
	/// This helper class tries to find the best representation of a given face.
	/// This is done by completing right angles to the most horizontal path-pair.
	/// </summary>
	// MelbeTra disable once InconsistentNaming
    internal class kVi9
    {
        private Phhn hiddenEdges;
        private XV3n representation;
        private mV0i orthogonal;
        private zaldaNia.Algorithms.Graph layoutGraph;

        /// <summary>
        /// Array positions come from each direction's f(), so DirectionSequences and the rows of
        /// the GjMK and l results are indexed the same way.
        /// </summary>
        private static readonly int NorthIndex = VVeD.rVe8.f();
        private static readonly int EastIndex = VVeD.pVeI.f();
        private static readonly int SouthIndex = VVeD.QVef.f();
        private static readonly int WestIndex = VVeD.SVew.f();

        private static readonly string[] DirectionSequences = new string[4];

        /// <summary>
        /// Each entry holds the same four characters rotated by one, each starting at a different
        /// character, in the cyclic order that IsBetween and Distance also use.
        /// </summary>
        static kVi9() {
            DirectionSequences[NorthIndex] = "^>_<";
            DirectionSequences[EastIndex] = ">_<^";
            DirectionSequences[SouthIndex] = "_<^>";
            DirectionSequences[WestIndex] = "<^>_";
        }

        /// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public kVi9()
		{
            hiddenEdges = new Phhn();
        }

        /// <summary>
		/// Hides all artificial edges of the specified graph and remembers them for later insertion.
		/// </summary>
		public virtual void a(zaldaNia.Algorithms.Graph graph)
        {
            for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
            {
                if (cursor.SjnK.gAy7())
                {
					hiddenEdges.zqOU(cursor.SjnK);
					graph.xjbP(cursor.SjnK);
				}
            }
        }

        /// <summary>
		/// Sets the specified orthogonal drawing which had its representation optimized.
		/// </summary>
        public virtual void a(mV0i drawing)
		{
            // Must run before a(), since CompleteFace and a() read the orthogonal, representation
            // and layoutGraph fields set here; b() is expected to yield an XV3n.
            orthogonal = drawing;
            representation = (XV3n)orthogonal.b();
            layoutGraph = representation.j();
        }
        
		/// <summary>
		/// Selects the most horizontal directions pair on the specified face.
		/// </summary>
		/// <param name="node">each face to improve</param>
		/// <returns>most horizontal direction pair</returns>
		private VVeD SelectDirection(rAp6 node)
		{
            int[][] bendCounts = orthogonal.GjMK(node);
            int[] lengths = orthogonal.l(node);

            // Each pair adds one direction's column 0 count to column 2 of the next direction, in
            // the order north, east, south, west, with west wrapping to north. The lengths of both
            // directions are summed alongside.
            int northCost = bendCounts[NorthIndex][0] + bendCounts[EastIndex][2];
            int northLength = lengths[NorthIndex] + lengths[EastIndex];

            int eastCost = bendCounts[EastIndex][0] + bendCounts[SouthIndex][2];
            int eastLength = lengths[EastIndex] + lengths[SouthIndex];

            int southCost = bendCounts[SouthIndex][0] + bendCounts[WestIndex][2];
            int southLength = lengths[SouthIndex] + lengths[WestIndex];

            int westCost = bendCounts[WestIndex][0] + bendCounts[NorthIndex][2];
            int westLength = lengths[WestIndex] + lengths[NorthIndex];

            int bestCost = northCost;
            int bestLength = northLength;
            int bestIndex = NorthIndex;

            // Lower cost wins, and equal cost goes to the shorter length. On a full tie, the
            // earlier of north, east, south, west is kept. Example: north and east both cost 3
            // with lengths 7 and 5, so east is chosen.
            if (eastCost < bestCost)
            {
                bestCost = eastCost;
                bestLength = eastLength;
                bestIndex = EastIndex;
            }
            else if (eastCost == bestCost)
            {
                if (eastLength < bestLength)
                {
                    bestCost = eastCost;
                    bestLength = eastLength;
                    bestIndex = EastIndex;
                }
            }

            if (southCost < bestCost)
            {
                bestCost = southCost;
                bestLength = southLength;
                bestIndex = SouthIndex;
            }
            else if (southCost == bestCost)
            {
                if (southLength < bestLength)
                {
                    bestCost = southCost;
                    bestLength = southLength;
                    bestIndex = SouthIndex;
                }
            }

            if (westCost < bestCost)
            {
                bestCost = westCost;
                bestLength = westLength;
                bestIndex = WestIndex;
            }
            else if (westCost == bestCost)
            {
                if (westLength < bestLength)
                {
                    bestCost = westCost;
                    bestLength = westLength;
                    bestIndex = WestIndex;
                }
            }

            return VVeD.a(bestIndex);
        }

        /// <summary>
        /// Completes directions to right angles.
        /// </summary>
        /// <param name="node">a face</param>
        /// <param name="direction">one of the four (left) directions, which will belong to the most
        /// horizontal direction pair</param>
        /// <param name="insertedEdges">list containing the hidden edges to insert into the face,
        /// if it is null or empty, nothing happens</param>
        private void CompleteFace(rAp6 node, VVeD direction, Phhn insertedEdges)
        {
            if (insertedEdges == null || insertedEdges.Count == 0)
            {
                return;
            }

            Edge bentEdge = null;

            // bentEdge is the first edge around the node with Vjew above 0. When none exists, the
            // else branch below builds the first link through GjMK with fixed values 3 and 1.
            for (fqJR cursor = node.BApE(null); cursor.vj5N(); cursor.fj57())
            {
                if (orthogonal.Vjew(cursor.SjnK) <= 0)
                {
                    continue;
                }

                bentEdge = cursor.SjnK;
                break;
            }

            Edge previousEdge = null;
            Edge predecessor = null;

            if (bentEdge != null)
            {
                VVeD bentDirection = orthogonal.Kj26(bentEdge);
                // Starting at bentEdge, at most lj5o edges are visited, and the walk stops at the
                // first edge for which IsBetween answers true. previousEdge is the last edge
                // passed, and predecessor is the edge after it.
                fqJR cursor = node.BApE(bentEdge);

                for (int i = 0; i < cursor.lj5o; i++)
                {
                    Edge edge = cursor.SjnK;
                    if (IsBetween(bentDirection, orthogonal.Kj26(edge), direction))
                    {
                        break;
                    }

                    previousEdge = edge;
                    cursor.qjnW();
                }

                cursor = node.BApE(previousEdge);
                cursor.qjnW();
                predecessor = cursor.SjnK;
            }

            Edge firstInserted = insertedEdges.Ohh8();
            layoutGraph.Ajbj(firstInserted);
            Edge firstTwin;

            if (bentEdge != null)
            {
                representation.b(predecessor, firstInserted);
                firstTwin = orthogonal.c(firstInserted);

                orthogonal.a(firstInserted, DirectionSequences[direction.f()]);
                orthogonal.i(firstInserted);
                // Distance counts the steps, 0 to 3, around the cycle from previousEdge's first
                // BjeZ character to the new edge's, and that count becomes the new edge's value.
                // predecessor likewise gets the count measured from the twin.
                orthogonal.a(firstInserted, Distance(previousEdge, firstInserted));
                orthogonal.a(firstTwin, 1);
                orthogonal.a(predecessor, Distance(firstTwin, predecessor));

                representation.n();
            }
            else
            {
                firstTwin = representation.GjMK(firstInserted);
                orthogonal.a(firstInserted, DirectionSequences[direction.f()]);
                orthogonal.i(firstInserted);
                orthogonal.a(firstInserted, 3);
                orthogonal.a(firstTwin, 1);
                representation.cjdR();
                representation.d(representation.Kj26().eu());
            }

            predecessor = firstTwin;

            // Each later edge is chained after the previous link's twin: the edge and its
            // predecessor get 0, the twin gets 1, and the twin becomes the next predecessor.
            for (fqJR cursor = insertedEdges.thhs(); cursor.vj5N(); cursor.fj57())
            {
                Edge edge = cursor.SjnK;
                layoutGraph.Ajbj(edge);
                representation.b(predecessor, edge);
                Edge twin = orthogonal.c(edge);
                orthogonal.a(edge, DirectionSequences[direction.f()]);
                orthogonal.i(edge);
                orthogonal.a(edge, 0);
                orthogonal.a(twin, 1);
                orthogonal.a(predecessor, 0);
                representation.n();

                predecessor = twin;
            }
        }

        private bool IsBetween(VVeD start, VVeD first, VVeD second)
        {
            // The sequence is written twice, so IndexOf from startIndex finds each character at
            // its next position at or after start, which gives cyclic offsets. Returns true when
            // first lies further from start than second. Example: start at 1, first at 0 (found at
            // 4) and second at 2 gives true.
            const string sequence = "^>_<^>_<";
            int startIndex = sequence.IndexOf(start.ToString());
            int firstIndex = sequence.IndexOf(first.ToString(), startIndex);
            int secondIndex = sequence.IndexOf(second.ToString(), startIndex);
            
            return firstIndex > secondIndex;
        }

        private int Distance(Edge from, Edge to)
        {
            const string sequence = "^>_<^>_<";
            char fromDirection = orthogonal.BjeZ(from)[0];
            char toDirection = orthogonal.BjeZ(to)[0];
            // Example: from index 3, a target at index 1 is found at 5, so the distance is 2.
            int fromIndex = sequence.IndexOf(fromDirection);
            int toIndex = sequence.IndexOf(toDirection, fromIndex);

            return toIndex - fromIndex;
        }

        /// <summary>
        /// Optimizes each face by completing right angles using the most horizontal directions pair.
        /// </summary>
        public virtual void a()
        {
            if (hiddenEdges == null)
            {
                return;
            }

            if (hiddenEdges.kqOp())
			{
                return;
            }
            
            // Hidden edges are grouped by their source's mApJ index in an array sized by
            // layoutGraph.yAmf(). Nodes without hidden edges keep a null slot and are skipped
            // below.
            Phhn[] edgesByNode = new Phhn[layoutGraph.yAmf()];

            for (fqJR cursor = hiddenEdges.thhs(); cursor.vj5N(); cursor.fj57())
            {
                Edge edge = cursor.SjnK;
                representation.Kj26(edge);
                int index = edge.Source.mApJ();

                if (edgesByNode[index] == null)
                {
                    edgesByNode[index] = new Phhn();
                }

                edgesByNode[index].Add(edge);
            }

            // Nodes are visited in layoutGraph order, and only those with a group get a direction
            // and their edges.
            for (gqJh nodeCursor = layoutGraph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                rAp6 node = nodeCursor.qjnJ;

                if (edgesByNode[node.mApJ()] != null)
                {
                    CompleteFace(node, SelectDirection(node), edgesByNode[node.mApJ()]);
                }
            }
        }
    }
}
