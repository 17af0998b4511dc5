/*
 * Adds snap-line bookkeeping and notification events on top of the base edit-mode context NxC9.
 * Snap lines are collected in one list through AddSnapLine, exposed through VisibleSnapLines,
 * announced through SnapLinesAdded when s0yp runs, and cleared when B0yT or SSl7 runs. Several
 * base overrides raise the internal SnappingFinishing event after the base call has produced its
 * result. L0ZV wraps the base context in a facade, so lookups through it find this SnapContext and
 * get null for six Ex9P types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Graph;
using zaldaNia.Controls.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs
{
    /// <summary>
    /// An edit mode context that implements snapping support for a graph editor.
    /// </summary>
    public class SnapContext : NxC9
    {
        /// <summary>
        /// A single list shared by AddSnapLine, VisibleSnapLines and the SnapLinesAdded args; it is
        /// cleared in B0yT and SSl7 before their base calls.
        /// </summary>
        private readonly ICollection<SnapLine> snapLines;
        private bool bendCreationRestricted;
        private bool snapFreeBendPositions;
        private bool snapPortPositions;
        private bool adjustGroupNodeSizes;
        private bool snapNodeAspectRatios;
        private bool snapNodeSizes;
        private bool snapBorderAngles;
        private bool snapBorderAspectRatio;
        private bool snapBendPositions;
        private bool snapNodePositions;
        private bool snappingEnabled;
        private bool automaticSnapLines;
        private double minimalBendDistance;
        private bool snapHandleResult;

        /// <summary>
        /// Initializes a new instance of this context with the default settings.
        /// </summary>
        public SnapContext()
        {
            snapLines = new List<SnapLine>();
            hxCO(true);
            // These assignments are what set the defaults; the DefaultValue attributes below only
            // describe them, so a changed default must be changed in both places, for example 40
            // here and 40d on MinimalBendDistance.
            MinimalBendDistance = 40;
            SnappingEnabled = true;
            SnapNodePositions = true;
            AutomaticSnapLines = true;
            BendCreationRestricted = true;
            SnapNodeSizes = true;
            SnapBorderAngles = true;
            SnapBorderAspectRatio = true;
            SnapBendPositions = false;
            SnapFreeBendPositions = true;
            SnapPortPositions = true;
            AdjustGroupNodeSizes = true;
            SnapNodeAspectRatios = false;
            SnapHandleResult = true;
        }

        /// <summary>
        /// Within this class the flag properties below only store their value; none of the shown
        /// code reads them.
        /// </summary>
        [DefaultValue(true)]
        public bool BendCreationRestricted
        {
            get { return bendCreationRestricted; }
            set { bendCreationRestricted = value; }
        }

        [DefaultValue(true)]
        public bool SnapFreeBendPositions
        {
            get { return snapFreeBendPositions; }
            set { snapFreeBendPositions = value; }
        }

        [DefaultValue(true)]
        public bool SnapPortPositions
        {
            get { return snapPortPositions; }
            set { snapPortPositions = value; }
        }

        [DefaultValue(true)]
        public bool AdjustGroupNodeSizes
        {
            get { return adjustGroupNodeSizes; }
            set { adjustGroupNodeSizes = value; }
        }

        [DefaultValue(false)]
        public bool SnapNodeAspectRatios
        {
            get { return snapNodeAspectRatios; }
            set { snapNodeAspectRatios = value; }
        }

        [DefaultValue(true)]
        public bool SnapNodeSizes
        {
            get { return snapNodeSizes; }
            set { snapNodeSizes = value; }
        }

        [DefaultValue(true)]
        public bool SnapBorderAngles
        {
            get { return snapBorderAngles; }
            set { snapBorderAngles = value; }
        }

        [DefaultValue(true)]
        public bool SnapBorderAspectRatio
        {
            get { return snapBorderAspectRatio; }
            set { snapBorderAspectRatio = value; }
        }

        [DefaultValue(false)]
        public bool SnapBendPositions
        {
            get { return snapBendPositions; }
            set { snapBendPositions = value; }
        }

        [DefaultValue(true)]
        public bool SnapNodePositions
        {
            get { return snapNodePositions; }
            set { snapNodePositions = value; }
        }

        [DefaultValue(true)]
        public bool SnappingEnabled
        {
            get { return snappingEnabled; }
            set { snappingEnabled = value; }
        }

        [DefaultValue(true)]
        public bool AutomaticSnapLines
        {
            get { return automaticSnapLines; }
            set { automaticSnapLines = value; }
        }

        [DefaultValue(40d)]
        public double MinimalBendDistance
        {
            get { return minimalBendDistance; }
            set { minimalBendDistance = value; }
        }

        [DefaultValue(true)]
        public bool SnapHandleResult
        {
            get { return snapHandleResult; }
            set { snapHandleResult = value; }
        }

        internal virtual void OnSnappingFinishing([Fxfb] JVOV eventArgs)
        {
            // Raised synchronously, and only when at least one handler is attached.
            if (this.SnappingFinishing != null) this.SnappingFinishing(this, eventArgs);
        }

        internal event EventHandler<JVOV> SnappingFinishing;

        /// <summary>
        /// Gets the current visible snap lines.
        /// </summary>
        /// <value>
        /// The current visible snap lines.
        /// </value>
        [Fxfb]
        public IEnumerable<SnapLine> VisibleSnapLines
        {
            // Returns the list itself rather than a snapshot, so a caller holding it sees later
            // AddSnapLine calls and clears.
            get { return this.snapLines; }
        }

        /// <summary>
        /// Adds the given snap line to the context.
        /// </summary>
        public void AddSnapLine([Fxfb] SnapLine snapLine)
        {
            // No null or duplicate check, so the same line added twice appears twice.
            this.snapLines.Add(snapLine);
        }

        public event EventHandler<dSfw> SnapLinesAdded;

        protected virtual void OnSnapLinesAdded([Fxfb] dSfw args)
        {
            if (SnapLinesAdded != null)
            {
                SnapLinesAdded(this, args);
            }
        }

        public override void s0yp()
        {
            // SnapLinesAdded is raised only when VxC6 is non-null, and always before the base s0yp
            // runs; its args receive the same list instance that AddSnapLine fills.
            if (VxC6 != null)
            {
                dSfw args = new dSfw(VxC6, snapLines);
                OnSnapLinesAdded(args);
            }
            base.s0yp();
        }

        public override void B0yT(ex9E item, PointD newLocation)
        {
            // The lines are cleared before the base call so lines from the previous step do not
            // remain; the shared JVOV.FVOg args are raised afterwards.
            snapLines.Clear();
            base.B0yT(item, newLocation);
            OnSnappingFinishing(JVOV.FVOg);
        }

        public override VVOM H0Zb(PointD location, bool isSource)
        {
            VVOM result = base.H0Zb(location, isSource);
            // The event is raised only when isSource is true; the base result is returned in both
            // cases.
            if (isSource)
            {
                OnSnappingFinishing(JVOV.FVOg);
            }
            return result;
        }

        public override VVOM k0Zj(PointD location, bool eventSourceState)
        {
            VVOM result = base.k0Zj(location, eventSourceState);
            // Same pattern as H0Zb: the event fires only for a true flag, after the base call.
            if (eventSourceState)
            {
                OnSnappingFinishing(JVOV.FVOg);
            }
            return result;
        }

        internal override void F0Zg()
        {
            base.F0Zg();
            // The event follows the base call, so handlers run after the base work is done.
            OnSnappingFinishing(JVOV.FVOg);
        }

        protected override void SSl7()
        {
            // Clearing happens before the base SSl7 runs.
            snapLines.Clear();
            base.SSl7();
        }

        internal override VVOM O0ZR(PointD point, PointD originalPosition)
        {
            VVOM result = base.O0ZR(point, originalPosition);
            // Unlike the other overrides, this builds fresh args carrying three values: the
            // NxC9.hxCC value computed from originalPosition, the base result and the control
            // points; the control point list itself; and the base result.
            IList<Ix2O> controlPoints = FxCH();
            JVOV eventArgs = new JVOV();
            eventArgs.a(NxC9.hxCC(originalPosition, result, controlPoints));
            eventArgs.b(controlPoints);
            eventArgs.a(result);
            OnSnappingFinishing(eventArgs);

            return result;
        }

        public override ex9E L0ZV(ex9E context)
        {
            // Returns the wrapped base context so lookups on it go through
            // _SnapContextFacade.Lookup.
            return new _SnapContextFacade(this, base.L0ZV(context));
        }

        [Fxfb]
        internal static NxC9 GetSnapContext([CanBeNull] NxC9 snapContext, [CanBeNull] ex9E context)
        {
            // An explicit snapContext argument takes precedence; the context is searched only when
            // it is null.
            NxC9 sc = snapContext;
            if (sc == null)
            {
                sc = context != null ? PxaH.TxaJ<SnapContext>(context) : null;
            }
            // A disabled context is reported as null, so callers treat it like no snap context;
            // with both arguments null the result is null.
            if (sc == null || !sc.Enabled) return null;

            return sc;
        }

        private sealed class _SnapContextFacade : ex9E, rxOl, VxaX
        {
            /// <summary>
            /// facade holds the owning SnapContext; wrappee holds the context returned by the base
            /// L0ZV.
            /// </summary>
            private readonly SnapContext facade;
            private readonly ex9E wrappee;

            public _SnapContextFacade(SnapContext facade, ex9E wrappee)
            {
                this.facade = facade;
                this.wrappee = wrappee;
            }

            public object Lookup(Type type)
            {
                // Checked in order: a SnapContext request returns the owner, requests for the six
                // listed Ex9P types return null without asking wrappee, and every other type is
                // answered by wrappee.
                return
                    type == typeof (SnapContext) ? facade :
                    (type == typeof (Ex9P<INode>) || type == typeof (Ex9P<WxLX>) || type == typeof (Ex9P<sxyv>) ||
                     type == typeof (Ex9P<YxZ2>) || type == typeof (Ex9P<GxZi>) || type == typeof (Ex9P<zxZu>)) ? null :
                    wrappee.Lookup(type);
            }

            /// <summary>
            /// The remaining members forward unchanged to wrappee.
            /// </summary>
            public CanvasControl Q0Zo { get { return wrappee.Q0Zo; } }
            public qx6N C0yJ { get { return wrappee.C0yJ; } }
            public double B0Zl { get { return wrappee.B0Zl; } }
            public double R0Zr { get { return wrappee.R0Zr; } }
        }

    }
}
