/*
 * Handles the event side of ygMP: refreshing source candidates for the current location, switching
 * HgB7.JVaO between states, the start-up sequence in igBE, reactions to items reported by graph
 * events, eight subscribable handler lists, and the snapping handler IgBS. igBE ties the pieces
 * together: it raises the mgj2 list, builds Jgjt and hooks IgBS to it, records a parity flag in
 * mgKs that IgBS later reads, subscribes to Graph through zgBc, and finally raises the mgjH list.
 * Jg8P and UgKv are created lazily by wgGO and dgGU. ggji holds the graph whose events stay
 * subscribed until HgBw detaches them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SVjn = vxVn.SVjn;
using O3K4 = vxVn.O3K4;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.LabelModels;
using zaldaNia.Graph.StyleModels;

namespace zxGs
{
    public partial class ygMP : qx6N
    {
        /// <summary>
        /// Runs only when Agb1 contains the Source flag (other bits may also be set) and HgB7 is
        /// active; a null result from I048 clears the shown candidates, and OgMc runs after either
        /// branch.
        /// </summary>
        private void SgMu(xV8z args)
        {
            if ((Agb1 & dSRE.Source) == dSRE.Source && HgB7.Active)
            {
                PointD location = kgKa.h();
                IEnumerable<exsO> candidates = I048(location);
                if (candidates == null)
                {
                    wgGO().e();
                }
                else
                {
                    // The location reaches d0kw only when both wgRK and RgMK() hold; otherwise
                    // d0kw receives an empty PointD?.
                    if (wgRK && RgMK())
                    {
                        candidates = d0kw(candidates, new PointD?(location));
                    }
                    else
                    {
                        candidates = d0kw(candidates, default(PointD?));
                    }
                    wgGO().CVBi(candidates);
                    // The closest candidate is picked and set through FVBI when ogGZ is false, or
                    // when kgKa.r().a() is the very object held in bgjm.
                    if (!ogGZ || ReferenceEquals(kgKa.r().a(), bgjm))
                    {
                        exsO closest = GetClosestSourceCandidate(candidates, location);
                        wgGO().FVBI(closest);
                    }
                }
                OgMc();
            }
        }

        /// <summary>
        /// Reads Jg8P directly rather than calling wgGO, so no candidate object is created here;
        /// the FVBI selection is cleared only on one that already exists.
        /// </summary>
        private void MgMz(xV8z args)
        {
            HgB7.JVaO = null;
            if (Jg8P != null && ogGZ && (Agb1 & dSRE.Source) == dSRE.Source)
            {
                Jg8P.FVBI(null);
            }
        }

        /// <summary>
        /// p, bgBW, n and jgBP each store one of ugBv, NgBJ or igBX in HgB7.JVaO before calling
        /// e(); bgBW and jgBP store the same NgBJ value.
        /// </summary>
        private void p(xV8z args)
        {
            HgB7.JVaO = ugBv;
            e();
        }

        private void bgBW(xV8z args)
        {
            HgB7.JVaO = NgBJ;
            e();
        }

        private void n(xV8z args)
        {
            HgB7.JVaO = igBX;
            e();
        }

        private void jgBP(xV8z args)
        {
            HgB7.JVaO = NgBJ;
            e();
        }

        /// <summary>
        /// Raises the mgj2 list first and the mgjH list last, each with the result of a separate
        /// EgME() call, so cgGz subscribers are called before any state here changes and ggKE
        /// subscribers after all of it.
        /// </summary>
        private void igBE(xV8z args)
        {
            W0kK(EgME());
            HgB7.JVaO = NgBJ;
            Dgjp = null;
            Jgjt = tgMR();
            PointD location = kgKa.h();
            if (Jgjt != null)
            {
                Jgjt.B0yT(QgM9(), location);
                // IgBS is attached to DxqE in every case and also to XxqP when TxCU() returns
                // true, so the same handler serves both.
                Jgjt.DxqE(new EventHandler<QxOc>(IgBS));
                if (Jgjt.TxCU())
                {
                    Jgjt.XxqP(new EventHandler<QxOc>(IgBS));
                }
                Jgjt.s0yp();
                d();
            }
            KSRG mode = i0kl();
            // mgKs is true for an even mode value; IgBS compares it with the bend-count parity, so
            // with mode 2 and three bends (3 % 2 == 1) the last segment counts as horizontal, and
            // with two bends as vertical.
            mgKs = (int)mode % 2 == 0;
            agK6 = true;
            dgGU().Graph = BgRh;
            wgGO().e();
            Kg8W.Visible = true;
            C0ko(location);
            // Subscribing here lets the handlers below cancel or clear candidates while this
            // drawing runs; HgBw undoes the subscription.
            zgBc(Graph);
            Q0kj(EgME());
        }

        /// <summary>
        /// Creates the candidate object on first use, attaching Canvas, zgbY, Ogbz and Kg8W, and
        /// caches it in Jg8P so every later call returns the same instance.
        /// </summary>
        private EVBN<exsO> wgGO()
        {
            if (Jg8P == null)
            {
                EVBN<exsO> candidates = new EVBN<exsO>();
                candidates.a(Canvas);
                candidates.a(zgbY);
                candidates.b(Ogbz);
                candidates.a(Kg8W);
                Jg8P = candidates;
            }
            return Jg8P;
        }

        /// <summary>
        /// Creates the O3K4 over Canvas and Kg8W once and caches it in UgKv.
        /// </summary>
        private O3K4 dgGU()
        {
            if (UgKv == null)
            {
                UgKv = new O3K4(Canvas, Kg8W);
            }
            return UgKv;
        }

        /// <summary>
        /// A null graph only clears ggji; a non-null one gets the three handlers that HgBw later
        /// detaches.
        /// </summary>
        private void zgBc([Fxfb] ox6I graph)
        {
            ggji = graph;
            if (ggji != null)
            {
                graph.r0r3(new EventHandler<Q3SW>(PgB3));
                graph.z0oV(new EventHandler<T3Sl>(vgBx));
                graph.x0rf(new EventHandler<c3SV>(dgBg));
            }
        }

        private void HgBw()
        {
            // The graph is copied to a local and ggji nulled before unsubscribing; the new
            // delegates equal those added in zgBc because they wrap the same method and target, so
            // removal succeeds.
            ox6I graph = ggji;
            if (ggji != null)
            {
                ggji = null;
                graph.d0rV(new EventHandler<Q3SW>(PgB3));
                graph.D0og(new EventHandler<T3Sl>(vgBx));
                graph.y0rd(new EventHandler<c3SV>(dgBg));
            }
        }

        private void vgBx(object sender, vxXj<YxZ2> args)
        {
            // A removed port first clears a fixed candidate it belongs to. The drawing is
            // cancelled when it is the source port.
            if (cgRk != null && ReferenceEquals(cgRk.O042, args.Item))
            {
                cgRk = null;
            }
            if (GgRH != null && ReferenceEquals(GgRH.O042, args.Item))
            {
                NS9s();
            }
        }

        private void PgB3(object sender, vxXj<INode> args)
        {
            tgBV(args.Item);
        }

        /// <summary>
        /// GgRH is checked first: when its owner is the event item the drawing is cancelled even if
        /// cgRk shares that owner; a matching cgRk is only dropped; when no GgRH exists, any such
        /// event cancels.
        /// </summary>
        private void tgBV(Lx9w owner)
        {
            if (GgRH != null && ReferenceEquals(GgRH.Owner, owner))
            {
                NS9s();
                return;
            }
            if (cgRk != null && ReferenceEquals(cgRk.Owner, owner))
            {
                cgRk = null;
                return;
            }
            if (GgRH == null)
            {
                NS9s();
            }
        }

        private void dgBg(object sender, vxXj<txO9> args)
        {
            tgBV(args.Item);
        }

        /// <summary>
        /// Adds a handler without a lock: the read list is combined with the handler and written
        /// back only if the field still holds that list; if another thread changed it meanwhile,
        /// CompareExchange returns the newer list and the loop retries on it. A null field simply
        /// becomes the handler.
        /// </summary>
        private static void CombineHandler(ref EventHandler<vx7n> field, EventHandler<vx7n> handler)
        {
            EventHandler<vx7n> current = field;
            EventHandler<vx7n> previous;
            do
            {
                previous = current;
                EventHandler<vx7n> combined = (EventHandler<vx7n>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref field, combined, previous);
            } while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Same retry loop; Delegate.Remove drops the last matching occurrence, leaves the list
        /// unchanged when the handler is absent, and yields null once the final handler is gone.
        /// </summary>
        private static void RemoveHandler(ref EventHandler<vx7n> field, EventHandler<vx7n> handler)
        {
            EventHandler<vx7n> current = field;
            EventHandler<vx7n> previous;
            do
            {
                previous = current;
                EventHandler<vx7n> remaining = (EventHandler<vx7n>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref field, remaining, previous);
            } while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Each public pair adds to or removes from one field: BgGn/YgGF use Rgj6 (raised by R0kd),
        /// zgGY/agGt Agjv (M0kf), cgGz/IgKW mgj2 (W0kK), ggKE/WgKc mgjH (Q0kj), KgKx/JgK3 AgjJ
        /// (u0k8), CgKg/BgKS Ggj1 (s0ka), ngKe/hgKM Igjk (U0kL), rgKb/lgKR fgjA (q0ky).
        /// </summary>
        public void BgGn(EventHandler<vx7n> handler)
        {
            CombineHandler(ref Rgj6, handler);
        }

        public void YgGF(EventHandler<vx7n> handler)
        {
            RemoveHandler(ref Rgj6, handler);
        }

        public void zgGY(EventHandler<vx7n> handler)
        {
            CombineHandler(ref Agjv, handler);
        }

        public void agGt(EventHandler<vx7n> handler)
        {
            RemoveHandler(ref Agjv, handler);
        }

        public void cgGz(EventHandler<vx7n> handler)
        {
            CombineHandler(ref mgj2, handler);
        }

        public void IgKW(EventHandler<vx7n> handler)
        {
            RemoveHandler(ref mgj2, handler);
        }

        public void ggKE(EventHandler<vx7n> handler)
        {
            CombineHandler(ref mgjH, handler);
        }

        public void WgKc(EventHandler<vx7n> handler)
        {
            RemoveHandler(ref mgjH, handler);
        }

        public void KgKx(EventHandler<vx7n> handler)
        {
            CombineHandler(ref AgjJ, handler);
        }

        public void JgK3(EventHandler<vx7n> handler)
        {
            RemoveHandler(ref AgjJ, handler);
        }

        public void CgKg(EventHandler<vx7n> handler)
        {
            CombineHandler(ref Ggj1, handler);
        }

        public void BgKS(EventHandler<vx7n> handler)
        {
            RemoveHandler(ref Ggj1, handler);
        }

        public void ngKe(EventHandler<vx7n> handler)
        {
            CombineHandler(ref Igjk, handler);
        }

        public void hgKM(EventHandler<vx7n> handler)
        {
            RemoveHandler(ref Igjk, handler);
        }

        public void rgKb(EventHandler<vx7n> handler)
        {
            CombineHandler(ref fgjA, handler);
        }

        public void lgKR(EventHandler<vx7n> handler)
        {
            RemoveHandler(ref fgjA, handler);
        }

        /// <summary>
        /// Each raiser invokes its list only when a handler is attached, passing this as sender; a
        /// subclass override replaces the raise.
        /// </summary>
        protected virtual void W0kK([Fxfb] vx7n inputModeEventArgs)
        {
            if (mgj2 != null)
            {
                mgj2(this, inputModeEventArgs);
            }
        }

        protected virtual void Q0kj([Fxfb] vx7n inputModeEventArgs)
        {
            if (mgjH != null)
            {
                mgjH(this, inputModeEventArgs);
            }
        }

        protected virtual void u0k8([Fxfb] vx7n inputModeEventArgs)
        {
            if (AgjJ != null)
            {
                AgjJ(this, inputModeEventArgs);
            }
        }

        protected virtual void s0ka([Fxfb] vx7n inputModeEventArgs)
        {
            if (Ggj1 != null)
            {
                Ggj1(this, inputModeEventArgs);
            }
        }

        protected virtual void M0kf([Fxfb] vx7n inputModeEventArgs)
        {
            if (Agjv != null)
            {
                Agjv(this, inputModeEventArgs);
            }
        }

        protected virtual void R0kd([Fxfb] vx7n inputModeEventArgs)
        {
            if (Rgj6 != null)
            {
                Rgj6(this, inputModeEventArgs);
            }
        }

        protected virtual void U0kL([Fxfb] vx7n inputModeEventArgs)
        {
            if (Igjk != null)
            {
                Igjk(this, inputModeEventArgs);
            }
        }

        protected virtual void q0ky([Fxfb] vx7n inputModeEventArgs)
        {
            if (fgjA != null)
            {
                fgjA(this, inputModeEventArgs);
            }
        }

        /// <summary>
        /// Adds snap results for the args location: a fixed cgRk with dgGV set short-circuits
        /// everything; otherwise grid snapping of the raw location runs first, then either the ngMG
        /// branch, which handles only the last bend's segment and returns, or the general snap-line
        /// and bend handling at the end.
        /// </summary>
        private void IgBS(object sender, QxOc args)
        {
            PointD location = args.hxO3();
            if (dgGV && cgRk != null)
            {
                // The location is projected through GgMq onto cgRk and offered as a single Point
                // result with the fixed value 100; no grid or line snapping follows.
                location = GgMq(cgRk, new PointD?(location));
                args.A0ZZ(px21.Fx2k(location, 100d, this, fx2C.Ex2q, nx2X.Point));
                return;
            }

            Tx9x context = sender as Tx9x;
            if (context != null && context.FxCs != 0)
            {
                // The snapper comes from the context first and falls back to a lookup in
                // args.Context; without either, no grid result is added.
                Ex9P<WxLX> snapper = context.uxQo ?? PxaH.TxaJ<Ex9P<WxLX>>(args.Context);
                if (snapper != null)
                {
                    // A temporary d3Cp bend at the args location is snapped, and a result is added
                    // only when SnapToGrid reports success.
                    WxLX bend = new d3Cp(hgRn, (jxy3)args.hxO3());
                    PxrR snapped = new PxrR(args.hxO3().X, args.hxO3().Y);
                    if (snapper.SnapToGrid(QgM9(), bend, snapped, ExOf.Snap, ExOf.Snap))
                    {
                        dxD5.cxDq<WxLX>(snapped, cxou.Ux5E(bend.Location), context, args, snapper, bend, this);
                    }
                }
            }

            if (ngMG())
            {
                // This branch needs a Tx9x sender and at least one bend, since the last bend
                // anchors the segment being snapped; otherwise nothing more is added.
                if (context == null || hgRn.Bends.Count <= 0)
                {
                    return;
                }

                WxLX lastBend = hgRn.Bends[hgRn.Bends.Count - 1];
                PointD lastBendLocation = cxou.Ux5E(lastBend.Location);
                PointD targetLocation = Xx6i.yxvw(hgRn.TargetPort);
                bool lastSegmentHorizontal = mgKs == (hgRn.Bends.Count % 2 == 1);

                if (context.Jx9X)
                {
                    foreach (OrthogonalSnapLine snapLine in X0kZ(context, new gxm0()))
                    {
                        double from = snapLine.zVOQ();
                        double to = snapLine.CVOC();
                        if (lastSegmentHorizontal)
                        {
                            if (snapLine.Orientation != eVO7.Horizontal)
                            {
                                continue;
                            }
                            double delta = snapLine.rVCg().Y - args.hxO3().Y;
                            // A horizontal line qualifies when its Y is within uxO0() of the
                            // location and its span overlaps the X range from the last bend to the
                            // location: bend X 10, location X 50 and a span of 40 to 100 overlap
                            // because 50 >= 40 and 10 <= 100.
                            if (Math.Abs(delta) < args.uxO0()
                                && Math.Max(lastBendLocation.X, args.hxO3().X) >= from
                                && Math.Min(lastBendLocation.X, args.hxO3().X) <= to)
                            {
                                // The snap location lies halfway in X between the last bend and
                                // the target port, on the line's Y: bend X 10 and target X 90 give
                                // X 50.
                                PointD snapLocation = new PointD((lastBendLocation.X + targetLocation.X) * 0.5, snapLine.rVCg().Y);
                                args.A0ZZ(new dVOy(0.5 * snapLine.GVCe(), delta, snapLine.Tag, snapLine, snapLocation, snapLocation, nx2X.HorizontalLine));
                            }
                        }
                        else
                        {
                            if (snapLine.Orientation != eVO7.Vertical)
                            {
                                continue;
                            }
                            double delta = snapLine.rVCg().X - args.hxO3().X;
                            // Same test with the axes swapped: the line's X against the location,
                            // and the Y range from the last bend to the location against the span.
                            if (Math.Abs(delta) < args.uxO0()
                                && Math.Max(lastBendLocation.Y, args.hxO3().Y) >= from
                                && Math.Min(lastBendLocation.Y, args.hxO3().Y) <= to)
                            {
                                PointD snapLocation = new PointD(snapLine.rVCg().X, (lastBendLocation.Y + targetLocation.Y) * 0.5);
                                args.A0ZZ(new dVOy(0.5 * snapLine.GVCe(), delta, snapLine.Tag, snapLine, snapLocation, snapLocation, nx2X.VerticalLine));
                            }
                        }
                    }
                }

                if (context.FxCs == 0)
                {
                    return;
                }
                Ex9P<WxLX> gridSnapper = context.uxQo ?? PxaH.TxaJ<Ex9P<WxLX>>(args.Context);
                if (gridSnapper == null)
                {
                    return;
                }
                txO9 edge = hgRn;
                // For a horizontal last segment the bend keeps its X and takes the location's Y;
                // otherwise it keeps its Y and takes the location's X.
                PxrR candidate = lastSegmentHorizontal
                    ? new PxrR(lastBend.Location.X, args.hxO3().Y)
                    : new PxrR(args.hxO3().X, lastBend.Location.Y);
                WxLX movedBend = new d3Cp(edge, candidate);
                PxrR snappedLocation = new PxrR(movedBend.Location.X, movedBend.Location.Y);
                if (gridSnapper.SnapToGrid(QgM9(), movedBend, snappedLocation, ExOf.Snap, ExOf.Snap))
                {
                    dxD5.cxDq<WxLX>(snappedLocation, cxou.Ux5E(movedBend.Location), context, args, gridSnapper, movedBend, this);
                }
                // Every path through the ngMG branch returns, so the code below runs only outside
                // it.
                return;
            }

            if (context != null && context.Jx9X)
            {
                // The location here is still the one read from args, since the cgRk case returned
                // earlier.
                wgBB(location, args);
                args.A0ZZ(bgBG(location));
            }
            if (context != null && context.mx9u)
            {
                WxLX bend = new d3Cp(hgRn, (jxy3)args.hxO3());
                dxD5.QxD4(context, args, args.hxO3(), bend);
            }
        }

        /// <summary>
        /// Builds a TVin from context.dxQ6 and context.xxQJ and wraps it with a second list that is
        /// filled only when hgRn has bends: a temporary L3Cw runs from hgRn's source port to a p3BL
        /// on the target port's owner placed at the last bend, shares hgRn's bends and labels, and
        /// provider.F04K fills the lists through an sV7j. With no bends the second list stays
        /// empty.
        /// </summary>
        [Fxfb]
        protected virtual IEnumerable<OrthogonalSnapLine> X0kZ([Fxfb] Tx9x context, [Fxfb] qxDu provider)
        {
            var result2 = new TVin<OrthogonalSnapLine, OrthogonalSnapLine, OrthogonalSnapLine>(context.dxQ6, context.xxQJ);
            // Capacity grows with the bend count: two bends reserve (2 + 1) * 3 = 9 entries.
            var snapLinesByOrientation = new List<OrthogonalSnapLine>((hgRn.Bends.Count + 1) * 3);
            if (hgRn.Bends.Count > 0)
            {
                jxy3 tp = (hgRn.Bends.Count > 0) ? hgRn.Bends[hgRn.Bends.Count - 1].Location : Xx6i.wxvx(hgRn.SourcePort);
                p3BL targetLocationDcHandle = new p3BL(hgRn.TargetPort.Owner, B3kp.i3km.v3kD(tp)) { T3B9 = null };
                L3Cw edge = new L3Cw(hgRn.SourcePort, targetLocationDcHandle) { Bends = hgRn.Bends, Labels = hgRn.Labels, H3CB = hgRn };
                var xSnapLines = new List<OrthogonalSnapLine>();
                // xSnapLines is passed in three positions and snapLinesByOrientation in one; only
                // the latter reaches the returned value.
                var provider2 = new sV7j(QgM9(), xSnapLines, snapLinesByOrientation, xSnapLines, xSnapLines);
                provider.F04K(context, provider2, edge);
            }
            return new TVin<OrthogonalSnapLine, OrthogonalSnapLine, OrthogonalSnapLine>(result2, snapLinesByOrientation);
        }
    }
}
