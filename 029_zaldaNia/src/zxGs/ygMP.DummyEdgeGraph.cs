/*
 * Implements a small graph object, nested in ygMP, whose editing methods only accept the elements
 * it already holds. Label and port edits check membership, store the new value and then raise a
 * change event that carries the previous value. Node edits are limited to the node fields tSbL and
 * ASbd. Operations that create nodes or edges, re-parent, regroup or query by port or owner throw
 * NotImplementedException, and several queries return fixed answers. The rest is paired add/remove
 * methods that keep multicast delegate fields up to date with a lock-free compare-and-swap loop,
 * so concurrent subscriptions are not lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using zaldaNia.Graph;
using zaldaNia.Geometry;
using zaldaNia.Controls;
using zaldaNia.Utils;

namespace zxGs
{
    public partial class ygMP : qx6N
    {
        private sealed partial class rSbb : ox6I, VxaX, Mxyi
        {
            /// <inheritdoc/>
            /// <exception cref="System.ArgumentException">
            /// Thrown if <paramref name="preferredSize"/> contains a NaN value or if the label
            /// does not belong to this graph.
            /// </exception>
            public void m0oL(sxyv label, SizeD preferredSize)
            {
                // Membership is checked before the NaN test, so a label that is not in the graph
                // is reported as missing even if its size is also NaN. Neither check writes
                // anything, so a rejected call leaves the label unchanged.
                if (!this.BSo8(label))
                {
                    throw new System.ArgumentException("The label does not exist in the graph.", "label");
                }
                // D3EN.I3Ei decides the NaN case. It runs before any assignment, so the label
                // never holds a size this check would reject.
                if (D3EN.I3Ei(preferredSize))
                {
                    throw new System.ArgumentException("The size must not contain a NaN value.", "preferredSize");
                }
                // The previous size is read before the write so the event can carry it. For
                // example, changing 40x20 to 60x20 raises KSbX with the label and 40x20, while a
                // handler can read 60x20 from the label itself.
                SizeD oldSize = label.PreferredSize;
                ((YxkF)label).PreferredSize = preferredSize;
                this.YSbG<GxXf<sxyv, SizeD>>(this.KSbX, new GxXf<sxyv, SizeD>(label, oldSize));
            }

            /// <summary>
            /// Replaces a label's layout parameter in the same order as m0oL: check, read old,
            /// store, notify. There is no value check here, so any Tx8L the caller passes is
            /// stored, and gSbm listeners receive the label with its previous parameter.
            /// </summary>
            public void d0oy(sxyv label, Tx8L layoutParameter)
            {
                if (!this.BSo8(label))
                {
                    throw new System.ArgumentException("The label does not exist in the graph.", "label");
                }
                Tx8L oldParameter = label.LayoutParameter;
                ((YxkF)label).LayoutParameter = layoutParameter;
                this.YSbG<GxXf<sxyv, Tx8L>>(this.gSbm, new GxXf<sxyv, Tx8L>(label, oldParameter));
            }

            /// <summary>
            /// Changes a port's location parameter. Membership uses Enumerable.Contains, which uses
            /// the collection's own Contains when GSb8 implements ICollection and otherwise scans
            /// it element by element. Unlike the label setters, the store goes through the method
            /// N3Bl on a p3BL cast, and ESbY then receives the port with the value read from m0yL
            /// before the change.
            /// </summary>
            public void v0oZ(YxZ2 port, fxZm locationParameter)
            {
                if (!System.Linq.Enumerable.Contains<YxZ2>(this.GSb8, port))
                {
                    throw new System.ArgumentException("The port does not exist in the graph.", "port");
                }
                fxZm oldParameter = port.m0yL;
                ((p3BL)port).N3Bl(locationParameter);
                this.YSbG<GxXf<YxZ2, fxZm>>(this.ESbY, new GxXf<YxZ2, fxZm>(port, oldParameter));
            }

            /// <summary>
            /// Reads the single field wSb9, which I0o4 writes. Neither side validates or notifies,
            /// so whatever I0o4 stored is returned as is.
            /// </summary>
            public n3E7 y0o5()
            {
                return this.wSb9;
            }

            public void I0o4(n3E7 value)
            {
                this.wSb9 = value;
            }

            /// <summary>
            /// Answers false for every node, including tSbL and ASbd, without reading any state.
            /// </summary>
            public bool z0jh(INode node)
            {
                return false;
            }

            /// <summary>
            /// Applies automatic preferred-size adjustment to a label only when the object returned
            /// by j0lX has Labels.AutoAdjustPreferredSize enabled; otherwise the label is left
            /// alone. The adjustment is delegated to Xx6i.Ux6t with this graph and the label.
            /// </summary>
            private void CSbR(sxyv label)
            {
                if (this.j0lX().Labels.AutoAdjustPreferredSize)
                {
                    Xx6i.Ux6t(this, label);
                }
            }

            /// <summary>
            /// Shared raise helper for m0oL, d0oy and v0oZ: it invokes the handler with this
            /// instance as sender. A null handler means there is no subscriber, so raising an empty
            /// event makes no call. An exception from a handler reaches the caller after the new
            /// value has already been stored.
            /// </summary>
            private void YSbG<TEventArgs>(EventHandler<TEventArgs> handler, TEventArgs args) where TEventArgs : EventArgs
            {
                EventHandler<TEventArgs> current = handler;
                if (current != null)
                {
                    current(this, args);
                }
            }

            /// <summary>
            /// Both D0lF overloads reject every call, whatever port, owner or types value is
            /// passed, including the default Hxv2.IjFV.
            /// </summary>
            public IListEnumerable<txO9> D0lF(YxZ2 port, Hxv2 types = Hxv2.IjFV)
            {
                throw new System.NotImplementedException("This method is not supported on this graph.");
            }

            public IListEnumerable<txO9> D0lF(Lx9w owner, Hxv2 types = Hxv2.IjFV)
            {
                throw new System.NotImplementedException("This method is not supported on this graph.");
            }

            /// <summary>
            /// Throws for every call; nothing is changed first.
            /// </summary>
            public void M0rw()
            {
                throw new System.NotImplementedException("This method is not supported on this graph.");
            }

            /// <summary>
            /// Sets the style of tSbL only. Any other node is rejected, including ASbd, which G0ol
            /// does accept. The style is assigned directly and this method raises no event of its
            /// own.
            /// </summary>
            public void o0oj(INode node, Fxkm style)
            {
                if (node != this.tSbL)
                {
                    throw new System.NotImplementedException("The node does not exist in this graph.");
                }
                this.tSbL.Style = style;
            }

            /// <summary>
            /// Edge creation is refused for every argument combination, so no edge can be added
            /// through this method.
            /// </summary>
            public txO9 lSog(INode source, INode target, ExDs style = null, object tag = null)
            {
                throw new System.NotImplementedException("This graph may only contain the dummy edge.");
            }

            /// <summary>
            /// Moves or resizes one of the two held nodes. The NaN test runs first, so a NaN layout
            /// is reported as such even for a node that is not in the graph.
            /// </summary>
            public void G0ol(INode node, RectD layout)
            {
                if (mxor.UxoY(layout))
                {
                    throw new System.ArgumentException("The layout must not contain a NaN value.", "layout");
                }
                // The as-cast yields null for a node that is not an S3Co. The identity test below
                // admits only tSbL and ASbd, and the store then requires the admitted node to be
                // an S3Co.
                S3Co s3Co = node as S3Co;
                // A null argument is rejected with the missing-node message. For non-null input,
                // only reference identity with tSbL or ASbd passes, not equality of content.
                if (node == null || (node != this.tSbL && node != this.ASbd))
                {
                    throw new System.NotImplementedException("The node does not exist in this graph.");
                }
                // The RectD is turned into a GxoV through an explicit cast before it is assigned.
                s3Co.Layout = (GxoV)layout;
            }

            /// <summary>
            /// Node creation throws here and in ASoV below, so the node set cannot grow past the
            /// existing node fields.
            /// </summary>
            public INode N0or(INode parent, RectD? layout, Fxkm style, object tag)
            {
                throw new System.NotImplementedException("This graph cannot contain any nodes.");
            }

            /// <summary>
            /// Returns null for every input, without checking that the node belongs to this graph.
            /// </summary>
            public INode X0jD(INode node)
            {
                return null;
            }

            /// <summary>
            /// Re-parenting is refused for every pair of nodes, including null.
            /// </summary>
            public void f0o9(INode node, INode parent)
            {
                throw new System.NotImplementedException("This method is not supported on this graph.");
            }

            public INode ASoV(INode parent, RectD? layout, Fxkm style, object tag)
            {
                throw new System.NotImplementedException("This graph cannot contain any nodes.");
            }

            /// <summary>
            /// Returns the same static qxAJ&lt;INode&gt;.OxA1 instance for any node, so every
            /// caller gets one shared object rather than a fresh list.
            /// </summary>
            public IListEnumerable<INode> j0jn(INode node)
            {
                return qxAJ<INode>.OxA1;
            }

            /// <summary>
            /// Changing whether a node is a group node throws for every input.
            /// </summary>
            public void B0oQ(INode node, bool isGroupNode)
            {
                throw new System.NotImplementedException("This method is not supported on this graph.");
            }

            /// <summary>
            /// Adds a handler to ESbQ without a lock. It reads the field, builds a combined
            /// delegate and publishes it only if no other thread changed the field in between,
            /// retrying otherwise. Every add/remove pair below follows this same loop, each on its
            /// own field.
            /// </summary>
            public void H0lY(EventHandler<GxXf<ox6I, object>> value)
            {
                // Snapshot of the current invocation list. Delegates are immutable, so the loop
                // never alters this snapshot: Combine returns a new delegate.
                EventHandler<GxXf<ox6I, object>> current = this.ESbQ;
                EventHandler<GxXf<ox6I, object>> previous;
                do
                {
                    previous = current;
                    // Delegate.Combine returns value when previous is null, and returns previous
                    // when value is null, so adding null leaves the field unchanged.
                    EventHandler<GxXf<ox6I, object>> combined = (EventHandler<GxXf<ox6I, object>>)Delegate.Combine(previous, value);
                    // CompareExchange stores combined only if the field still equals previous, and
                    // it returns what the field held. For example, with [A] present, threads
                    // adding B and C both read [A]. The first stores [A,B]; the second gets [A,B]
                    // back, sees it differs from [A], and retries to store [A,B,C].
                    current = Interlocked.CompareExchange<EventHandler<GxXf<ox6I, object>>>(ref this.ESbQ, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removal counterpart of H0lY on ESbQ, using the same retry loop, so a concurrent add
            /// is not undone.
            /// </summary>
            public void M0lt(EventHandler<GxXf<ox6I, object>> value)
            {
                EventHandler<GxXf<ox6I, object>> current = this.ESbQ;
                EventHandler<GxXf<ox6I, object>> previous;
                do
                {
                    previous = current;
                    // Delegate.Remove drops the last occurrence of value's invocation list, so
                    // removing A from [A,B,A] leaves [A,B]. Removing an absent handler returns
                    // previous unchanged, and removing the only handler yields null, the
                    // no-subscriber state.
                    EventHandler<GxXf<ox6I, object>> combined = (EventHandler<GxXf<ox6I, object>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<ox6I, object>>>(ref this.ESbQ, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to HSbC, whose payload is vxXj&lt;INode&gt;. The loop retries until no
            /// concurrent writer intervened between the read and the swap.
            /// </summary>
            public void k0lz(EventHandler<vxXj<zaldaNia.Graph.INode>> value)
            {
                EventHandler<vxXj<zaldaNia.Graph.INode>> current = this.HSbC;
                EventHandler<vxXj<zaldaNia.Graph.INode>> previous;
                do
                {
                    previous = current;
                    EventHandler<vxXj<zaldaNia.Graph.INode>> combined = (EventHandler<vxXj<zaldaNia.Graph.INode>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<vxXj<zaldaNia.Graph.INode>>>(ref this.HSbC, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from HSbC. A handler added through k0lz must be removed here, since each
            /// field is separate.
            /// </summary>
            public void f0rW(EventHandler<vxXj<zaldaNia.Graph.INode>> value)
            {
                EventHandler<vxXj<zaldaNia.Graph.INode>> current = this.HSbC;
                EventHandler<vxXj<zaldaNia.Graph.INode>> previous;
                do
                {
                    previous = current;
                    EventHandler<vxXj<zaldaNia.Graph.INode>> combined = (EventHandler<vxXj<zaldaNia.Graph.INode>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<vxXj<zaldaNia.Graph.INode>>>(ref this.HSbC, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to dSbq, which takes plain EventArgs. The loop retries on conflict, so a
            /// concurrent add or remove cannot be lost.
            /// </summary>
            public void i0rE(EventHandler<EventArgs> value)
            {
                EventHandler<EventArgs> current = this.dSbq;
                EventHandler<EventArgs> previous;
                do
                {
                    previous = current;
                    EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.dSbq, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from dSbq. Removing the last handler leaves the field null.
            /// </summary>
            public void y0rc(EventHandler<EventArgs> value)
            {
                EventHandler<EventArgs> current = this.dSbq;
                EventHandler<EventArgs> previous;
                do
                {
                    previous = current;
                    EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.dSbq, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to JSbO, whose payload is Q3SW, using the same compare-and-swap pattern.
            /// </summary>
            public void r0r3(EventHandler<Q3SW> value)
            {
                EventHandler<Q3SW> current = this.JSbO;
                EventHandler<Q3SW> previous;
                do
                {
                    previous = current;
                    EventHandler<Q3SW> combined = (EventHandler<Q3SW>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<Q3SW>>(ref this.JSbO, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from JSbO. A handler that was never added leaves the field as it was.
            /// </summary>
            public void d0rV(EventHandler<Q3SW> value)
            {
                EventHandler<Q3SW> current = this.JSbO;
                EventHandler<Q3SW> previous;
                do
                {
                    previous = current;
                    EventHandler<Q3SW> combined = (EventHandler<Q3SW>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<Q3SW>>(ref this.JSbO, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to tSb7, whose payload pairs an INode with an Fxkm. The combined delegate is
            /// cast back to the exact handler type, which holds because both operands are of that
            /// type or null.
            /// </summary>
            public void J0rS(EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>> value)
            {
                EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>> current = this.tSb7;
                EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>> combined = (EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>>>(ref this.tSb7, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from tSb7, using the same retry loop.
            /// </summary>
            public void H0r0(EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>> value)
            {
                EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>> current = this.tSb7;
                EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>> combined = (EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<zaldaNia.Graph.INode, Fxkm>>>(ref this.tSb7, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// R3S3 is a delegate type of its own rather than an EventHandler. Combine's result can
            /// be cast back to R3S3 because previous and value are both R3S3 or null; mixing
            /// delegate types would make Combine throw ArgumentException.
            /// </summary>
            public void H0rM(R3S3 value)
            {
                R3S3 current = this.mSbU;
                R3S3 previous;
                do
                {
                    previous = current;
                    R3S3 combined = (R3S3)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<R3S3>(ref this.mSbU, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes an R3S3 from mSbU. Removing the only handler sets the field to null.
            /// </summary>
            public void r0rB(R3S3 value)
            {
                R3S3 current = this.mSbU;
                R3S3 previous;
                do
                {
                    previous = current;
                    R3S3 combined = (R3S3)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<R3S3>(ref this.mSbU, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to JSbN, whose payload pairs an INode with an object value.
            /// </summary>
            public void U0rR(EventHandler<GxXf<zaldaNia.Graph.INode, object>> value)
            {
                EventHandler<GxXf<zaldaNia.Graph.INode, object>> current = this.JSbN;
                EventHandler<GxXf<zaldaNia.Graph.INode, object>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<zaldaNia.Graph.INode, object>> combined = (EventHandler<GxXf<zaldaNia.Graph.INode, object>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<zaldaNia.Graph.INode, object>>>(ref this.JSbN, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from JSbN, using the same lock-free loop.
            /// </summary>
            public void A0rG(EventHandler<GxXf<zaldaNia.Graph.INode, object>> value)
            {
                EventHandler<GxXf<zaldaNia.Graph.INode, object>> current = this.JSbN;
                EventHandler<GxXf<zaldaNia.Graph.INode, object>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<zaldaNia.Graph.INode, object>> combined = (EventHandler<GxXf<zaldaNia.Graph.INode, object>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<zaldaNia.Graph.INode, object>>>(ref this.JSbN, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to BSbI, whose payload is vxXj&lt;txO9&gt;.
            /// </summary>
            public void W0rj(EventHandler<vxXj<txO9>> value)
            {
                EventHandler<vxXj<txO9>> current = this.BSbI;
                EventHandler<vxXj<txO9>> previous;
                do
                {
                    previous = current;
                    EventHandler<vxXj<txO9>> combined = (EventHandler<vxXj<txO9>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<vxXj<txO9>>>(ref this.BSbI, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from BSbI.
            /// </summary>
            public void A0r8(EventHandler<vxXj<txO9>> value)
            {
                EventHandler<vxXj<txO9>> current = this.BSbI;
                EventHandler<vxXj<txO9>> previous;
                do
                {
                    previous = current;
                    EventHandler<vxXj<txO9>> combined = (EventHandler<vxXj<txO9>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<vxXj<txO9>>>(ref this.BSbI, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to iSbi. z0rr below also takes c3SV handlers but keeps them in the separate
            /// field pSbv, so a handler added here must be removed through y0rd, not K0ro.
            /// </summary>
            public void x0rf(EventHandler<c3SV> value)
            {
                EventHandler<c3SV> current = this.iSbi;
                EventHandler<c3SV> previous;
                do
                {
                    previous = current;
                    EventHandler<c3SV> combined = (EventHandler<c3SV>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<c3SV>>(ref this.iSbi, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from iSbi only; pSbv is not touched.
            /// </summary>
            public void y0rd(EventHandler<c3SV> value)
            {
                EventHandler<c3SV> current = this.iSbi;
                EventHandler<c3SV> previous;
                do
                {
                    previous = current;
                    EventHandler<c3SV> combined = (EventHandler<c3SV>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<c3SV>>(ref this.iSbi, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to ESb6, whose payload pairs a txO9 with an ExDs.
            /// </summary>
            public void R0ry(EventHandler<GxXf<txO9, ExDs>> value)
            {
                EventHandler<GxXf<txO9, ExDs>> current = this.ESb6;
                EventHandler<GxXf<txO9, ExDs>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<txO9, ExDs>> combined = (EventHandler<GxXf<txO9, ExDs>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<txO9, ExDs>>>(ref this.ESb6, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from ESb6.
            /// </summary>
            public void d0rZ(EventHandler<GxXf<txO9, ExDs>> value)
            {
                EventHandler<GxXf<txO9, ExDs>> current = this.ESb6;
                EventHandler<GxXf<txO9, ExDs>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<txO9, ExDs>> combined = (EventHandler<GxXf<txO9, ExDs>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<txO9, ExDs>>>(ref this.ESb6, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to pSbv, the second c3SV field, independent of iSbi.
            /// </summary>
            public void z0rr(EventHandler<c3SV> value)
            {
                EventHandler<c3SV> current = this.pSbv;
                EventHandler<c3SV> previous;
                do
                {
                    previous = current;
                    EventHandler<c3SV> combined = (EventHandler<c3SV>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<c3SV>>(ref this.pSbv, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from pSbv only. Removing a handler that was added through x0rf has no effect
            /// here.
            /// </summary>
            public void K0ro(EventHandler<c3SV> value)
            {
                EventHandler<c3SV> current = this.pSbv;
                EventHandler<c3SV> previous;
                do
                {
                    previous = current;
                    EventHandler<c3SV> combined = (EventHandler<c3SV>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<c3SV>>(ref this.pSbv, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to TSb2, whose payload pairs a txO9 with an object value.
            /// </summary>
            public void h0r4(EventHandler<GxXf<txO9, object>> value)
            {
                EventHandler<GxXf<txO9, object>> current = this.TSb2;
                EventHandler<GxXf<txO9, object>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<txO9, object>> combined = (EventHandler<GxXf<txO9, object>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<txO9, object>>>(ref this.TSb2, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from TSb2.
            /// </summary>
            public void R0r9(EventHandler<GxXf<txO9, object>> value)
            {
                EventHandler<GxXf<txO9, object>> current = this.TSb2;
                EventHandler<GxXf<txO9, object>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<txO9, object>> combined = (EventHandler<GxXf<txO9, object>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<txO9, object>>>(ref this.TSb2, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to SSbH, whose payload is vxXj&lt;WxLX&gt;.
            /// </summary>
            public void a0rC(EventHandler<vxXj<WxLX>> value)
            {
                EventHandler<vxXj<WxLX>> current = this.SSbH;
                EventHandler<vxXj<WxLX>> previous;
                do
                {
                    previous = current;
                    EventHandler<vxXj<WxLX>> combined = (EventHandler<vxXj<WxLX>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<vxXj<WxLX>>>(ref this.SSbH, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from SSbH.
            /// </summary>
            public void C0rq(EventHandler<vxXj<WxLX>> value)
            {
                EventHandler<vxXj<WxLX>> current = this.SSbH;
                EventHandler<vxXj<WxLX>> previous;
                do
                {
                    previous = current;
                    EventHandler<vxXj<WxLX>> combined = (EventHandler<vxXj<WxLX>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<vxXj<WxLX>>>(ref this.SSbH, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to rSbJ, whose payload is m3Sa.
            /// </summary>
            public void I0r7(EventHandler<m3Sa> value)
            {
                EventHandler<m3Sa> current = this.rSbJ;
                EventHandler<m3Sa> previous;
                do
                {
                    previous = current;
                    EventHandler<m3Sa> combined = (EventHandler<m3Sa>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<m3Sa>>(ref this.rSbJ, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from rSbJ.
            /// </summary>
            public void z0rU(EventHandler<m3Sa> value)
            {
                EventHandler<m3Sa> current = this.rSbJ;
                EventHandler<m3Sa> previous;
                do
                {
                    previous = current;
                    EventHandler<m3Sa> combined = (EventHandler<m3Sa>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<m3Sa>>(ref this.rSbJ, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to gSb1, which holds the custom delegate type C3SZ. As with R3S3, the cast
            /// after Combine is valid because both operands are C3SZ or null.
            /// </summary>
            public void R0rI(C3SZ value)
            {
                C3SZ current = this.gSb1;
                C3SZ previous;
                do
                {
                    previous = current;
                    C3SZ combined = (C3SZ)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<C3SZ>(ref this.gSb1, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes a C3SZ from gSb1. Removing it from [X,Y,X] drops only the last X.
            /// </summary>
            public void H0ri(C3SZ value)
            {
                C3SZ current = this.gSb1;
                C3SZ previous;
                do
                {
                    previous = current;
                    C3SZ combined = (C3SZ)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<C3SZ>(ref this.gSb1, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to QSbk, whose payload pairs a WxLX with an object value.
            /// </summary>
            public void f0rv(EventHandler<GxXf<WxLX, object>> value)
            {
                EventHandler<GxXf<WxLX, object>> current = this.QSbk;
                EventHandler<GxXf<WxLX, object>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<WxLX, object>> combined = (EventHandler<GxXf<WxLX, object>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<WxLX, object>>>(ref this.QSbk, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from QSbk.
            /// </summary>
            public void o0r2(EventHandler<GxXf<WxLX, object>> value)
            {
                EventHandler<GxXf<WxLX, object>> current = this.QSbk;
                EventHandler<GxXf<WxLX, object>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<WxLX, object>> combined = (EventHandler<GxXf<WxLX, object>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<WxLX, object>>>(ref this.QSbk, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to KSbA, whose payload is vxXj&lt;sxyv&gt;. This is a different field from
            /// KSbX, which m0oL raises.
            /// </summary>
            public void K0rJ(EventHandler<vxXj<sxyv>> value)
            {
                EventHandler<vxXj<sxyv>> current = this.KSbA;
                EventHandler<vxXj<sxyv>> previous;
                do
                {
                    previous = current;
                    EventHandler<vxXj<sxyv>> combined = (EventHandler<vxXj<sxyv>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<vxXj<sxyv>>>(ref this.KSbA, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from KSbA. KSbX is not affected.
            /// </summary>
            public void r0r1(EventHandler<vxXj<sxyv>> value)
            {
                EventHandler<vxXj<sxyv>> current = this.KSbA;
                EventHandler<vxXj<sxyv>> previous;
                do
                {
                    previous = current;
                    EventHandler<vxXj<sxyv>> combined = (EventHandler<vxXj<sxyv>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<vxXj<sxyv>>>(ref this.KSbA, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to WSbT, whose payload is ExXQ.
            /// </summary>
            public void H0rA(EventHandler<ExXQ> value)
            {
                EventHandler<ExXQ> current = this.WSbT;
                EventHandler<ExXQ> previous;
                do
                {
                    previous = current;
                    EventHandler<ExXQ> combined = (EventHandler<ExXQ>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<ExXQ>>(ref this.WSbT, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from WSbT.
            /// </summary>
            public void D0rT(EventHandler<ExXQ> value)
            {
                EventHandler<ExXQ> current = this.WSbT;
                EventHandler<ExXQ> previous;
                do
                {
                    previous = current;
                    EventHandler<ExXQ> combined = (EventHandler<ExXQ>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<ExXQ>>(ref this.WSbT, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Adds to MSbp, whose payload pairs an sxyv with a WxZ6, using the same
            /// compare-and-swap retry.
            /// </summary>
            public void P0rX(EventHandler<GxXf<sxyv, WxZ6>> value)
            {
                EventHandler<GxXf<sxyv, WxZ6>> current = this.MSbp;
                EventHandler<GxXf<sxyv, WxZ6>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<sxyv, WxZ6>> combined = (EventHandler<GxXf<sxyv, WxZ6>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<sxyv, WxZ6>>>(ref this.MSbp, combined, previous);
                }
                while (current != previous);
            }

            /// <summary>
            /// Removes from MSbp. Like every remover here, it publishes only if the field still
            /// holds the snapshot it read, and otherwise retries.
            /// </summary>
            public void G0rD(EventHandler<GxXf<sxyv, WxZ6>> value)
            {
                EventHandler<GxXf<sxyv, WxZ6>> current = this.MSbp;
                EventHandler<GxXf<sxyv, WxZ6>> previous;
                do
                {
                    previous = current;
                    EventHandler<GxXf<sxyv, WxZ6>> combined = (EventHandler<GxXf<sxyv, WxZ6>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler<GxXf<sxyv, WxZ6>>>(ref this.MSbp, combined, previous);
                }
                while (current != previous);
            }
        }
    }
}
