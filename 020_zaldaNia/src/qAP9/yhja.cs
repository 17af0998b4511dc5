namespace qAP9
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using zaldaNia.Algorithms;

    /// <summary>
    /// Representation of the faces of a planar embedding of a graph.
    /// </summary>
    public sealed class yhja
    {
        private readonly List<IList<Hhh9>> faces;

        private readonly NqCc nodeFaces; //rAp6 -> darts at the node

        private readonly XqXT embeddingDarts; //embedding edge -> Hhh9

        private readonly XqXT edgeDarts; //original edge -> Hhh9

        private XV3n embedding;

        private IList<Hhh9> outerFace; //The outer face

        /// <summary>
        /// Create an instance of type <see cref="yhja"/> to access faces of a planar graph object.
        /// This constructor will compute a planar embedding of the given graph and find its faces.
        /// </summary>
        /// <param name="graph">The graph whose faces should be computed </param>
        public yhja([NotNull] Graph graph)
        {
            // first of all, the graph must be planar
            if (!Khjw(graph))
            {
                throw new ArgumentException("Graph is not planar!");
            }

            faces = new List<IList<Hhh9>>();

            nodeFaces = uhOT.chOk();
            edgeDarts = uhOT.ahOd();
            embeddingDarts = uhOT.ahOd();

            ComputeFaces(graph);
        }

        [NotNull]
        public IList<IList<Hhh9>> uhjy
        {
            get { return faces.AsReadOnly(); }
        }

        /// <summary>
        /// Returns the outer face of the embedding.
        /// </summary>
        [NotNull]
        public IList<Hhh9> Rhj4
        {
            get { return outerFace; }
        }

        /// <summary>
        /// Returns the darts stored for the given node.
        /// </summary>
        [NotNull]
        public IList<Hhh9> mhjD(
              [NotNull] rAp6 node)
        {
            IList<Hhh9> list = (IList<Hhh9>)nodeFaces.Get(node);
            return list ?? Eqfc.Iqft<Hhh9>.NqfL;
        }

        /// <summary>
        /// Returns the darts left and right of the given edge.
        /// </summary>
        [NotNull]
        public Hhh9[] qhj8(
              [NotNull] Edge edge)
        {
            Hhh9 fe = (Hhh9)edgeDarts.Get(edge);
            return new[] { fe, fe.bhhv };
        }

        /// <summary>
        /// Returns the next edge in the given face.
        /// </summary>
        [NotNull]
        public Hhh9 BhjI(
              [NotNull] Hhh9 dart)
        {
            Edge edge = embedding.p(dart.a());
            return (Hhh9)embeddingDarts.Get(edge);
        }

        /// <summary>
        /// Returns the previous edge in the given face.
        /// </summary>
        [NotNull]
        public Hhh9 Ohjf(
              [NotNull] Hhh9 dart)
        {
            Edge edge = embedding.q(dart.a());
            return (Hhh9)embeddingDarts.Get(edge);
        }

        /// <summary>
        /// Tests whether the graph is planar.
        /// </summary>
        /// <remarks>
        /// A graph is planar if and only if there is an embedding on the
        /// two-dimensional plane in which no two edges cross each other.
        /// </remarks>
        /// <returns>
        /// <see langword="true"/> iff the graph is planar
        /// </returns>
        public static bool Khjw(
              [NotNull] Graph graph)
        {
            uVOh pt = new uVOh();
            return pt.a(graph);
        }

        /// <summary>
        /// Computes the planar embedding and the face information.
        /// </summary>
        private void ComputeFaces(Graph graph)
        {
            NqCc nodeMap = uhOT.chOk();
            XqXT edgeMap = uhOT.ahOd();

            Graph toConvert = CopyGraph(graph, nodeMap, edgeMap);

            embedding = new XV3n(toConvert);

            // compute embedding
            WVjw pm = new WVjw();
            pm.eo(embedding);
            pm.Mj5v();

            // refine the results so that they only apply to the graph handed in
            AssignFaces(toConvert, nodeMap, edgeMap, embedding);
        }

        /// <summary>
        /// Creates a copy of the graph and keeps mappings from the copied
        /// nodes and edges to the original ones.
        /// </summary>
        private static Graph CopyGraph(Graph graph, NqCc nodeMap, XqXT edgeMap)
        {
            Graph toConvert = new Graph();
            // create node copies of the real nodes
            for (gqJh it = graph.Vjbm(); it.vj5N(); it.fj57())
            {
                rAp6 node = it.qjnJ;
                rAp6 node2 = toConvert.tjbA();
                // save the copied node so it can later be retrieved
                nodeMap.Set(node2, node);
            }
            rAp6[] nodes = toConvert.DAmL();
            // create copies of all edges connecting the copied nodes
            for (fqJR it = graph.Cjbp(); it.vj5N(); it.fj57())
            {
                Edge e = it.SjnK;
                Edge toNew = toConvert.fjbV(nodes[e.Source.mApJ()], nodes[e.Target.mApJ()]);
                // save the copied new edge so it can later be retrieved
                edgeMap.Set(toNew, e);
            }
            return toConvert;
        }

        /// <summary>
        /// Refines the embedding information from <paramref name="planarEmbedding"/>
        /// to the original graph. Subsequently, every face is processed.
        /// </summary>
        private void AssignFaces(Graph copy, IDataProvider nodeMap, IDataProvider edgeMap, XV3n planarEmbedding)
        {
            VVY4 faceInformation = planarEmbedding.l();
            for (FVuA it = planarEmbedding.Kj26(); it.vj5N(); it.fj57())
            {
                VVY4 face = it.eu();

                // save the darts of this face and initialize their faces
                IList<Hhh9> dq = CreateFace(it.eu(), edgeMap, planarEmbedding, embeddingDarts);
                faces.Add(dq);

                if (face.Equals(faceInformation))
                {
                    outerFace = dq;
                }
            }

            // create a node -> darts mapping
            for (gqJh it3 = copy.Vjbm(); it3.vj5N(); it3.fj57())
            {
                rAp6 oe = it3.qjnJ;
                rAp6 er = (rAp6)nodeMap.Get(oe);
                IList<object> l = new Lqf3();
                nodeFaces.Set(er, Eqfc.a(l));
                for (fqJR it4 = oe.BApE(null); it4.vj5N(); it4.fj57())
                {
                    l.Add(embeddingDarts.Get(it4.SjnK));
                }
            }
        }

        /// <summary>
        /// Creates a face by refining the results of <paramref name="planarEmbedding"/>
        /// to the input graph. 
        /// </summary>
        private IList<Hhh9> CreateFace(VVY4 face, IDataProvider edgeMap, XV3n planarEmbedding,
              XqXT dartMap)
        {
            // create array list that stores the face edges
            List<Hhh9> darts = new List<Hhh9>();
            ReadOnlyCollection<Hhh9> result = darts.AsReadOnly();

            for (fqJR it2 = face.b(); it2.vj5N(); it2.fj57())
            {
                Edge e = it2.SjnK;
                bool reversed = planarEmbedding.Sj52(e);
                Edge e2 = (!reversed) ? e : planarEmbedding.n(e);
                Edge original = (Edge)edgeMap.Get(e2);

                Hhh9 dart = new Hhh9(original, reversed, result, e);

                dartMap.Set(e, dart);
                // set edge in original to face mapping
                if (edgeDarts.Get(original) == null)
                {
                    edgeDarts.Set(original, dart);
                }
                else
                {
                    Hhh9 dart2 = (Hhh9)edgeDarts.Get(original);
                    dart2.a(dart);
                    dart.a(dart2);
                }

                darts.Add(dart);
            }
            return result;
        }
    }
}
