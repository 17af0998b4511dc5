using System.Collections.Generic;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zxGs
{
    /// <summary>
    /// Base class that creates folding edges and configures the state of folding edges
    /// from the master edges they represent.
    /// </summary>
    /// <seealso cref="lVX1"/>
    public abstract class vVpC : M3PD
    {
        /// <summary>
        /// Creates an edge for a folding edge.
        /// </summary>
        public abstract txO9 D0Cj(i3Pm context, o3Ps foldingView, txO9 foldingEdge, zaldaNia.Graph.INode foldingSourceNode, bool commitSourceToMaster, zaldaNia.Graph.INode foldingTargetNode, bool commitTargetToMaster);

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="EdgeStyle" /> is cloned before it is assigned.
        /// </summary>
        public bool CloneEdgeStyle { get; set; }

        /// <summary>
        /// Gets or sets the style for source ports of folding edges.
        /// </summary>
        [CanBeNull]
        public uxZs SourcePortStyle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="SourcePortStyle" /> is cloned before it is assigned.
        /// </summary>
        public bool CloneSourcePortStyle { get; set; }

        /// <summary>
        /// Gets or sets the style for target ports of folding edges.
        /// </summary>
        [CanBeNull]
        public uxZs TargetPortStyle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="TargetPortStyle" /> is cloned before it is assigned.
        /// </summary>
        public bool CloneTargetPortStyle { get; set; }

        /// <summary>
        /// Gets or sets the location parameter for source ports of folding edges.
        /// </summary>
        [CanBeNull]
        public fxZm SourcePortLocationParameter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="SourcePortLocationParameter" /> is cloned before it is assigned.
        /// </summary>
        public bool CloneSourcePortLocationParameter { get; set; }

        /// <summary>
        /// Gets or sets the location parameter for target ports of folding edges.
        /// </summary>
        [CanBeNull]
        public fxZm TargetPortLocationParameter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="TargetPortLocationParameter" /> is cloned before it is assigned.
        /// </summary>
        public bool CloneTargetPortLocationParameter { get; set; }

        /// <summary>
        /// Gets or sets the style for labels that belong to edges.
        /// </summary>
        [CanBeNull]
        public WxZ6 EdgeLabelStyle { get; set; }

        /// <summary>
        /// Gets or sets the style for labels that belong to ports.
        /// </summary>
        [CanBeNull]
        public WxZ6 PortLabelStyle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether label styles are cloned before they are assigned.
        /// </summary>
        public bool CloneLabelStyle { get; set; }

        /// <summary>
        /// Gets or sets the layout parameter for labels that belong to edges.
        /// </summary>
        [CanBeNull]
        public Tx8L EdgeLabelLayoutParameter { get; set; }

        /// <summary>
        /// Gets or sets the layout parameter for labels that belong to ports.
        /// </summary>
        [CanBeNull]
        public Tx8L PortLabelLayoutParameter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether label layout parameters are cloned before they are assigned.
        /// </summary>
        public bool CloneLabelLayoutParameter { get; set; }

        /// <summary>
        /// Gets or sets the style for folding edges.
        /// </summary>
        [CanBeNull]
        public ExDs EdgeStyle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the bends of the folding edge state are reset.
        /// </summary>
        public bool ResetBends { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the first label of a single master edge
        /// and its ports is copied to the folding edge.
        /// </summary>
        public bool CopyFirstLabel { get; set; }

        /// <summary>
        /// Initializes the <paramref name="state" /> of a folding edge.
        /// </summary>
        public virtual void U0C8(M3Pn state, o3Ps foldingView, txO9 foldingEdge, IList<txO9> masterEdges)
        {
            // Initialization only copies the first labels when CopyFirstLabel is set; style, port
            // and bend changes come from the update path.
            SetState(state, foldingView, foldingEdge, masterEdges);
        }

        /// <summary>
        /// Updates the labels of <paramref name="state" /> from the single master edge.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This only happens when <see cref="CopyFirstLabel" /> is set. If there is more than one
        /// master edge, the labels of the state are cleared.
        /// </para>
        /// </remarks>
        protected virtual void SetState([Fxfb] M3Pn state, [Fxfb] o3Ps foldingView, [Fxfb] txO9 foldingEdge, [Fxfb] IList<txO9> masterEdges)
        {
            // When CopyFirstLabel is off the state keeps whatever labels it already has, so
            // nothing is cleared here.
            if (CopyFirstLabel)
            {
                // The first label is carried over only when there is exactly one master edge. With
                // two or more, no single label can stand for all of them, so the labels are
                // dropped.
                if (masterEdges.Count == 1)
                {
                    // The edge labels are updated first, and then each port end that the folding
                    // view reports, so an end the view does not report keeps its labels.
                    SetStateStyles(state, masterEdges[0]);
                    if (foldingView.F0Ck(foldingEdge.SourcePort))
                    {
                        SetStateStyles(state.D3Ej, masterEdges[0].SourcePort);
                    }
                    if (foldingView.F0Ck(foldingEdge.TargetPort))
                    {
                        SetStateStyles(state.c3Ea, masterEdges[0].TargetPort);
                    }
                }
                else
                {
                    // This clears only the edge's own labels. Port labels are left as they are on
                    // this path.
                    state.A0qM();
                }
            }
        }

        /// <summary>
        /// This rewrites the first existing state label in place instead of adding a new one, so
        /// its layout and style stay as they were. If either side has no labels, all state labels
        /// are cleared.
        /// </summary>
        private void SetStateStyles(Y30P state, zxZu masterPort)
        {
            IListEnumerable<sxyv> masterLabels = masterPort.Labels;
            // Both lists must be non-empty. A master with labels against a state with none clears
            // the state's labels and does not add one.
            if (masterLabels.Count > 0 && state.r0q0.Count > 0)
            {
                var masterLabel = masterLabels[0];
                jxy2 stateLabel = state.r0q0[0];
                stateLabel.Text = masterLabel.Text;
                // The size goes through PreferredSizeForLabel, so an override that changes the
                // size applies here as well as when labels are added.
                stateLabel.Qxyz(PreferredSizeForLabel(masterLabel));
                stateLabel.Tag = masterLabel.Tag;
                // Returning here keeps any further state labels after the first one, because only
                // the label at index 0 is rewritten.
                return;
            }
            state.A0qM();
        }

        /// <summary>
        /// Updates the edge style, port styles, bends and labels of <paramref name="state" />.
        /// </summary>
        public virtual void X0Ca(M3Pn state, o3Ps foldingView, txO9 foldingEdge, IList<txO9> masterEdges)
        {
            // Styles are set before the labels are rebuilt. The label step then clears and re-adds
            // labels on its own and does not depend on the earlier steps.
            UpdateEdgeStyle(state, foldingView, foldingEdge, masterEdges);
            UpdatePortStyles(state, foldingView, foldingEdge, masterEdges);
            UpdateBends(state, foldingView, foldingEdge, masterEdges);
            // The port labels were already rebuilt in UpdatePortStyles, so this call only touches
            // the edge's own labels.
            CloneLabelStyles(state, foldingView, foldingEdge, masterEdges);
        }

        /// <summary>
        /// Configures the style of the folding edge state.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The state is only changed if <see cref="PropagateEdgeStyle" /> yields a style.
        /// </para>
        /// </remarks>
        protected virtual void UpdateEdgeStyle([Fxfb] M3Pn state, [Fxfb] o3Ps foldingView, [Fxfb] txO9 foldingEdge, [Fxfb] IList<txO9> masterEdges)
        {
            var style = PropagateEdgeStyle(foldingView, foldingEdge, masterEdges);
            // A null result means no EdgeStyle is configured. The state then keeps its current
            // style and is not set to null.
            if (style != null)
            {
                state.S3EL = style;
            }
        }

        /// <summary>
        /// Computes the edge style for the folding edge.
        /// </summary>
        /// <returns><see cref="EdgeStyle" />, cloned if <see cref="CloneEdgeStyle" /> is set, or <see langword="null" />.</returns>
        [CanBeNull]
        protected virtual ExDs PropagateEdgeStyle([Fxfb] o3Ps foldingView, [Fxfb] txO9 foldingEdge, [Fxfb] IList<txO9> masterEdges)
        {
            if (EdgeStyle != null)
            {
                // Without cloning, every folding edge shares this one style instance, so a change
                // to it shows on all of them.
                return CloneEdgeStyle ? (ExDs)EdgeStyle.Clone() : EdgeStyle;
            }
            return null;
        }

        /// <summary>
        /// Configures the source and target ports of the folding edge state.
        /// </summary>
        /// <remarks>
        /// <para>
        /// For each end that the folding view reports, the location parameter and the style are
        /// applied if they are available, the port labels are cleared and, if
        /// <see cref="CopyFirstLabel" /> is set and there is a single master edge, the first
        /// label of the master port is added.
        /// </para>
        /// </remarks>
        protected virtual void UpdatePortStyles([Fxfb] M3Pn state, [Fxfb] o3Ps foldingView, [Fxfb] txO9 foldingEdge, [Fxfb] IList<txO9> masterEdges)
        {
            if (foldingView.F0Ck(foldingEdge.SourcePort))
            {
                var locationParameter = PropagateSourcePortLocationParameter(foldingView, foldingEdge, masterEdges);
                if (locationParameter != null)
                {
                    // As with the edge style, a null location parameter leaves the port's current
                    // location unchanged.
                    state.D3Ej.m0yL = locationParameter;
                }
                var style = PropagateSourcePortStyle(foldingView, foldingEdge, masterEdges);
                if (style != null)
                {
                    state.D3Ej.wSUZ = style;
                }
                // The port labels are always cleared for a reported end, even when CopyFirstLabel
                // is off. This is unlike SetState, which leaves the labels alone in that case.
                state.D3Ej.A0qM();
                // With more than one master edge, the port ends up with no labels.
                if (CopyFirstLabel && masterEdges.Count == 1)
                {
                    AdjustLabelsForEdge(state.D3Ej, foldingView, masterEdges[0].SourcePort);
                }
            }
            // Each end is checked on its own, so only one of the two ends may be configured.
            if (foldingView.F0Ck(foldingEdge.TargetPort))
            {
                var locationParameter = PropagateTargetPortLocationParameter(foldingView, foldingEdge, masterEdges);
                if (locationParameter != null)
                {
                    state.c3Ea.m0yL = locationParameter;
                }
                var style = PropagateTargetPortStyle(foldingView, foldingEdge, masterEdges);
                if (style != null)
                {
                    state.c3Ea.wSUZ = style;
                }
                state.c3Ea.A0qM();
                if (CopyFirstLabel && masterEdges.Count == 1)
                {
                    AdjustLabelsForEdge(state.c3Ea, foldingView, masterEdges[0].TargetPort);
                }
            }
        }

        /// <summary>
        /// Computes the source port style for the folding edge.
        /// </summary>
        /// <returns>The port style or <see langword="null" />.</returns>
        [CanBeNull]
        protected virtual uxZs PropagateSourcePortStyle([Fxfb] o3Ps foldingView, [Fxfb] txO9 localEdge, [Fxfb] IList<txO9> masterEdges)
        {
            if (SourcePortStyle != null)
            {
                return CloneSourcePortStyle ? (uxZs)SourcePortStyle.Clone() : SourcePortStyle;
            }
            return null;
        }

        /// <summary>
        /// Computes the target port style for the folding edge.
        /// </summary>
        /// <returns>The port style or <see langword="null" />.</returns>
        [CanBeNull]
        protected virtual uxZs PropagateTargetPortStyle([Fxfb] o3Ps foldingView, [Fxfb] txO9 localEdge, [Fxfb] IList<txO9> masterEdges)
        {
            if (TargetPortStyle != null)
            {
                return CloneTargetPortStyle ? (uxZs)TargetPortStyle.Clone() : TargetPortStyle;
            }
            return null;
        }

        /// <summary>
        /// Computes the source port location parameter for the folding edge.
        /// </summary>
        /// <returns>The location parameter or <see langword="null" />.</returns>
        [CanBeNull]
        protected virtual fxZm PropagateSourcePortLocationParameter([Fxfb] o3Ps foldingView, [Fxfb] txO9 localEdge, [Fxfb] IList<txO9> masterEdges)
        {
            if (SourcePortLocationParameter != null)
            {
                return CloneSourcePortLocationParameter ? (fxZm)SourcePortLocationParameter.Clone() : SourcePortLocationParameter;
            }
            return null;
        }

        /// <summary>
        /// Computes the target port location parameter for the folding edge.
        /// </summary>
        /// <returns>The location parameter or <see langword="null" />.</returns>
        [CanBeNull]
        protected virtual fxZm PropagateTargetPortLocationParameter([Fxfb] o3Ps foldingView, [Fxfb] txO9 localEdge, [Fxfb] IList<txO9> masterEdges)
        {
            if (TargetPortLocationParameter != null)
            {
                return CloneTargetPortLocationParameter ? (fxZm)TargetPortLocationParameter.Clone() : TargetPortLocationParameter;
            }
            return null;
        }

        /// <summary>
        /// Resets the bends of the folding edge state if <see cref="ResetBends" /> is set.
        /// </summary>
        protected virtual void UpdateBends([Fxfb] M3Pn state, [Fxfb] o3Ps foldingView, [Fxfb] txO9 foldingEdge, [Fxfb] IList<txO9> masterEdges)
        {
            if (ResetBends)
            {
                state.S3EW();
            }
        }

        /// <summary>
        /// Configures the labels of the folding edge state.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The labels are cleared. If <see cref="CopyFirstLabel" /> is set and there is a single
        /// master edge, the first label of the master edge is added.
        /// </para>
        /// </remarks>
        protected virtual void CloneLabelStyles([Fxfb] M3Pn state, [Fxfb] o3Ps foldingView, [Fxfb] txO9 foldingEdge, [Fxfb] IList<txO9> masterEdges)
        {
            // The labels are cleared whatever the configuration, so a folding edge that stands for
            // several masters ends up with no edge labels.
            state.A0qM();
            if (CopyFirstLabel && masterEdges.Count == 1)
            {
                AdjustLabelsForEdge(state, foldingView, masterEdges[0]);
            }
        }

        /// <summary>
        /// This adds at most one label, taken from the master's first label. An owner without
        /// labels adds nothing, which leaves the cleared state empty.
        /// </summary>
        private void AdjustLabelsForEdge(Y30P state, o3Ps foldingView, zxZu masterOwner)
        {
            IListEnumerable<sxyv> masterLabels = masterOwner.Labels;
            if (masterLabels.Count > 0)
            {
                var masterLabel = masterLabels[0];
                // localLabel is passed as null because the state label does not exist yet, so
                // overrides must not rely on it here.
                var styleInstance = PropagateLabelStyleForEdge(foldingView, null, masterLabel);
                var layoutParameter = PropagateLabelLayoutParameter(foldingView, null, masterLabel);
                // The configured style and layout parameter win over the master's, and a null
                // falls back to the master label's own instance. With that fallback the master's
                // instance is shared, not cloned.
                state.AddLabel(masterLabel.Text, layoutParameter ?? masterLabel.LayoutParameter, styleInstance ?? masterLabel.Style, PreferredSizeForLabel(masterLabel), masterLabel.Tag);
            }
        }

        /// <summary>
        /// Returns the preferred size for the given label.
        /// </summary>
        /// <param name="masterLabel">The master label.</param>
        /// <returns>The preferred size of the master label.</returns>
        protected virtual SizeD PreferredSizeForLabel([Fxfb] sxyv masterLabel)
        {
            return masterLabel.PreferredSize;
        }

        /// <summary>
        /// Computes a style for labels.
        /// </summary>
        /// <param name="foldingView">
        /// The folding view that triggered the call to this callback.
        /// </param>
        /// <param name="localLabel">The label.</param>
        /// <param name="masterLabel">The master label.</param>
        /// <returns>The style or <see langword="null" />.</returns>
        [CanBeNull]
        protected virtual WxZ6 PropagateLabelStyleForEdge([Fxfb] o3Ps foldingView, [CanBeNull] sxyv localLabel, [Fxfb] sxyv masterLabel)
        {
            // An owner that is an edge uses the edge label style. Any other owner, such as a port,
            // uses the port label style.
            var style = masterLabel.Owner is txO9 ? EdgeLabelStyle : PortLabelStyle;
            if (style != null)
            {
                return CloneLabelStyle ? (WxZ6)style.Clone() : style;
            }
            return null;
        }

        /// <summary>
        /// Computes a layout parameter for labels.
        /// </summary>
        /// <param name="foldingView">
        /// The folding view that triggered the call to this callback.
        /// </param>
        /// <param name="localLabel">The label.</param>
        /// <param name="masterLabel">The master label.</param>
        /// <returns>The layout parameter or <see langword="null" />.</returns>
        [CanBeNull]
        protected virtual Tx8L PropagateLabelLayoutParameter([Fxfb] o3Ps foldingView, [CanBeNull] sxyv localLabel, [Fxfb] sxyv masterLabel)
        {
            // The layout parameter is chosen by owner in the same way as the style: edge owners
            // get EdgeLabelLayoutParameter and all others get PortLabelLayoutParameter.
            var parameter = masterLabel.Owner is txO9 ? EdgeLabelLayoutParameter : PortLabelLayoutParameter;
            if (parameter != null)
            {
                return CloneLabelLayoutParameter ? (Tx8L)parameter.Clone() : parameter;
            }
            return null;
        }
    }
}
