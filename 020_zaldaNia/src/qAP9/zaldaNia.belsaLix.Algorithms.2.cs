/*
 * Two graph helpers. SqOS keeps a map from each node to a list of kq0M constraints, built from the
 * codes 1, -1, 0, 2 and -2 with an optional reference node, distance and weight. When given a
 * non-null graph, it registers that map on the graph under wqu7.Uquk. After TjeK has run, every
 * constraint call throws. Fq1H holds a row span for one node, taken from the grid that TlzK.qlzC
 * returns for a graph and the cell id stored for the node under TlzK.slza.
 */
namespace qAP9
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using zaldaNia.Algorithms;
    using zaldaNia.Algorithms.Router;
    using zaldaNia.Algorithms.Router.Polyline;
    using zaldaNia.Geometry;

    internal class SqOS : zqOz
    {
        /// <summary>
        /// Set to null by TjeK, so a second TjeK call does not touch the graph again.
        /// </summary>
        private Graph graph;
        private CAMh constraintMap;
        public SqOS(Graph graph)
        {
            this.graph = graph;
            this.constraintMap = uhOT.ehOg();
            if (graph != null)
            {
                // Only the map wrapped by Jh3E.oh3x is handed to the graph, and TjeK later passes
                // the same key to Ijbk.
                graph.ujeh(wqu7.Uquk, Jh3E.oh3x(this.constraintMap));
            }
        }

        public virtual object zjeJ()
        {
            return this.constraintMap;
        }

        public virtual void TjeK()
        {
            if (this.graph != null)
            {
                this.graph.Ijbk(wqu7.Uquk);
                this.graph = null;
            }
            // CheckNotDisposed tests this field, so any later add or clear call throws instead of
            // writing to the detached map.
            this.constraintMap = null;
        }

        private void CheckNotDisposed()
        {
            // This is the only disposal check, and it guards every public method except zjeJ and
            // TjeK.
            if (this.constraintMap == null)
            {
                throw new InvalidOperationException("method called after disposal of factory");
            }
        }

        public virtual kq0X cjeC(object reference, object node)
        {
            this.CheckNotDisposed();
            // The short overloads of cjeC and Jjer fix the distance at 1 and use the constructor
            // without a weight.
            kq0M constraint = new kq0M(1, reference, 1);
            this.AddConstraint(node, constraint);
            return constraint;
        }

        public virtual kq0X cjeC(object reference, object node, int distance, int weight = 0)
        {
            this.CheckNotDisposed();
            kq0M constraint = new kq0M(1, reference, distance, weight);
            this.AddConstraint(node, constraint);
            return constraint;
        }

        public virtual kq0X Jjer(object reference, object node)
        {
            this.CheckNotDisposed();
            kq0M constraint = new kq0M(-1, reference, 1);
            this.AddConstraint(node, constraint);
            return constraint;
        }

        public virtual kq0X Jjer(object reference, object node, int distance, int weight = 0)
        {
            this.CheckNotDisposed();
            kq0M constraint = new kq0M(-1, reference, distance, weight);
            this.AddConstraint(node, constraint);
            return constraint;
        }

        public virtual kq0X ijet(object reference, object node)
        {
            this.CheckNotDisposed();
            kq0M constraint = new kq0M(0, reference, 0);
            this.AddConstraint(node, constraint);
            return constraint;
        }

        public virtual kq0X IjeL(object node)
        {
            this.CheckNotDisposed();
            // Codes 2 and -2 carry no reference node and a distance of 0.
            kq0M constraint = new kq0M(2, null, 0);
            this.AddConstraint(node, constraint);
            return constraint;
        }

        public virtual kq0X gjen(object node)
        {
            this.CheckNotDisposed();
            kq0M constraint = new kq0M(-2, null, 0);
            this.AddConstraint(node, constraint);
            return constraint;
        }

        public virtual void kjes(object node)
        {
            this.CheckNotDisposed();
            // Storing null drops the node's whole list, so the next AddConstraint for that node
            // starts a fresh one.
            this.constraintMap.Set(node, null);
        }

        private void AddConstraint(object node, kq0M constraint)
        {
            // A list is created on first use for each node. Later calls append to it, so identical
            // constraints for one node are all kept.
            qqOh constraints = (qqOh)this.constraintMap.Get(node);
            if (constraints == null)
            {
                constraints = new qqOh();
                this.constraintMap.Set(node, constraints);
            }
            constraints.Add(constraint);
        }
    }

    internal class Fq1H
    {
        private readonly int minRow;
        private readonly int maxRow;
        internal Fq1H(int minRow, int maxRow)
        {
            this.minRow = minRow;
            this.maxRow = maxRow;
        }

        /// <summary>
        /// a() returns the upper bound and b() the lower one.
        /// </summary>
        public virtual int a()
        {
            return this.maxRow;
        }

        public virtual int b()
        {
            return this.minRow;
        }

        public static Fq1H a(rAp6 node, LqyC graph)
        {
            TlzK grid;
            grid = TlzK.qlzC(graph);
            if (grid == null)
            {
                // With no grid for the graph, the span is (0, 0).
                return new Fq1H(0, 0);
            }
            ihHA cellId;
            cellId = (ihHA)graph.ijb7(TlzK.slza).Get(node);
            if (cellId == null || mqf8.a((IEnumerable)cellId.MYFw))
            {
                // Without cell data, the span covers every grid row, so a grid of 5 rows gives (0,
                // 4).
                return new Fq1H(0, grid.eYFs().Count - 1);
            }
            // Starting at the int extremes lets the first row read set both bounds. Rows 3, 1 and
            // 4 end as (1, 4).
            int num = 0x7fffffff;
            int num2 = -2147483648;
            IIterator cursor = mqf8.b((IEnumerable)cellId.MYFw);
            while (cursor.HasNext())
            {
                int num3 = ((ihHA.Cell)cursor.Next()).Row.jjg4();
                num = Math.Min(num, num3);
                num2 = Math.Max(num2, num3);
            }
            return new Fq1H(num, num2);
        }
    }
}
