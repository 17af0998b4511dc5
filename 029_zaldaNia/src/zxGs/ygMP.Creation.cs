using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using zaldaNia.Graph.PortLocationModels;

namespace zxGs
{
    public partial class ygMP : qx6N
    {
        /// <summary>
        /// Indicates whether candidate changes are reported to the highlight manager.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool FgRp
        {
            get
            {
                return bgjr;
            }
            set
            {
                if (bgjr != value)
                {
                    // Before disabling, the current candidate's highlight is removed while bgjr is
                    // still true. u01u returns early when FgRp is false, so this must run before
                    // bgjr is assigned.
                    if (!value && wgKC != null)
                    {
                        u01u(wgKC, null);
                    }
                    bgjr = value;
                    // After enabling, the current candidate is reported again so its owner becomes
                    // highlighted without waiting for the next candidate change.
                    if (value && wgKC != null)
                    {
                        u01u(null, wgKC);
                    }
                }
            }
        }

        /// <summary>
        /// Gets invoked after the candidate changes.
        /// </summary>
        /// <param name="oldCandidate">The candidate that has been set before.</param>
        /// <param name="newCandidate">The new candidate.</param>
        protected virtual void u01u([CanBeNull] exsO oldCandidate, [CanBeNull] exsO newCandidate)
        {
            if (!FgRp)
            {
                return;
            }
            t3G1<GxZi> highlights = null;
            if (g0lH != null)
            {
                highlights = PxaH.TxaJ<t3G1<GxZi>>(g0lH);
            }
            if (highlights == null)
            {
                return;
            }
            // When both the old and new candidates share an owner, the highlight on that owner
            // stays as it is. This avoids removing and re-adding it on every candidate change
            // within one item.
            if (oldCandidate != null && newCandidate != null && oldCandidate.Owner == newCandidate.Owner)
            {
                return;
            }
            if (oldCandidate != null)
            {
                highlights.d0Ow(oldCandidate.Owner);
            }
            if (newCandidate != null)
            {
                highlights.y0Oc(newCandidate.Owner);
            }
        }

        protected virtual void c01z([Fxfb] vxXj<exsO> args)
        {
            Hgjo?.Invoke(this, args);
        }

        protected virtual void v0kW([Fxfb] vxXj<exsO> args)
        {
            Igj5?.Invoke(this, args);
        }

        public void agG2(EventHandler<vxXj<exsO>> handler)
        {
            EventHandler<vxXj<exsO>> current = Hgjo;
            EventHandler<vxXj<exsO>> previous;
            // This is the lock-free subscribe pattern. Compare-exchange retries until no
            // concurrent subscriber changed Hgjo between the read and the write, so no handler is
            // lost. The add/remove methods below repeat this pattern for Igj5, fgj4 and mgj9.
            do
            {
                previous = current;
                EventHandler<vxXj<exsO>> combined = (EventHandler<vxXj<exsO>>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref Hgjo, combined, previous);
            }
            while (current != previous);
        }

        public void qgGH(EventHandler<vxXj<exsO>> handler)
        {
            EventHandler<vxXj<exsO>> current = Hgjo;
            EventHandler<vxXj<exsO>> previous;
            do
            {
                previous = current;
                EventHandler<vxXj<exsO>> remaining = (EventHandler<vxXj<exsO>>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref Hgjo, remaining, previous);
            }
            while (current != previous);
        }

        public void NgG1(EventHandler<vxXj<exsO>> handler)
        {
            EventHandler<vxXj<exsO>> current = Igj5;
            EventHandler<vxXj<exsO>> previous;
            do
            {
                previous = current;
                EventHandler<vxXj<exsO>> combined = (EventHandler<vxXj<exsO>>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref Igj5, combined, previous);
            }
            while (current != previous);
        }

        public void CgGk(EventHandler<vxXj<exsO>> handler)
        {
            EventHandler<vxXj<exsO>> current = Igj5;
            EventHandler<vxXj<exsO>> previous;
            do
            {
                previous = current;
                EventHandler<vxXj<exsO>> remaining = (EventHandler<vxXj<exsO>>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref Igj5, remaining, previous);
            }
            while (current != previous);
        }

        private bool kgML(object sender, EventArgs args)
        {
            if (igMl())
            {
                return false;
            }
            // When hgRx is set, the outcome depends only on whether a candidate results after
            // calling e(). The IgKJ and ugK1 hit tests are skipped.
            if (hgRx)
            {
                e();
                return wgKC != null;
            }
            if (IgKJ != null && Canvas != null && IgKJ.IsHit(QgM9(), kgKa.h()))
            {
                e();
                if (wgKC != null)
                {
                    return true;
                }
            }
            // When IgKJ produced no candidate, this falls through to the ugK1 hit test. A hit
            // there still returns true even without a candidate.
            return ugK1 != null && Canvas != null && ugK1.IsHit(QgM9(), kgKa.h());
        }

        /// <summary>
        /// Starts the edge creation.
        /// </summary>
        /// <param name="sourcePortCandidate">The candidate describing the source port of the edge to create.</param>
        /// <param name="initialTargetLocation">The initial location of the target end, if any.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="sourcePortCandidate"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the mode has not been installed yet or is disabled, or the mutex cannot be obtained.
        /// </exception>
        [Fxfb]
        public virtual Task<txO9> N0kP([Fxfb] exsO sourcePortCandidate, [CanBeNull] jxy3 initialTargetLocation = null)
        {
            if (sourcePortCandidate == null)
            {
                throw new ArgumentNullException(nameof(sourcePortCandidate), "PortCandidate cannot be null!");
            }
            if (qgKf == null || !Enabled)
            {
                throw new InvalidOperationException("Cannot start edge creation in uninstalled or disabled mode!");
            }

            // Leftover state from any earlier gesture is cleared before the mutex is requested. If
            // the mutex is refused, the exception leaves the mode in this reset state.
            NS9s();
            if (!kgKa.x())
            {
                throw new InvalidOperationException("Cannot request mutex to start edge creation!");
            }

            sgMs(null);

            PointD location = GgMq(sourcePortCandidate, null);
            // Jxoz runs both before and after the simulated move. This keeps qgKA at the source
            // location even if handling the synthetic move events changes it.
            cxou.Jxoz(qgKA, location);
            // Send moved event to simulate a regular mouse move event at the source location.
            kgKa.a(new I3LX(bVdW.Moved, location, WVdP.None, ModifierKeys.None, WVdP.None, ModifierKeys.None));
            kgKa.b(location);
            kgKa.y();
            cxou.Jxoz(qgKA, location);

            // The source candidate is set only after the simulated move. Otherwise the move could
            // restart candidate recognition and overwrite it. The target is cleared so the new
            // gesture does not inherit a stale one.
            GgRH = sourcePortCandidate;
            cgRk = null;

            YxZ2 sourcePort = sourcePortCandidate.O042;
            if (initialTargetLocation == null)
            {
                if (sourcePort != null)
                {
                    C0ko(Xx6i.yxvw(sourcePort));
                }
                else
                {
                    fxZm parameter = MgMy(sourcePortCandidate, null);
                    p3BL port = new p3BL(sourcePortCandidate.Owner, parameter);
                    C0ko(parameter.D0L6.GetLocation(port, parameter));
                }
            }
            else
            {
                // The initial target is converted with Ux5E and fed to both the preview end (C0ko)
                // and the pointer state. This keeps the first target search in line with what the
                // preview shows.
                PointD targetLocation = cxou.Ux5E(initialTargetLocation);
                C0ko(targetLocation);
                kgKa.b(targetLocation);
            }

            m0kr(new c3SV(hgRn, null, null, null, null));
            igBE(null);

            kgKa.r().a(GgjD);

            // The returned task is completed by other code when the gesture finishes. Each start
            // replaces vgKn, so only the most recent caller's task is tracked.
            vgKn = new TVyb<txO9>();
            return vgKn.c();
        }

        /// <summary>
        /// Returns the location parameter of the port that the candidate describes.
        /// </summary>
        [Fxfb]
        private fxZm MgMy(exsO candidate, PointD? location)
        {
            YxZ2 port = candidate.O042;
            if (port != null)
            {
                return port.m0yL;
            }

            // A dynamic candidate has no fixed parameter. Without a location, Wxvr supplies one
            // for the owner instead.
            if (candidate.I04v() == HxFy.Dynamic)
            {
                // If a location is given, resolve the dynamic candidate there
                if (location.HasValue)
                {
                    return candidate.y04N(QgM9(), location.Value).m0yL;
                }
                return Xx6i.Wxvr(Graph, candidate.Owner, null);
            }

            return candidate.m0yL;
        }

        private bool n(object sender, EventArgs args)
        {
            if (!HgB7.Active)
            {
                return false;
            }

            PointD loc = kgKa.h();
            if (SgK2 == null || Canvas == null || SgK2.IsHit(QgM9(), loc))
            {
                IEnumerable<exsO> candidates = I048(loc);
                if (candidates != null)
                {
                    return j0kc(candidates, loc, wgRK && RgMK()) != null;
                }
            }
            return false;
        }

        private bool lgMZ(object sender, EventArgs args)
        {
            if (!HgB7.Active)
            {
                return false;
            }

            PointD loc = kgKa.h();
            ex9E model = QgM9();
            if (wgKH != null && Canvas != null && !wgKH.IsHit(model, loc))
            {
                return false;
            }

            IEnumerable<exsO> candidates = I048(loc);
            if (candidates == null)
            {
                return false;
            }

            exsO hitCandidate = j0kc(candidates, loc, wgRK && RgMK());
            if (hitCandidate == null)
            {
                return false;
            }
            if (!ogGZ)
            {
                return true;
            }
            // When ogGZ is set, the hit candidate must also lie within XgGo plus the model's R0Zr
            // of the pointer, measured in world units. Example: with XgGo 5 and R0Zr 3, the
            // candidate must be closer than 8.
            return GgMq(hitCandidate, loc).sxyG(loc) < XgGo + model.R0Zr;
        }

        [CanBeNull]
        protected virtual Lx9w GetSource(PointD location)
        {
            return X0ke(location);
        }

        [CanBeNull]
        protected virtual Jxml P0kE(PointD location)
        {
            Lx9w source = GetSource(location);
            if (source == null)
            {
                return null;
            }
            return PxaH.TxaJ<Jxml>(source);
        }

        private bool igMl()
        {
            return JgKI && DgjX(Canvas, kgKa.f());
        }

        /// <summary>
        /// Creates an edge in the graph from the current source to the current target port candidate.
        /// </summary>
        /// <returns>
        /// The created edge, or <see langword="null"/> if an edge has not been created.
        /// </returns>
        [CanBeNull]
        protected virtual txO9 lSog()
        {
            ox6I graph = Graph;
            if (graph == null || GgRH == null)
            {
                return null;
            }

            // All graph changes go into one compound edit so the new edge, its bends, labels and
            // ports undo as one step. Without edit support, changes are made directly.
            B3e4 editSupport = PxaH.TxaJ<B3e4>(graph);
            k3gA compoundEdit = null;
            if (editSupport != null)
            {
                compoundEdit = editSupport.b0qb(nxTn.d("CreateEdge.UndoName"),
                                                nxTn.d("CreateEdge.RedoName"));
            }

            txO9 kedge;
            try
            {
                // For a reversed gesture, the pointer target becomes the edge source and the start
                // candidate becomes the edge target.
                if (Og8c)
                {
                    kedge = lSog(graph, cgRk, GgRH);
                }
                else
                {
                    kedge = lSog(graph, GgRH, cgRk);
                }
            }
            catch (Exception)
            {
                // On failure the compound edit is cancelled so partial changes are not left as an
                // undo step. The exception is then rethrown unchanged.
                compoundEdit?.NS9s();
                throw;
            }

            if (compoundEdit != null)
            {
                if (kedge != null)
                {
                    compoundEdit.q0qE();
                }
                else
                {
                    // When no edge was made, the compound edit is cancelled so no empty undo entry
                    // is recorded.
                    compoundEdit.NS9s();
                }
            }
            return kedge;
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool kgRm
        {
            get
            {
                return bgjz;
            }
            set
            {
                bgjz = value;
            }
        }

        protected virtual void P0CE([Fxfb] c3SV args)
        {
            fgj4?.Invoke(this, args);
        }

        public void kgGT(EventHandler<c3SV> handler)
        {
            EventHandler<c3SV> current = fgj4;
            EventHandler<c3SV> previous;
            do
            {
                previous = current;
                EventHandler<c3SV> combined = (EventHandler<c3SV>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref fgj4, combined, previous);
            }
            while (current != previous);
        }

        public void ngGp(EventHandler<c3SV> handler)
        {
            EventHandler<c3SV> current = fgj4;
            EventHandler<c3SV> previous;
            do
            {
                previous = current;
                EventHandler<c3SV> remaining = (EventHandler<c3SV>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref fgj4, remaining, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Creates an edge in the supplied graph between the given source and target port candidates.
        /// </summary>
        /// <param name="graph">The graph to create the edge in.</param>
        /// <param name="sourcePortCandidate">The source port candidate.</param>
        /// <param name="targetPortCandidate">The target port candidate. May be <see langword="null"/>.</param>
        /// <returns>
        /// The created edge, or <see langword="null"/> if an edge has not been created.
        /// </returns>
        [CanBeNull]
        protected virtual txO9 lSog([Fxfb] ox6I graph, [Fxfb] exsO sourcePortCandidate, [CanBeNull] exsO targetPortCandidate)
        {
            EventHandler<vxXj<YxZ2>> handler = ugBZ;
            // ugBZ is subscribed only while fgRQ runs, so port events from this creation alone are
            // forwarded. The finally block unsubscribes even when creation throws.
            graph.P0ow(handler);
            try
            {
                return fgRQ(QgM9(), graph, sourcePortCandidate, targetPortCandidate, hgRn);
            }
            finally
            {
                graph.u0ox(handler);
            }
        }

        protected virtual void u0QG([Fxfb] vxXj<YxZ2> args)
        {
            mgj9?.Invoke(this, args);
        }

        public void sgGD(EventHandler<vxXj<YxZ2>> handler)
        {
            EventHandler<vxXj<YxZ2>> current = mgj9;
            EventHandler<vxXj<YxZ2>> previous;
            do
            {
                previous = current;
                EventHandler<vxXj<YxZ2>> combined = (EventHandler<vxXj<YxZ2>>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref mgj9, combined, previous);
            }
            while (current != previous);
        }

        public void DgGm(EventHandler<vxXj<YxZ2>> handler)
        {
            EventHandler<vxXj<YxZ2>> current = mgj9;
            EventHandler<vxXj<YxZ2>> previous;
            do
            {
                previous = current;
                EventHandler<vxXj<YxZ2>> remaining = (EventHandler<vxXj<YxZ2>>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref mgj9, remaining, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Creates an edge between the given candidates that copies style, tag, bends, labels and ports of the template edge.
        /// </summary>
        /// <returns>
        /// The created edge, or <see langword="null"/> if there is no target candidate.
        /// </returns>
        private static txO9 KgMr(ex9E model, ox6I graph, exsO sourceCandidate, exsO targetCandidate, txO9 template)
        {
            // A missing target yields no edge. Callers treat null as "not created" and cancel the
            // edit.
            if (targetCandidate == null)
            {
                return null;
            }
            // A candidate with no existing port creates one through c04J, which happens inside the
            // caller's compound edit.
            YxZ2 sourcePort = sourceCandidate.O042 ?? sourceCandidate.c04J(model);
            YxZ2 targetPort = targetCandidate.O042 ?? targetCandidate.c04J(model);
            object tag = template.Tag;
            txO9 resultEdge = graph.lSog(sourcePort, targetPort, template.Style, tag);
            foreach (WxLX bend in template.Bends)
            {
                // Passing -1 as the index appends, so the bends keep the template's order. Each
                // location goes through Ux5E before use.
                graph.Q0o8(resultEdge, cxou.Ux5E(bend.Location), -1).Tag = bend.Tag;
            }
            foreach (sxyv label in template.Labels)
            {
                graph.AddLabel(resultEdge, label.Text, label.LayoutParameter, label.Style,
                               label.PreferredSize, label.Tag);
            }
            foreach (YxZ2 port in template.S0yk)
            {
                graph.r0of(resultEdge, port.m0yL, port.Style, port.Tag);
            }

            return resultEdge;
        }

        /// <summary>
        /// Pre-recognition for possibly starting edge creation.
        /// </summary>
        /// <param name="location">The pointer position in world coordinates.</param>
        /// <returns>True if edge creation may potentially start at this position.</returns>
        private bool tgMo(PointD location)
        {
            cxou.Jxoz(qgKA, location);
            // Only this strategy records which candidates came from the target side, so lgM4 can
            // tell direction. Other strategies leave ygjQ null.
            if (vgRL == bSBX.DetermineFromPortCandidates)
            {
                ygjQ = new HashSet<exsO>();
            }

            exsO candidate = j0kc(location);
            if (candidate == null)
            {
                ygjQ = null;
                NS9s();
                return false;
            }

            Og8c = lgM4(candidate);
            GgRH = candidate;
            cgRk = null;
            // ygjQ lives only for this recognition. It is cleared after lgM4 has read it, so later
            // ygM5 calls do nothing.
            ygjQ = null;
            return true;
        }

        /// <summary>
        /// Retrieves all possible start candidates for the given location.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns>The candidates at the given location.</returns>
        [CanBeNull]
        protected virtual IEnumerable<exsO> I048(PointD location)
        {
            Jxml provider = P0kE(location);
            if (provider != null)
            {
                return vgRL switch
                {
                    bSBX.KeepDirection => Og8c
                            ? provider.GetTargetPortCandidates(QgM9())
                            : provider.I048(QgM9()),
                    bSBX.DetermineFromPortCandidates => new TVin<exsO, exsO, exsO>(
                            provider.I048(QgM9()),
                            provider.GetTargetPortCandidates(QgM9()).Select<exsO, exsO>(xgBl)),
                    bSBX.StartAtTarget => provider.GetTargetPortCandidates(QgM9()),
                    bSBX.StartAtSource => provider.I048(QgM9()),
                    _ => null,
                };
            }

            return null;
        }

        /// <summary>
        /// Marks the supplied candidate as a target candidate.
        /// </summary>
        [Fxfb]
        private void ygM5([Fxfb] exsO candidate)
        {
            ygjQ?.Add(candidate);
        }

        /// <summary>
        /// Determines whether an edge started at the supplied candidate is created in reverse direction.
        /// </summary>
        /// <param name="candidate">The start candidate.</param>
        /// <returns>True if the candidate is the target end of the new edge.</returns>
        private bool lgM4([Fxfb] exsO candidate)
        {
            // Membership in the target set takes priority over the configured strategy.
            if (ygjQ != null
                && ygjQ.Contains(candidate))
            {
                return true;
            }

            return vgRL switch
            {
                bSBX.StartAtSource => false,
                bSBX.StartAtTarget => true,
                bSBX.KeepDirection => Og8c,
                bSBX.DetermineFromPortCandidates => false,
                _ => false,
            };
        }

        /// <summary>
        /// Retrieves the start candidate at the given location.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns>
        /// <c>null</c> if nothing has been found at the given location.
        /// </returns>
        [CanBeNull]
        protected virtual exsO j0kc(PointD location)
        {
            IEnumerable<exsO> candidates = I048(location);
            if (candidates == null)
            {
                return null;
            }
            return j0kc(candidates, location, wgRK && RgMK());
        }

        /// <summary>
        /// Retrieves the closest start candidate at the given location.
        /// </summary>
        /// <param name="candidates">All candidates.</param>
        /// <param name="location">The location to use as base.</param>
        /// <param name="resolveAtLocation">Whether the candidates are resolved at the location.</param>
        /// <returns>
        /// <c>null</c> if nothing has been found at the given location.
        /// </returns>
        [CanBeNull]
        protected virtual exsO j0kc([Fxfb] IEnumerable<exsO> candidates, PointD location, bool resolveAtLocation)
        {
            if (Graph == null)
            {
                return null;
            }

            // Filtering with a null location leaves dynamic candidates unresolved. Passing the
            // location resolves them at the pointer.
            IEnumerable<exsO> filteredCandidates = resolveAtLocation
                ? d0kw(candidates, location)
                : d0kw(candidates, null);
            exsO bestMatch = GetClosestSourceCandidate(filteredCandidates, location);
            if (bestMatch != null)
            {
                return bestMatch;
            }
            // This fallback runs only when the closest-source search returns null. It repeats the
            // search with the f.tz.a criterion instead of f.tz.b. Note that
            // GetClosestSourceCandidate is virtual, so an override can be what yields null here.
            return pgMO(filteredCandidates, location, double.MaxValue, QgM9(), f.tz.a, true);
        }

        [Fxfb]
        protected virtual IEnumerable<exsO> d0kw([Fxfb] IEnumerable<exsO> candidates, PointD? location)
        {
            return new ISBt(candidates, location, QgM9());
        }

        /// <summary>
        /// Returns the cached context.
        /// </summary>
        [Fxfb]
        private ex9E QgM9()
        {
            // The context is built once and cached. Later changes to Jgjt take effect only if Dgjp
            // is reset elsewhere.
            if (Dgjp == null)
            {
                Dgjp = h0kx();
            }
            return Dgjp;
        }

        /// <summary>
        /// Creates the context.
        /// </summary>
        [Fxfb]
        protected virtual ex9E h0kx()
        {
            if (Jgjt != null)
            {
                return Jgjt.L0ZV(SVoF.sVoY(this, null));
            }
            return SVoF.sVoY(this, null);
        }

        /// <summary>
        /// The dummy edge that is shown during edge creation.
        /// </summary>
        [Fxfb]
        public txO9 hgRn
        {
            get
            {
                return (tgKr ??= QS1g());
            }
        }

        /// <summary>
        /// Gets the graph that is used internally to hold the dummy edge during edge creation.
        /// </summary>
        [Fxfb]
        public ox6I BgRh
        {
            get
            {
                return (YgKl ??= X0k3());
            }
        }

        [Fxfb]
        public r3EJ hgRu
        {
            get
            {
                return BgRh.M0lp;
            }
            set
            {
                BgRh.M0lp = value;
            }
        }

        /// <summary>
        /// Creates the graph used to hold the dummy edge.
        /// </summary>
        [Fxfb]
        protected virtual ox6I X0k3()
        {
            rSbb builder = new rSbb(this);
            // Auto cleanup is disabled so the preview ports persist even while no edge uses them.
            builder.R0lA().Ports.AutoCleanUp = false;
            builder.J0lD(new ASbV(this));
            // The preview nodes are zero-sized and invisible, so only the preview edge shows.
            builder.R0lA().Size = SizeD.Zero;
            builder.R0lA().Style = VoidNodeStyle.Instance;
            INode targetNode = builder.ASoV(new RectD(0, 0, 0, 0), VoidNodeStyle.Instance, null);
            igK5 = builder.r0of(targetNode, B3kp.i3km.v3kD(qgKA), VoidPortStyle.Instance, null);

            return builder;
        }

        /// <summary>
        /// Creates the dummy edge in the dummy graph.
        /// </summary>
        [Fxfb]
        protected virtual txO9 QS1g()
        {
            // The direction is fixed when the preview edge is first created and cached in tgKr. It
            // does not follow later changes to Og8c.
            if (Og8c)
            {
                return BgRh.lSog(KgGw, EgGE, null, null);
            }
            return BgRh.lSog(EgGE, KgGw, null, null);
        }

        /// <summary>
        /// Gets the node that holds the source port of the dummy edge.
        /// </summary>
        [Fxfb]
        public INode FgGW
        {
            get
            {
                return (WgjC ??= l0kV());
            }
        }

        /// <summary>
        /// Creates the node that holds the source port of the dummy edge.
        /// </summary>
        [Fxfb]
        protected virtual INode l0kV()
        {
            return Xx6i.TxvZ(BgRh, PointD.Origin, null, null);
        }

        /// <summary>
        /// Gets the target port of the dummy edge.
        /// </summary>
        [Fxfb]
        protected YxZ2 EgGE
        {
            get
            {
                return igK5;
            }
        }

        /// <summary>
        /// Gets the source port of the dummy edge.
        /// </summary>
        [Fxfb]
        public YxZ2 KgGw
        {
            get
            {
                return (ngKo ??= o0kg());
            }
        }

        /// <summary>
        /// Creates the source port of the dummy edge.
        /// </summary>
        [Fxfb]
        protected virtual YxZ2 o0kg()
        {
            return BgRh.r0of(FgGW, FreeNodePortLocationModel.NodeCenterAnchored, VoidPortStyle.Instance, null);
        }

        [CanBeNull]
        protected virtual Lx9w jSoO(PointD location)
        {
            return X0ke(location);
        }

        /// <summary>
        /// Retrieves the provider of target candidates for the given source candidate.
        /// </summary>
        [CanBeNull]
        protected virtual Jxml L0kS([Fxfb] exsO sourcePortCandidate, PointD location)
        {
            // With hgKi set, only the item under the pointer supplies targets. An empty provider
            // is returned when there is no item, or when self-loops are disallowed and the item is
            // the source's owner.
            if (hgKi)
            {
                Lx9w target = jSoO(location);
                if (target == null)
                {
                    return aSRw.LSRR;
                }
                if (!ugKN && sourcePortCandidate.Owner == target)
                {
                    return aSRw.LSRR;
                }

                return L0kS(sourcePortCandidate, target, location);
            }
            // Otherwise every item from X01t contributes, minus the source's owner when self-loops
            // are disallowed. The result may be an empty aggregate, never null.
            return UgMQ(location, sourcePortCandidate);
        }

        [Fxfb]
        private Jxml UgMQ(PointD location, [CanBeNull] exsO sourcePortCandidate)
        {
            List<Jxml> providers = new List<Jxml>();
            foreach (Lx9w node in X01t())
            {
                if (!ugKN && sourcePortCandidate != null && sourcePortCandidate.Owner == node)
                {
                    continue;
                }
                Jxml provider = L0kS(sourcePortCandidate, node, location);
                if (provider != null)
                {
                    providers.Add(provider);
                }
            }
            return new QVUN(providers);
        }

        /// <summary>
        /// Retrieves the closest target candidate for the given point.
        /// </summary>
        /// <param name="candidates">The candidates.</param>
        /// <param name="location">The point.</param>
        /// <returns>The closest target candidate for the given point.</returns>
        [CanBeNull]
        protected virtual exsO j0k0([Fxfb] IEnumerable<exsO> candidates, PointD location)
        {
            if (igMl())
            {
                return null;
            }

            exsO closestCandidate = t0HB(candidates, location);
            double dist;
            if (closestCandidate == null)
            {
                dist = double.MaxValue;
            }
            else if (Canvas != null && Canvas.OxIY())
            {
                dist = IgMC(closestCandidate, location);
            }
            else
            {
                // The distance is scaled into view units the same way as in pgMO, so KgKq acts as
                // a screen-space threshold. Example: a world distance of 3 at zoom 2 gives 6,
                // which is accepted only if KgKq is greater than 6.
                dist = IgMC(closestCandidate, location) * (Canvas != null ? Canvas.Zoom : 1d);
            }

            // A candidate strictly within KgKq is taken directly. Otherwise a fallback search may
            // run, but only when some candidate exists and hgRx is set.
            if (dist < KgKq)
            {
                return closestCandidate;
            }

            // A MaxValue distance means t0HB found nothing, so the fallback search would also find
            // nothing.
            if (!(dist < double.MaxValue) || !hgRx)
            {
                return null;
            }

            // The fallback needs a hit item under the pointer. The closure captures it, presumably
            // so the predicate can restrict candidates to that item.
            g closure = new g();
            closure.uc = X0ke(location);
            if (closure.uc == null)
            {
                return null;
            }
            return pgMO(candidates, location, double.MaxValue, QgM9(), closure.a, true);
        }

        /// <summary>
        /// Returns the distance between the candidate and the given point, in view coordinates
        /// if the canvas requires it.
        /// </summary>
        /// <returns>The distance between the candidate and the given point.</returns>
        protected double IgMC([Fxfb] exsO candidate, PointD location)
        {
            PointD candidateLocation = GgMq(candidate, location);

            // Both points are converted, so the result is a view-space distance. The caller must
            // then not multiply by Zoom again, which is why pgMO and j0k0 branch on the same OxIY
            // check.
            if (Canvas != null && Canvas.OxIY())
            {
                candidateLocation = Canvas.ExNo(candidateLocation);
                location = Canvas.ExNo(location);
            }

            return location.sxyG(candidateLocation);
        }

        /// <summary>
        /// Determines the location of the provided candidate.
        /// </summary>
        /// <param name="candidate">The candidate to get the location from.</param>
        /// <param name="location">The location at which dynamic candidates are resolved.</param>
        /// <returns>The location of the candidate.</returns>
        private PointD GgMq([Fxfb] exsO candidate, PointD? location)
        {
            // Rgjq is a shared scratch port. It takes the candidate's parameter and owner only for
            // this one location query, and its owner is cleared afterwards so it does not keep the
            // candidate's owner referenced. The method is not reentrant.
            Rgjq.N3Bl(MgMy(candidate, location));
            Rgjq.Owner = candidate.Owner;
            PointD result = Rgjq.h0yy().D0L6.GetLocation(Rgjq, Rgjq.h0yy());
            Rgjq.Owner = null;
            return result;
        }

        /// <summary>
        /// Retrieves the closest source candidate.
        /// </summary>
        /// <param name="candidates">The candidates from which to choose.</param>
        /// <param name="location">The location to check.</param>
        /// <returns>
        /// The candidate that is closest to the given location or
        /// <c>null</c> if an appropriate candidate has not been found.
        /// </returns>
        [CanBeNull]
        protected virtual exsO GetClosestSourceCandidate([Fxfb] IEnumerable<exsO> candidates, PointD location)
        {
            return t0HB(candidates, location);
        }

        /// <summary>
        /// Retrieves the closest candidate.
        /// </summary>
        /// <param name="candidates">The candidates from which to choose.</param>
        /// <param name="location">The location to check.</param>
        /// <returns>
        /// The candidate that is closest to the given location or
        /// <c>null</c> if an appropriate candidate has not been found.
        /// </returns>
        [CanBeNull]
        protected virtual exsO t0HB([Fxfb] IEnumerable<exsO> candidates, PointD location)
        {
            return pgMO(candidates, location, double.MaxValue, QgM9(), f.tz.b, true);
        }

        /// <summary>
        /// Retrieves the closest candidate.
        /// </summary>
        /// <param name="candidates">The candidates from which to choose.</param>
        /// <param name="probe">The location to check.</param>
        /// <param name="maximumDistance">The maximum distance that the closest candidate may have from <paramref name="probe" />.</param>
        /// <param name="model">The context used to resolve dynamic candidates.</param>
        /// <param name="candidateCriterion">An additional criterion a candidate must meet (may be <see langword="null" />).</param>
        /// <param name="resolveDynamic">Whether dynamic candidates are resolved at <paramref name="probe" />.</param>
        /// <returns>
        /// The candidate that is closest to the given location or
        /// <c>null</c> if an appropriate candidate has not been found.
        /// </returns>
        [CanBeNull]
        private exsO pgMO([Fxfb] IEnumerable<exsO> candidates, PointD probe, double maximumDistance, [Fxfb] ex9E model, [CanBeNull] Predicate<exsO> candidateCriterion, bool resolveDynamic)
        {
            exsO result = null;
            // Seeding with the maximum plus epsilon lets a candidate at exactly maximumDistance
            // still win, because the comparison below is strictly less-than. With double.MaxValue,
            // as every caller passes, adding Epsilon leaves the value unchanged, so any finite
            // distance qualifies.
            double bestDistance = maximumDistance + double.Epsilon;
            foreach (exsO original in candidates)
            {
                exsO candidate = original;
                // Dynamic candidates are resolved at the probe before the criterion and distance
                // are applied, so both judge the resolved candidate. The resolved candidate, not
                // the original, is what gets returned.
                if (resolveDynamic && candidate.I04v() == HxFy.Dynamic)
                {
                    candidate = candidate.y04N(model, probe);
                }
                if (candidateCriterion != null && !candidateCriterion(candidate))
                {
                    continue;
                }

                double dist;
                // When the canvas reports OxIY, IgMC already measures in view coordinates.
                // Otherwise the world distance is multiplied by Zoom so both branches compare
                // view-space distances. Example: a world distance of 4 at zoom 2.5 becomes 10.
                if (Canvas != null && Canvas.OxIY())
                {
                    dist = IgMC(candidate, probe);
                }
                else
                {
                    dist = IgMC(candidate, probe) * (Canvas != null ? Canvas.Zoom : 1d);
                }

                // Strict less-than means that on equal distances the earliest candidate in
                // enumeration order is kept.
                if (dist < bestDistance)
                {
                    bestDistance = dist;
                    result = candidate;
                }
            }
            return result;
        }
    }
}
