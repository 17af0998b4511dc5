/*
 * Ties together the two BVMF matrices of a layout: on construction, each class of either matrix
 * records the classes that its first two member nodes belong to in the other matrix. It can also
 * list, for each graph edge, the classes of its endpoints. The static method sums class value
 * differences over the edges of a scheme.
 */
using qAP9.fqAc;
using qAP9.mqaX;
using zaldaNia.Algorithms;

namespace qAP9
{
    class nVMk
    {
        /// <summary>
        ///The layout scheme
        /// </summary>
        protected mV0i CVMc;
        protected BVMF fVMd;
        protected BVMF EVMx;
        protected zaldaNia.Algorithms.Graph kVMg;
        protected NqCc PVM5;


        public nVMk(BVMF c, BVMF d)
        {
            fVMd = c;
            EVMx = d;
            this.LinkClasses();
        }

        public virtual void a(mV0i scheme)
        {
            this.CVMc = scheme;
        }

        /// <summary>
        ///Returns, for each edge of the graph, the classes of its source and target node.
        /// </summary>
        /// <returns>
        ///A <code>qqOh</code> list where each item is a CVN3 array with two entries:
        ///the class of the source node and the class of the target node.
        /// </returns>
        public virtual qqOh b()
        {
            // The list holds one two-entry array per edge, in the order the edges are iterated.
            qqOh list = new qqOh();
            fqJR edges = this.kVMg.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge localEdge = edges.SjnK;
                CVN3[] arrayOfCVN = new CVN3[2];
                arrayOfCVN[0] = this.a(localEdge.Source);
                arrayOfCVN[1] = this.a(localEdge.Target);
                list.Add(arrayOfCVN);
                edges.fj57();
            }
            return list;
        }

        protected virtual CVN3 a(rAp6 node)
        {
            return (CVN3)this.PVM5.Get(node);
        }

        private void LinkClasses()
        {
            LinkClasses(this.fVMd, this.EVMx);
            // Both directions are needed so that the classes in each matrix know their
            // counterparts in the other.
            LinkClasses(this.EVMx, this.fVMd);
        }

        private void LinkClasses(BVMF source, BVMF target)
        {
            IIterator classes = source.d();
            while (true)
            {
                if (!classes.HasNext())
                {
                    break;
                }

                CVN3 nodeClass = (CVN3)classes.Next();
                WVYw members = nodeClass.k().Cursor();

                // Reads the first member, advances the cursor once, and reads the next member;
                // only these two members are used.
                rAp6 firstNode = (rAp6)members.sj55;
                members.wj5d();
                rAp6 secondNode = (rAp6)members.sj55;

                nodeClass.a(target.a(firstNode), target.a(secondNode));

            }
        }

        public static int a(mV0i scheme, BVMF first, BVMF second)
        {
            int c = 0;
            fqJR edges = scheme.a().Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge localEdge = edges.SjnK;
                // pVeI edges are measured in the first matrix and QVef edges in the second; an
                // edge with both flags adds to the sum twice.
                if (scheme.Kj26(localEdge).b(VVeD.pVeI))
                {
                    CVN3 sourceClass = first.a(localEdge.Source);
                    CVN3 targetClass = first.a(localEdge.Target);
                    // Adds target minus source: with l() of 2 at the source class and 5 at the
                    // target class, c grows by 3, and a reversed pair lowers it by 3.
                    c = c + targetClass.l() - sourceClass.l();
                }

                if (scheme.Kj26(localEdge).b(VVeD.QVef))
                {
                    CVN3 sourceClass = second.a(localEdge.Source);
                    CVN3 targetClass = second.a(localEdge.Target);
                    c = c + targetClass.l() - sourceClass.l();
                }
                edges.fj57();
            }

            return c;
        }

    }
}
