using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;
namespace zxGs
{
    /// <summary>
    /// A strategy that creates a label where the user dropped the dragged object on the canvas.
    /// </summary>
    public class ySGv : PSKK<sxyv> {
        private sxyv _previewLabel;

        private m3lT _labelParameter;

        private Predicate<zxZu> _dropTargetPredicate;

        private bool _useParameterFinder;

        private bool _editLabelOnDrop;

        protected ySGv([Fxfb] Type expectedType) : base(expectedType) {
            // The parameter finder is off by default, so GetLabelParameter returns the dragged
            // label's own parameter unchanged.
            jSGX = false;
            // Creation and target validation are routed through the virtual CreateLabel and
            // IsValidOwner, so subclasses can override those instead of replacing the delegates.
            VSK2 = new RSaw<sxyv>(CreateDroppedLabel);
            SSGA = new Predicate<zxZu>(IsDropTargetValid);
        }

        /// <summary>
        /// Creates a new instance of <see cref="ySGv"/>.
        /// </summary>
        public ySGv() : this(typeof(sxyv)) {
        }

        /// <inheritdoc />
        protected override bool W01F(DragEventArgs c) {
            // Effects is set on every handled drag-over, so a later check of Hgej.Effects in x0pj
            // sees the verdict of the previous event.
            if (base.W01F(c)) {
                // With no dragged label there is nothing to preview or create, so the drop is
                // refused and false tells the caller the event was not handled.
                if (l0pl == null) {
                    c.Effects = DragDropEffects.None;
                    return false;
                }

                // The cursor effect is hgee() only while a drop target exists under the mouse;
                // otherwise None, and the event still counts as handled.
                c.Effects = x0pj(cxou.Ux5E(xSKO())) != null ? hgee() : DragDropEffects.None;
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override void o0pK(ox6I c) {
            sxyv f = l0pl;
            if (f != null) {
                // The preview label needs an owner, so an invisible node at the origin hosts it
                // and its free parameter is moved instead of the node.
                INode g = Xx6i.TxvZ(c, PointD.Origin, zaldaNia.Graph.Styles.VoidNodeStyle.Instance, null);
                // The preview is positioned relative to the helper node's layout, using the drag
                // parameter for the current mouse location.
                _previewLabel = c.AddLabel(g, f.Text, zaldaNia.Graph.LabelModels.FreeNodeLabelModel.Instance.EVHi(mxor.cxoI(g.Layout), GetDragLabelParameter(cxou.Ux5E(xSKO())), null), f.Style, f.PreferredSize, f.Tag);
            }
        }

        /// <inheritdoc />
        protected override void d01D(vx7n c) {
            base.d01D(c);
            // A fresh parameter wrapper is built per drag so a position stored by an earlier drag
            // does not leak into this one.
            _labelParameter = new m3lT(Xx6i.Lxv3(l0pl));
        }

        /// <summary>
        /// Returns the parameter that is used for the dragged label at position <paramref name="c" />.
        /// </summary>
        /// <param name="c">The position in the respective canvas' world coordinate system.</param>
        /// <returns>The parameter, updated to point <paramref name="c" />.</returns>
        [Fxfb]
        protected virtual qxot GetDragLabelParameter(PointD c) {
            // Created lazily because this can be called before d01D, for example while the preview
            // is first built.
            if (_labelParameter == null) {
                _labelParameter = new m3lT(Xx6i.Lxv3(l0pl));
            }

            // The cached parameter is mutated in place and returned, so callers hold a shared
            // instance that changes on the next call.
            G3OP.s3O3(_labelParameter, c);
            return _labelParameter;
        }

        /// <inheritdoc />
        protected override void k0p8(ox6I c, PointD f) {
            if (_previewLabel != null) {
                qxot h = GetDragLabelParameter(f);
                // The owner is the helper node from o0pK, so the cast to INode holds for the
                // preview label.
                c.d0oy(_previewLabel, zaldaNia.Graph.LabelModels.FreeNodeLabelModel.Instance.EVHi(mxor.cxoI(((INode)(object)_previewLabel.Owner).Layout), h, null));
                CanvasControl g = g0lH.Q0Zo;
                if (g != null) {
                    // The canvas is refreshed explicitly so the moved preview is drawn during the
                    // drag.
                    g.rxNS();
                }
            }
        }

        /// <inheritdoc />
        protected override void A0pa() {
            base.A0pa();
            // Clearing the reference lets k0p8 skip updates once the preview graph is gone.
            _previewLabel = null;
        }

        /// <summary>
        /// Creates the actual label when the dragged object is dropped to the specified location.
        /// </summary>
        /// <param name="context">The current input context.</param>
        /// <param name="graph">The current graph.</param>
        /// <param name="label">The dragged label</param>
        /// <param name="dropTarget">The drop candidate object.</param>
        /// <param name="parameter">The desired position.</param>
        /// <returns>The newly created label.</returns>
        [CanBeNull]
        protected virtual sxyv CreateLabel([Fxfb] ex9E context, [CanBeNull] ox6I graph, [Fxfb] sxyv label, [CanBeNull] zxZu dropTarget, [CanBeNull] Tx8L parameter) {
            // A null graph or target yields null, which means no label is created.
            if (graph != null && dropTarget != null) {
                tVZu c = PxaH.TxaJ<tVZu>(dropTarget);
                if (c != null) {
                    gVLN f = new gVLN(g0lH, dropTarget, label);
                    c.S07T(f);
                    // A handler that sets JVL6 vetoes the drop; otherwise each value it supplied
                    // replaces the dragged label's value, and null falls back to the original.
                    return f.JVL6() ? null : graph.AddLabel(dropTarget, label.Text, f.gVLh ?? parameter, f.IVLX ?? label.Style, f.pVLs ?? label.PreferredSize, f.Tag ?? label.Tag);
                }

                // Without a handler the dragged label's values are copied unchanged.
                return graph.AddLabel(dropTarget, label.Text, parameter, label.Style, label.PreferredSize, label.Tag);
            }

            return null;
        }

        /// <summary>
        /// Returns the layout parameter that is used for a new label on <paramref name="owner" /> at position <paramref name="c" />.
        /// </summary>
        /// <param name="owner">The candidate's owner.</param>
        /// <param name="draggedLabel">The dragged label.</param>
        /// <param name="c">The position in the respective canvas' world coordinate system.</param>
        /// <returns>
        /// A valid parameter for the candidate, or <c>null</c> if the candidate isn't valid or the dragged label's
        /// parameter does not support the candidate.
        /// </returns>
        [CanBeNull]
        protected virtual Tx8L GetLabelParameter([CanBeNull] zxZu owner, [Fxfb] sxyv draggedLabel, PointD c) {
            if (owner == null) {
                return null;
            }

            // A throwaway label on the candidate owner lets the dragged parameter's model test
            // whether it supports that owner.
            YxkF f = new YxkF(owner, draggedLabel.Text, zaldaNia.Graph.LabelModels.FreeLabelModel.Instance.V0LJ());
            f.Style = draggedLabel.Style;
            f.Tag = draggedLabel.Tag;
            f.PreferredSize = draggedLabel.PreferredSize;
            // If the dragged parameter's model rejects the owner, null marks the candidate as
            // invalid.
            if (!draggedLabel.LayoutParameter.S0L2(f)) {
                return null;
            }

            if (!jSGX) {
                return draggedLabel.LayoutParameter;
            }

            // Only when the model provides a finder is the parameter recomputed for the mouse
            // position; otherwise the original parameter is kept.
            Sxs8 g = PxaH.TxaJ<Sxs8>(draggedLabel.LayoutParameter.D0L6);
            if (g == null) {
                return draggedLabel.LayoutParameter;
            }

            return g.p04q(f, draggedLabel.LayoutParameter.D0L6, GetDragLabelParameter(c));
        }

        /// <summary>
        /// Determines whether the dragged label can be attached to <paramref name="owner" />.
        /// </summary>
        /// <param name="owner">The new owner.</param>
        /// <param name="draggedLabel">The dragged label.</param>
        /// <returns>true if the new owner is suitable.</returns>
        protected virtual bool IsValidOwner([CanBeNull] zxZu owner, [Fxfb] sxyv draggedLabel) {
            // The owner is tested at the current mouse position, because the finder result may
            // depend on it.
            if (GetLabelParameter(owner, draggedLabel, cxou.Ux5E(xSKO())) == null) {
                return false;
            }

            tVZu c = PxaH.TxaJ<tVZu>(owner);
            if (c == null) {
                return true;
            }

            // The same veto event as in CreateLabel is raised here, so a vetoed owner is also
            // shown as an invalid target during the drag.
            gVLN f = new gVLN(g0lH, owner, draggedLabel);
            c.S07T(f);
            return !f.JVL6();
        }

        /// <inheritdoc />
        protected override void t0pL(vxXj<sxyv> c) {
            base.t0pL(c);
            // Editing starts only when enabled and a label was actually created and a canvas
            // exists.
            if (pSGs && c.Item != null && g0lH != null && g0lH.Q0Zo != null) {
                if (((RoutedCommand)zaldaNia.Controls.Input.GraphCommands.EditLabel).CanExecute(c.Item, g0lH.Q0Zo)) {
                    ((RoutedCommand)zaldaNia.Controls.Input.GraphCommands.EditLabel).Execute(c.Item, g0lH.Q0Zo);
                }
            }
        }

        /// <inheritdoc />
        protected override void SSl7() {
            base.SSl7();
            // The drag parameter is dropped at cleanup, so the next drag starts with a new one.
            _labelParameter = null;
        }

        private sxyv CreateDroppedLabel(ex9E c, ox6I f, sxyv g, GxZi h, PointD i) {
            // A null dragged item creates nothing; a target that is not a label owner becomes null
            // and is rejected by CreateLabel.
            return g != null ? CreateLabel(c, f, g, h as zxZu, GetLabelParameter(h as zxZu, g, i)) : null;
        }

        private bool IsDropTargetValid(zxZu c) {
            return IsValidOwner(c, l0pl);
        }

        /// <summary>
        /// Gets or sets the predicate that determines whether the dragged label can be dropped on a certain drop target.
        /// </summary>
        [Fxfb]
        public Predicate<zxZu> SSGA {
            get {
                return _dropTargetPredicate;
            }

            set {
                _dropTargetPredicate = value;
            }
        }

        /// <summary>
        /// Gets or sets whether a parameter finder of the dragged label's model is used to place the new label.
        /// </summary>
        [DefaultValue(false)]
        public bool jSGX {
            get {
                return _useParameterFinder;
            }

            set {
                _useParameterFinder = value;
            }
        }
        private zxZu FindOwnerAt(PointD c) {
            if (g0lH != null) {
                O3K4 f = PxaH.TxaJ<O3K4>(g0lH);
                if (f != null) {
                    // The first hit that can own a label wins; the hit order decides which of
                    // overlapping items is chosen.
                    return f.q0OZ(c).FirstOrDefault(item => item is zxZu) as zxZu;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the drop target at the specified location, or <c>null</c> if none was found.
        /// </summary>
        [CanBeNull]
        protected override GxZi x0pj(PointD c) {
            // Nothing can be dropped without a dragged item or a graph.
            if (l0pl == null || Xx6i.hx62(g0lH) == null) {
                return null;
            }

            // A refused previous drag-over disables targets, reusing the effect set in W01F.
            if (Hgej != null && Hgej.Effects == DragDropEffects.None) {
                return null;
            }

            zxZu f = FindOwnerAt(c);
            if (f == null) {
                return null;
            }

            // The predicate has no null guard, so assigning null to SSGA makes this throw once an
            // owner is found.
            return SSGA.Invoke(f) ? f : null;
        }

        /// <summary>
        /// Gets or sets whether the newly created label will be opened for editing when dropped.
        /// </summary>
        [DefaultValue(false)]
        public bool pSGs {
            get {
                return _editLabelOnDrop;
            }

            set {
                _editLabelOnDrop = value;
            }
        }
    }

    /// <summary>
    /// A strategy that creates a port where the user dropped the dragged object on the canvas.
    /// </summary>
    public class pSGu : PSKK<YxZ2> {
        private YxZ2 _previewPort;

        private Predicate<Lx9w> _dropTargetPredicate;

        private bool _createNewParameter;

        protected pSGu([Fxfb] Type expectedType) : base(expectedType) {
            VSK2 = new RSaw<YxZ2>(CreateDroppedPort);
            uSKx = new Predicate<Lx9w>(IsDropTargetValid);
            // By default the dragged port's own parameter is reused rather than one created for
            // the drop point.
            WSKg = false;
        }

        /// <summary>
        /// Creates a new instance of <see cref="pSGu"/>.
        /// </summary>
        public pSGu() : this(typeof(YxZ2)) {
        }

        /// <inheritdoc />
        protected override bool W01F(DragEventArgs c) {
            if (base.W01F(c)) {
                if (l0pl == null) {
                    c.Effects = DragDropEffects.None;
                    return false;
                }

                c.Effects = x0pj(cxou.Ux5E(xSKO())) != null ? hgee() : DragDropEffects.None;
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override void o0pK(ox6I c) {
            YxZ2 f = l0pl;
            if (f != null) {
                INode g = Xx6i.TxvZ(c, PointD.Origin, zaldaNia.Graph.Styles.VoidNodeStyle.Instance, null);
                // The preview port is anchored at the helper node's center, so moving the node in
                // k0p8 moves the port to the mouse.
                _previewPort = c.r0of(g, zaldaNia.Graph.PortLocationModels.FreeNodePortLocationModel.NodeCenterAnchored, f.Style, f.Tag);
                foreach (sxyv item in f.Labels) {
                    // The preview shows the dragged port's labels with their original parameters.
                    c.AddLabel(_previewPort, item.Text, item.LayoutParameter, item.Style, item.PreferredSize, item.Tag);
                }
                
            }
        }

        /// <inheritdoc />
        protected override void k0p8(ox6I c, PointD f) {
            if (_previewPort != null) {
                // The helper node is moved to the mouse position; the port follows because it is
                // center-anchored.
                Xx6i.Dx6Y(c, _previewPort.Owner as INode, f);
                CanvasControl g = g0lH.Q0Zo;
                if (g != null) {
                    g.rxNS();
                }
            }
        }

        /// <inheritdoc />
        protected override void A0pa() {
            base.A0pa();
            _previewPort = null;
        }

        /// <summary>
        /// Creates the actual port when the dragged object is dropped to the specified location.
        /// </summary>
        /// <param name="context">The current input context.</param>
        /// <param name="graph">The current graph.</param>
        /// <param name="draggedPort">The dragged port.</param>
        /// <param name="dropTarget">The drop candidate object.</param>
        /// <param name="parameter">The desired position.</param>
        /// <returns>The newly created port.</returns>
        [CanBeNull]
        protected virtual YxZ2 CreatePort([Fxfb] ex9E context, [CanBeNull] ox6I graph, [Fxfb] YxZ2 draggedPort, [CanBeNull] Lx9w dropTarget, [CanBeNull] fxZm parameter) {
            // The graph is not null-checked here, unlike in the label helper, so a null graph with
            // a valid port and target throws.
            if (draggedPort != null && dropTarget != null) {
                YxZ2 c = graph.r0of(dropTarget, parameter, draggedPort.Style, draggedPort.Tag);
                // Labels are copied after the port exists because they need it as owner.
                CopyLabels(graph, draggedPort, c);
                return c;
            }

            return null;
        }

        private static void CopyLabels([Fxfb] ox6I graph, [Fxfb] YxZ2 source, [Fxfb] YxZ2 target) {
            foreach (sxyv item in source.Labels) {
                graph.AddLabel(target, item.Text, item.LayoutParameter, item.Style, item.PreferredSize, item.Tag);
            }
        }

        /// <summary>
        /// Returns the location parameter for a port that is supposed to be placed on <paramref name="owner" />
        /// at the specified location <paramref name="c" />.
        /// </summary>
        /// <param name="owner">The candidate's owner.</param>
        /// <param name="draggedPort">The dragged port.</param>
        /// <param name="c">The position in the respective canvas' world coordinate system.</param>
        /// <returns>
        /// The parameter for a new port at point <paramref name="c" />, or <c>null</c> if the candidate is not valid.
        /// </returns>
        [CanBeNull]
        protected virtual fxZm GetPortParameter([CanBeNull] Lx9w owner, [Fxfb] YxZ2 draggedPort, PointD c) {
            if (owner == null) {
                return null;
            }

            // Null is returned when the dragged parameter's model cannot be used on this owner.
            if (!draggedPort.m0yL.S0L2(owner)) {
                return null;
            }

            if (WSKg) {
                // The parameter is created for the exact drop point by the dragged parameter's
                // model.
                return draggedPort.m0yL.D0L6.CreateParameter(owner, c);
            }

            return draggedPort.m0yL;
        }

        /// <summary>
        /// Returns the drop target at the specified location, or <c>null</c> if none was found.
        /// </summary>
        /// <param name="c">The mouse position in world coordinates.</param>
        [CanBeNull]
        protected override GxZi x0pj(PointD c) {
            if (l0pl == null || Xx6i.hx62(g0lH) == null) {
                return null;
            }

            if (Hgej != null && Hgej.Effects == DragDropEffects.None) {
                return null;
            }

            Lx9w f = FindOwnerAt(c);
            if (f == null) {
                return null;
            }

            // The predicate has no null guard, so a null uSKx throws once an owner is found.
            return uSKx.Invoke(f) ? f : null;
        }

        /// <summary>
        /// Gets or sets the predicate that determines whether the dragged port can be dropped on a certain drop target.
        /// </summary>
        [Fxfb]
        public Predicate<Lx9w> uSKx {
            get {
                return _dropTargetPredicate;
            }

            set {
                _dropTargetPredicate = value;
            }
        }

        /// <summary>
        /// Gets or sets whether a new location parameter is created for the drop location instead of reusing
        /// the dragged port's parameter.
        /// </summary>
        [DefaultValue(false)]
        public bool WSKg {
            get {
                return _createNewParameter;
            }

            set {
                _createNewParameter = value;
            }
        }
        private Lx9w FindOwnerAt(PointD c) {
            if (g0lH != null) {
                O3K4 f = PxaH.TxaJ<O3K4>(g0lH);
                if (f != null) {
                    return f.q0OZ(c).FirstOrDefault(item => item is Lx9w) as Lx9w;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a value indicating whether the given <paramref name="owner" /> is a valid drop target for
        /// the given
        /// <paramref name="draggedPort" />.
        /// </summary>
        /// <param name="owner">The current drop candidate.</param>
        /// <param name="draggedPort">The dragged port.</param>
        /// <returns><c>true</c> if the <paramref name="owner" /> is a valid target; <c>false</c> otherwise.</returns>
        protected virtual bool IsValidOwner([CanBeNull] Lx9w owner, [Fxfb] YxZ2 draggedPort) {
            return GetPortParameter(owner, draggedPort, cxou.Ux5E(xSKO())) != null;
        }

        /// <inheritdoc />
        protected override void J0yU(object c, QxOc f) {
            if (uSKJ == null) {
                return;
            }

            // Nothing is drawn unless at least one port is in the preview collection.
            if (((IEnumerable<YxZ2>)uSKJ.S0yk).FirstOrDefault() == null) {
                return;
            }

            YxZ2 g = l0pl;
            YxZ2 h = ((IEnumerable<YxZ2>)uSKJ.S0yk).FirstOrDefault();
            if (g == null || h == null) {
                return;
            }

            xxFX i = PxaH.TxaJ<xxFX>(g);
            if (i == null) {
                // Without a type-specific provider on the dragged port, a shared default is used.
                i = cxhG.yxh8;
            }

            i.J0yU((Tx9x)c, f, f.hxO3(), h);
        }

        private YxZ2 CreateDroppedPort(ex9E c, ox6I f, YxZ2 g, GxZi h, PointD i) {
            return g != null ? CreatePort(c, f, g, h as Lx9w, GetPortParameter(h as Lx9w, g, i)) : null;
        }

        private bool IsDropTargetValid(Lx9w c) {
            return IsValidOwner(c, l0pl);
        }
    }

    public class KSKM : g3GJ {
        /// <summary>
        /// The default predicate is set here because the setter rejects null and G0qF calls it
        /// without a check.
        /// </summary>
        private dVfz _dropTargetPredicate = dgi9.VgiJ;

        /// <summary>
        /// Gets or sets the predicate that determines whether the dragged node can be added to the graph.
        /// </summary>
        /// <remarks>
        /// The value must not be <c>null</c>.
        /// </remarks>
        [Fxfb]
        public dVfz lSKR {
            get {
                return _dropTargetPredicate;
            }

            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value), "value cannot be null!");
                }

                _dropTargetPredicate = value;
            }
        }

        /// <inheritdoc />
        public virtual bool G0qF(ex9E a, INode c) {
            CanvasControl d = a.Q0Zo;
            // A missing canvas or a missing FxIq refuses the node rather than throwing; otherwise
            // the predicate decides.
            return d != null && d.FxIq != null && lSKR(d, d.FxIq) != false;
        }

        /// <inheritdoc />
        public virtual bool U0qh(ex9E a, INode c) {
            // Every node passes this check unconditionally.
            return true;
        }

        /// <inheritdoc />
        public virtual bool c0qY(ex9E a, INode c, INode d) {
            // Every node pair passes this check unconditionally.
            return true;
        }

        /// <inheritdoc />
        public virtual void w0qt(ex9E a, INode c, INode d) {
            zxzq.Exzv(Xx6i.hx62(a), a, c, d);
        }
    }
}
