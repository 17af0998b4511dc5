/*
 * Runs an nAvr layout with some edges set aside, then lays out those edges on their own. Edges
 * that pass gAy7 and whose source passes a klQi filter are marked, hidden and collected. Yji9 then
 * runs on the rest, after which the collected edges are shown again and passed to KlRg through a
 * temporary provider. When labeling was turned on at construction, the labels of those edges go
 * through IlCw. Each label's CjeS value is then copied into the matching YlAN read under
 * DlAc.flAd.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class hVG9 : nAvr
    {
        private bool labelingEnabled;

        /// <summary>
        /// The base receives null. The labeling choice is fixed here, because the property setter
        /// is private.
        /// </summary>
        public hVG9(bool enableLabeling) : base(null)
        {
            LabelingEnabled = enableLabeling;
        }

        private bool LabelingEnabled
        {
            get { return labelingEnabled; }
            set { labelingEnabled = value; }
        }

        public override void ApplyLayout(LqyC graph)
        {
            Phhn selectedEdges = new Phhn();
            XqXT edgeMarks = uhOT.ahOd();
            chOO edgeHider = new chOO(graph);
            // Unlike NVGF, this class has no switch to skip the edge filtering.
            klQi nodeFilter = new klQi(graph);
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                Edge edge = edgeCursor.SjnK;
                if (edge.gAy7() && nodeFilter.vYUD(edge.Source))
                {
                    selectedEdges.Add(edge);
                    edgeMarks.SetBool(edge, true);
                    edgeHider.xjbP(edge);
                }

                edgeCursor.fj57();
            }

            nodeFilter.TjeK();
            // Yji9 is called directly rather than through base.ApplyLayout.
            Yji9(graph);
            if (selectedEdges.kqOp())
            {
                return;
            }

            edgeHider.xY6i();
            // Any existing provider under KlRg.DlRo is saved and restored after KlRg runs, so the
            // temporary marks do not outlast the call.
            IDataProvider previousProvider = graph.ijb7(KlRg.DlRo);
            graph.ujeh(KlRg.DlRo, Jh3E.nh3o(edgeMarks));
            new KlRg(null).ApplyLayout(graph);
            graph.Ijbk(KlRg.DlRo);
            if (previousProvider != null)
            {
                graph.ujeh(KlRg.DlRo, previousProvider);
            }

            if (!LabelingEnabled)
            {
                return;
            }

            qqOh labels = new qqOh();
            // Maps each label to its YlAN entry so that values can be copied back after IlCw has
            // run.
            Dictionary<PAYe, YlAN> labelData = new Dictionary<PAYe, YlAN>();
            IDataProvider labelDataProvider = graph.ijb7(DlAc.flAd);
            fqJR selectedCursor = selectedEdges.thhs();
            while (selectedCursor.vj5N())
            {
                PAYe[] edgeLabels = graph.tj2G(selectedCursor.SjnK);
                YlAN[] edgeLabelData = null;
                if (labelDataProvider != null)
                {
                    // Each edge's value under flAd must be a YlAN array; any other type makes the
                    // cast throw.
                    edgeLabelData = (YlAN[])labelDataProvider.Get(selectedCursor.SjnK);
                }

                for (int index = 0; index < edgeLabels.Length; index++)
                {
                    labels.Add(edgeLabels[index]);
                    // Entries are matched by position. Example: three labels and two YlAN entries
                    // map labels 0 and 1, while label 2 is still labeled but gets no entry.
                    if (edgeLabelData != null && edgeLabelData.Length > index)
                    {
                        labelData[edgeLabels[index]] = edgeLabelData[index];
                    }
                }

                selectedCursor.fj57();
            }

            IlCw labeler = new IlCw();
            labeler.wjkF(0L);
            labeler.Label(graph, new qqOh(), labels);
            // Without a provider there is no YlAN to update, so the method stops after labeling.
            if (labelDataProvider == null)
            {
                return;
            }

            foreach (KeyValuePair<PAYe, YlAN> entry in labelData)
            {
                PAYe label = entry.Key;
                // After IlCw has run, each label's CjeS value is written into its mapped YlAN's
                // zj8T.
                entry.Value.zj8T = label.CjeS;
            }
        }
    }
}
