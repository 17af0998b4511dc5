/*
 * Configures and runs a layout that wraps an XVNC core and forwards its grid, duration, quality
 * and switch settings to it. Yji9 takes one of three paths: a graph where vAmy() is zero gets one
 * djKu call at 0,0, a graph where yAmf() is 1 goes to a fresh YldG built from this object's
 * getters, and any other graph goes to the core. ApplyLayout can first hide edges that pass gAy7
 * and whose source passes a klQi filter, then run the base layout. Afterwards it shows those edges
 * again, runs KlRg on them and relabels their labels. d(bool) and e(bool) keep the label flags,
 * the translator and Jjif in step.
 */
#pragma warning disable 1591

using System;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class NVGF : bAT6
    {
        public static readonly phhg<Tlcn> UVGT = YldG.VldY;
        public static readonly phhg<double> UVG0 = YldG.QldO;
        public static readonly phhg<double> UVG6 = YldG.Pld1;

        private XVNC coreLayout;
        private double quality;
        private bool edgeLabelingEnabled;
        private bool nodeLabelingEnabled;
        private mqZr labelTranslator;
        private Tlcn descriptor;
        private bool switchB;
        private bool switchI;
        private long maximumDuration;

        public NVGF()
        {
            // switchI starts true and switchB starts false. The duration limit starts at
            // long.MaxValue, so by default there is no limit.
            switchI = true;
            maximumDuration = long.MaxValue;
            // The core must exist before the calls below, because VjMA, zjiN, RjiQ and the quality
            // setter a(1d) all read from it or write to it.
            coreLayout = new XVNC();
            labelTranslator = new FlA5();
            sjiy(false);
            QjiD(false);
            VjMA(coreLayout.yjMH());
            zjiN = coreLayout.zjiN;
            RjiQ(coreLayout.xji4());
            // A quality of 1 passes both thresholds in a(double), so it turns on the core's f and
            // e switches.
            a(1d);
            zAM9 stage = new zAM9();
            DjiW = stage;
            stage.sjMO(false);
        }

        public virtual long a()
        {
            return maximumDuration;
        }

        /// <summary>
        /// Zero is accepted and only negative values throw. The stored value reaches the core in
        /// Yji9 and reaches YldG through wjkF.
        /// </summary>
        public virtual void a(long value)
        {
            if (value < 0L)
            {
                throw new ArgumentException("Negative maximum duration");
            }

            maximumDuration = value;
        }

        public virtual bool b()
        {
            return switchB;
        }

        public virtual void a(bool value)
        {
            switchB = value;
        }

        /// <summary>
        /// These four accessors keep no copy of their own, so the core is the only store. Yji9
        /// reads them back when it builds a YldG.
        /// </summary>
        public virtual bool c()
        {
            return coreLayout.d();
        }

        public virtual void b(bool value)
        {
            coreLayout.c(value);
        }

        public virtual bool d()
        {
            return coreLayout.e();
        }

        public virtual void c(bool value)
        {
            coreLayout.d(value);
        }

        protected virtual Tlcn e()
        {
            return new Tlcn();
        }

        /// <summary>
        /// The descriptor is created once, on first read, by the overridable e(), and is reused
        /// after that. a(Tlcn) replaces it and rejects null.
        /// </summary>
        public virtual Tlcn f()
        {
            if (descriptor == null)
            {
                descriptor = e();
            }

            return descriptor;
        }

        public virtual void a(Tlcn value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }

            descriptor = value;
        }

        /// <summary>
        /// When qjiI() is false, the answer is false. An FlA5 translator answers through mj8K. With
        /// any other translator, the answer is false only while the node flag is off; otherwise it
        /// throws.
        /// </summary>
        public virtual bool g()
        {
            if (qjiI())
            {
                mqZr translator = mji6;
                if (translator is FlA5 labelLayoutTranslator)
                {
                    return labelLayoutTranslator.mj8K();
                }

                if (!nodeLabelingEnabled)
                {
                    return false;
                }

                throw new InvalidOperationException("No LabelLayoutTranslator registered");
            }

            return false;
        }

        public virtual void d(bool value)
        {
            // e(bool) is called again with the current edge flag, so the translator and Jjif are
            // refreshed with the new node flag.
            nodeLabelingEnabled = value;
            e(edgeLabelingEnabled);
        }

        public virtual bool h()
        {
            // Same rule as g(), except that an FlA5 must pass both Rj8t and dj8N.
            if (qjiI())
            {
                mqZr translator = mji6;
                if (translator is FlA5 labelLayoutTranslator)
                {
                    if (!labelLayoutTranslator.Rj8t())
                    {
                        return false;
                    }

                    return labelLayoutTranslator.dj8N();
                }

                if (!edgeLabelingEnabled)
                {
                    return false;
                }

                throw new InvalidOperationException("No LabelLayoutTranslator registered");
            }

            return false;
        }

        public virtual void e(bool value)
        {
            edgeLabelingEnabled = value;
            // Example: edge false and node true installs labelTranslator as mji6, pushes false,
            // false, true to it and calls Jjif(true). If both flags are off, only Jjif(false) runs
            // and mji6 is left as it was.
            if (edgeLabelingEnabled || nodeLabelingEnabled)
            {
                mji6 = labelTranslator;
                mqZr translator = mji6;
                if (translator is FlA5 labelLayoutTranslator)
                {
                    labelLayoutTranslator.Xj8L(edgeLabelingEnabled);
                    labelLayoutTranslator.Wj87(edgeLabelingEnabled);
                    labelLayoutTranslator.Ij8C(nodeLabelingEnabled);
                }

                Jjif(true);
            }
            else
            {
                Jjif(false);
            }
        }

        public virtual bool i()
        {
            return switchI;
        }

        public virtual void f(bool value)
        {
            switchI = value;
        }

        public virtual double j()
        {
            return quality;
        }

        public virtual void a(double value)
        {
            // Example: 0.3 gives core f(false) and e(true); 0.5 and above turns on both; below 0.2
            // turns off both. Out-of-range values throw before anything changes.
            if (value < 0d || value > 1d)
            {
                throw new ArgumentException("Illegal value for quality value: " + value);
            }

            coreLayout.f(!(value < 0.5));
            coreLayout.e(!(value < 0.2));
            quality = value;
        }

        public virtual int k()
        {
            return coreLayout.g();
        }

        public virtual void a(int value)
        {
            // The grid size must be at least 1 and is stored only in the core. ApplyLayout also
            // hands it to a KVln router twice.
            if (value < 1)
            {
                throw new ArgumentException("Illegal value for grid size: " + value);
            }

            coreLayout.a(value);
        }

        public override mqZr tji7()
        {
            // Both accessors go straight to base.zjiN, so a router set here is the one copied into
            // the core by Yji9.
            return base.zjiN;
        }

        public override void Bjik(mqZr value)
        {
            base.zjiN = value;
        }

        public override void RjiQ(bool value)
        {
            base.RjiQ(value);
        }

        public override void hjir(bool value)
        {
            base.hjir(value);
        }

        public override void Yji9(LqyC graph)
        {
            // With vAmy() zero, the only work is one djKu call at coordinates 0,0 on the object
            // taken from Vjbm().qjnJ.
            if (graph.vAmy() == 0)
            {
                graph.djKu(graph.Vjbm().qjnJ, 0d, 0d);
                return;
            }

            if (graph.yAmf() == 1)
            {
                // This path ignores the core and its descriptor. Every setting is read back
                // through this object's getters, and g() and h() can throw here.
                YldG layout = new YldG();
                layout.wjkB(h());
                layout.wjkF(maximumDuration);
                layout.djg3(k());
                layout.BYGi(d());
                layout.CYG7(c());
                layout.yYGT(b());
                layout.HjMY(g());
                layout.HYG3(i());
                layout.ApplyLayout(graph);
                return;
            }

            // Calling f() creates a descriptor if none exists yet. zjiN is copied across so that a
            // router replaced after construction still reaches the core.
            coreLayout.a(maximumDuration);
            coreLayout.a(f());
            coreLayout.zjiN = zjiN;
            coreLayout.a(b());
            coreLayout.b(i());
            coreLayout.Yji9(graph);
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            Phhn selectedEdges = new Phhn();
            XqXT edgeMarks = uhOT.ahOd();
            chOO edgeHider = new chOO(graph);
            // When Tjia() holds, no edges are set aside and selectedEdges stays as it was created.
            if (!Tjia())
            {
                klQi nodeFilter = new klQi(graph);
                fqJR edgeCursor = graph.Cjbp();
                while (edgeCursor.vj5N())
                {
                    Edge edge = edgeCursor.SjnK;
                    // A chosen edge is kept in the set, marked true in edgeMarks and hidden, so
                    // the base layout does not see it.
                    if (edge.gAy7() && nodeFilter.vYUD(edge.Source))
                    {
                        selectedEdges.Add(edge);
                        edgeMarks.SetBool(edge, true);
                        edgeHider.xjbP(edge);
                    }

                    edgeCursor.fj57();
                }

                nodeFilter.TjeK();
            }

            // Only a KVln router receives the grid size and the label flag. The flag is true if
            // g() or h() reports true.
            if (zjiN is KVln router)
            {
                router.djg3(k());
                router.Kjgm(k());
                bool considerLabels = g() || h();
                router.Rjgl(considerLabels);
            }

            base.ApplyLayout(graph);
            // If kqOp holds for the collected set, the method returns here: hidden edges are not
            // shown again and nothing below runs.
            if (selectedEdges.kqOp())
            {
                return;
            }

            edgeHider.xY6i();
            // Any provider already under KlRg.DlRo is saved, and the marks are exposed under that
            // key only while KlRg runs. After that the key is removed and the saved provider, if
            // there was one, is put back.
            IDataProvider previousProvider = graph.ijb7(KlRg.DlRo);
            graph.ujeh(KlRg.DlRo, Jh3E.nh3o(edgeMarks));
            new KlRg(null).ApplyLayout(graph);
            graph.Ijbk(KlRg.DlRo);
            if (previousProvider != null)
            {
                graph.ujeh(KlRg.DlRo, previousProvider);
            }

            if (!qjiI())
            {
                return;
            }

            // Relabeling runs only when an FlA5 translator is installed and its dj8N reports true.
            if (!(mji6 is FlA5 labelLayoutTranslator) || !labelLayoutTranslator.dj8N())
            {
                return;
            }

            qqOh labels = new qqOh();
            fqJR selectedCursor = selectedEdges.thhs();
            while (selectedCursor.vj5N())
            {
                PAYe[] edgeLabels = graph.tj2G(selectedCursor.SjnK);
                for (int index = 0; index < edgeLabels.Length; index++)
                {
                    labels.Add(edgeLabels[index]);
                }

                selectedCursor.fj57();
            }

            // IlCw gets wjkF(0L) and an empty qqOh as its first collection, so only the gathered
            // labels of the set-aside edges go in the second.
            IlCw labeler = new IlCw();
            labeler.wjkF(0L);
            labeler.Label(graph, new qqOh(), labels);
        }
    }
}
