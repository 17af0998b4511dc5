/*
 * Wraps an OA3L alignment object and runs it around the inherited Yji9 call. ApplyLayout either
 * arranges a grid found by TlzK.qlzC and stops, or calls Yji9, lets alignment.b(graph) prepare,
 * may run a UAO2 assigner whose per-node results are copied into the alignment's DAuQ and lAuz
 * arrays, and finishes with alignment.a(graph). The public getter and setter pairs forward
 * straight to the alignment object, so their values take effect on the next ApplyLayout. The two
 * created-assignment flags carry state from PrepareAssignment to RemoveAssignmentData within one
 * assignment pass.
 */
using System;

namespace qAP9
{
    /// <summary>
    /// Provides alignments for nodes in the layout.
    /// </summary>
    public class eqZ6 : nAvr
    {
        /// <summary>
        /// Holds every setting exposed by the getter and setter pairs below; created once in the
        /// constructor and used by each ApplyLayout call.
        /// </summary>
        private readonly OA3L alignment;

        /// <summary>
        /// Set by PrepareAssignment when this stage registered the horizontal index provider
        /// itself, so RemoveAssignmentData removes only that provider and keeps one supplied by the
        /// caller.
        /// </summary>
        private bool createdHorizontalAssignment;

        /// <summary>
        /// Same rule as the horizontal flag, for the provider under hqZB.
        /// </summary>
        private bool createdVerticalAssignment;

        /// <returns>the grid spacing</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual double Xjgu()
        {
            return alignment.a();
        }

        /// <param name="spacing">grid size. Must be non-negative</param>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void djg3(double spacing)
        {
            // Zero is accepted; only negative spacing is rejected, before the alignment object is
            // changed.
            if (spacing < 0)
            {
                throw new System.ArgumentException("Grid Spacing cannot be negative");
            }
            alignment.a(spacing);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool UjsW()
        {
            return alignment.Vjew();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void vjsX(bool useConsistentDummyNodeWdith)
        {
            alignment.b(useConsistentDummyNodeWdith);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool CjMj()
        {
            return alignment.BjeZ();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void HjMY(bool gridAndAlignmentPriorityEnabled)
        {
            alignment.c(gridAndAlignmentPriorityEnabled);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double ojcJ()
        {
            return alignment.i();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void bjcK(double spacing)
        {
            alignment.b(spacing);
        }

        /// <seealso cref="ojsC"/>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual Nq4t ojsK()
        {
            // The alignment stores the policy as a signed byte, so the value written by ojsC is
            // cast back to Nq4t here.
            return (Nq4t)alignment.sj2T();
        }

        /// <param name="layoutPolicy">should either be <seealso cref="Nq4t.TOP_TO_BOTTOM"/>, <seealso cref="Nq4t.BOTTOM_TO_TOP"/>
        /// or <seealso cref="Nq4t.CENTER"/></param>
        /// <seealso cref="ojsK"/>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void ojsC(Nq4t layoutPolicy)
        {
            alignment.Pj20((sbyte)layoutPolicy);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double Vjst()
        {
            return alignment.Kj26();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void djsL(double minAssignmentShift)
        {
            alignment.c(minAssignmentShift);
        }

        /// <summary>
        /// The cast assumes the OA3L instance is also a BAuJ; otherwise it throws
        /// InvalidCastException.
        /// </summary>
        internal virtual void Gjsn(bool value)
        {
            ((BAuJ)alignment).a(value);
        }

        internal virtual bool kjss()
        {
            return alignment.e();
        }

        /// <summary>
        /// Initializes a new algorithm instance.
        /// </summary>
        public eqZ6([CanBeNull] jAYF coreLayout = null) : base(coreLayout)
        {
            alignment = new OA3L();
        }

        /// <summary>
        /// Calls the proper alignment routine
        /// </summary>
        /// <param name="graph">the layout to apply</param>
        public override void ApplyLayout([NotNull] LqyC graph)
        {
            // When fAm4 reports true, only the grid arrangement runs: Yji9 and all alignment calls
            // below are skipped.
            if (graph.fAm4())
            {
                ArrangeGrid(graph);
                return;
            }
            Yji9(graph);
            alignment.b(graph);
            // The assigner pass is order-bound: PrepareAssignment registers the index providers
            // before assigner.a(graph) runs, StoreAssignments reads them afterwards, and
            // RemoveAssignmentData must come last because it removes providers StoreAssignments
            // reads.
            if (RequiresSecondPass(graph))
            {
                UAO2 assigner = new UAO2();
                assigner.b(graph);
                PrepareAssignment(assigner, graph);
                assigner.a(graph);
                StoreAssignments(graph);
                RemoveAssignmentData(graph);
            }
            alignment.a(graph);
        }

        private bool RequiresSecondPass(LqyC graph)
        {
            // No second pass when klQi.XlQN(graph) is true; otherwise uAOM decides, using the
            // priority setting from CjMj().
            if (klQi.XlQN(graph))
            {
                return false;
            }
            return new uAOM(false, CjMj()).b(graph);
        }

        private void ArrangeGrid(LqyC graph)
        {
            TlzK grid = TlzK.qlzC(graph);
            if (grid == null)
            {
                return;
            }
            // BOTTOM_TO_TOP runs only this loop, TOP_TO_BOTTOM only the next one, and CENTER runs
            // both; any other policy leaves the grid unchanged.
            if (ojsK() == Nq4t.CENTER || ojsK() == Nq4t.BOTTOM_TO_TOP)
            {
                alzP previous = null;
                WVYw cursor = grid.DYFa().Cursor();
                while (cursor.vj5N())
                {
                    alzP current = (alzP)cursor.sj55;
                    current.aYF0(current.IYFu());
                    if (previous != null)
                    {
                        // Entries are stacked: each one starts at the previous entry's IYFi() plus
                        // its wYFT(), e.g. 0 + 40 = 40 for the second entry if the first returns 0
                        // and 40; the first entry starts at 0.
                        current.LYFM(previous.IYFi() + previous.wYFT());
                    }
                    else
                    {
                        current.LYFM(0d);
                    }
                    previous = current;
                    cursor.fj57();
                }
            }
            if (ojsK() == Nq4t.CENTER || ojsK() == Nq4t.TOP_TO_BOTTOM)
            {
                zhHu previous = null;
                WVYw cursor = grid.eYFs().Cursor();
                while (cursor.vj5N())
                {
                    zhHu current = (zhHu)cursor.sj55;
                    current.SYTY(current.JYTH());
                    if (previous != null)
                    {
                        // Same stacking as above, using aYTj() as the extent of the previous
                        // entry.
                        current.LYFM(previous.IYFi() + previous.aYTj());
                    }
                    else
                    {
                        current.LYFM(0d);
                    }
                    previous = current;
                    cursor.fj57();
                }
            }
        }

        private void PrepareAssignment(UAO2 assigner, LqyC graph)
        {
            assigner.b(ojcJ()); // sets the nodeAreaExtraSpacing
            assigner.b(UjsW());
            // Cast to signed byte because the assigner takes the policy in that form, as the
            // alignment does.
            assigner.Pj20((sbyte)ojsK());

            assigner.c(CjMj());

            assigner.c(Vjst());

            // A provider the caller already registered under kqZv is reused; only a missing one is
            // created and flagged for removal after the pass.
            IDataProvider horizontal = graph.ijb7(kqZv);
            if (horizontal == null)
            {
                horizontal = uhOT.chOk();
                graph.ujeh(kqZv, horizontal);
                createdHorizontalAssignment = true;
            }
            else
            {
                createdHorizontalAssignment = false;
            }
            IDataProvider vertical = graph.ijb7(hqZB);
            if (vertical == null)
            {
                vertical = uhOT.chOk();
                graph.ujeh(hqZB, vertical);
                createdVerticalAssignment = true;
            }
            else
            {
                createdVerticalAssignment = false;
            }
        }

        private void StoreAssignments(LqyC graph)
        {
            IDataProvider horizontal = graph.ijb7(kqZv);
            CopyAssignment(horizontal, alignment.DAuQ, graph);
            IDataProvider vertical = graph.ijb7(hqZB);
            CopyAssignment(vertical, alignment.lAuz, graph);
        }

        /// <summary>
        /// Writes each node's int value into the array slot given by its index mApJ(), so the array
        /// needs a slot for every node index.
        /// </summary>
        private void CopyAssignment(IDataProvider assignmentData, int[] primitiveArray, LqyC graph)
        {
            gqJh nodeIterator = graph.Vjbm();
            while (nodeIterator.vj5N())
            {
                rAp6 n = nodeIterator.qjnJ;
                primitiveArray[n.mApJ()] = assignmentData.GetInt(n);
                nodeIterator.fj57();
            }
        }

        private void RemoveAssignmentData(LqyC graph)
        {
            if (createdHorizontalAssignment)
            {
                graph.Ijbk(kqZv);
                createdHorizontalAssignment = false;
            }
            if (createdVerticalAssignment)
            {
                graph.Ijbk(hqZB);
                createdVerticalAssignment = false;
            }
        }

        /// <summary>
        /// Per-node int keys read by StoreAssignments; they live on the graph only for the assigner
        /// pass unless the caller provided them.
        /// </summary>
        [NotNull]
        internal static readonly ThhK<int> kqZv = new ThhK<int>(typeof(eqZ6), "AlignmentStage", "HorizontalAssignmentIndexDpKey");

        [NotNull]
        internal static readonly ThhK<int> hqZB = new ThhK<int>(typeof(eqZ6), "AlignmentStage", "VerticalAssignmentIndexDpKey");

        /// <summary>
        /// Key used to access the snap offsets.
        /// </summary>
        [NotNull]
        public static readonly ThhK<fhpl> nqZE = new ThhK<fhpl>(typeof(eqZ6), "AlignmentStage", "SnapOffsetDpKey");
    }
}
