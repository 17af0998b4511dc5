/*
 * Declares a set of events on the nested rSbb type, each backed by its own delegate field and
 * updated through lock-free compare-and-swap loops, so handlers can be added or removed from
 * several threads without a lock and without losing a concurrent change. The events carry query
 * arguments pairing sxyv with a size, string, Tx8L or object, repaint arguments of vxXj<YxZ2>,
 * T3Sl cursor arguments, YxZ2 pointer arguments, and Q3SW arguments for two separate events. It
 * also defines lSRW, an oxhW subclass that returns V09o's cursor instead of the base cursor when
 * both context points pass the owner shape's BSo8 test and its outline's Sxz4 test.
 */
using System;
using System.Collections.Generic;

namespace zxGs
{
    public partial class ygMP : qx6N
    {
        private sealed partial class rSbb : ox6I, VxaX, Mxyi
        {
            /// <summary>
            /// Subscribing copies the delegate in KSbX, builds a combined delegate, and publishes
            /// it only if KSbX still holds that copy; otherwise CompareExchange hands back the
            /// newer value and the loop retries with it. Example: two threads add A and B to an
            /// empty field; both read null, one stores A, the other's exchange fails, it rereads A
            /// and stores A+B, so neither subscription is lost.
            /// </summary>
            public event EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>> QuerySizeHandler {
                add {
                    // This first read may already be stale by the time it is used; the exchange
                    // below detects that and the loop refreshes it.
                    EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>> current = KSbX;
                    EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>> previous;
                    do
                    {
                        previous = current;
                        // Delegate.Combine returns value itself when previous is null and previous
                        // when value is null, so the first subscriber and a null handler need no
                        // special case.
                        EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>> updated = (EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>>) System.Delegate.Combine(previous, value);
                        // CompareExchange returns what the field held before the call, so getting
                        // previous back means the write landed; any other value means another
                        // thread changed the field first.
                        current = System.Threading.Interlocked.CompareExchange(ref KSbX, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                // Unsubscribing uses the same retry loop, so a removal built from a stale read
                // never overwrites a handler that another thread just added.
                remove {
                    EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>> current = KSbX;
                    EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>> previous;
                    do
                    {
                        previous = current;
                        // Delegate.Remove drops the last matching occurrence of value from the
                        // invocation list; if value is not subscribed it returns previous
                        // unchanged, and removing the only handler yields null.
                        EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>> updated = (EventHandler<GxXf<sxyv, zaldaNia.Geometry.SizeD>>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref KSbX, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same lock-free subscribe and unsubscribe scheme as above, on field LSbD, for
            /// handlers whose arguments pair sxyv with a string.
            /// </summary>
            public event EventHandler<GxXf<sxyv, string>> QueryToolTipHandler {
                add {
                    EventHandler<GxXf<sxyv, string>> current = LSbD;
                    EventHandler<GxXf<sxyv, string>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<sxyv, string>> updated = (EventHandler<GxXf<sxyv, string>>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref LSbD, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<GxXf<sxyv, string>> current = LSbD;
                    EventHandler<GxXf<sxyv, string>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<sxyv, string>> updated = (EventHandler<GxXf<sxyv, string>>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref LSbD, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same scheme on field gSbm, for arguments pairing sxyv with Tx8L.
            /// </summary>
            public event EventHandler<GxXf<sxyv, Tx8L>> QueryContextMenuHandler {
                add {
                    EventHandler<GxXf<sxyv, Tx8L>> current = gSbm;
                    EventHandler<GxXf<sxyv, Tx8L>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<sxyv, Tx8L>> updated = (EventHandler<GxXf<sxyv, Tx8L>>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref gSbm, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<GxXf<sxyv, Tx8L>> current = gSbm;
                    EventHandler<GxXf<sxyv, Tx8L>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<sxyv, Tx8L>> updated = (EventHandler<GxXf<sxyv, Tx8L>>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref gSbm, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same scheme on field LSbs, for arguments pairing sxyv with an untyped object.
            /// </summary>
            public event EventHandler<GxXf<sxyv, object>> ToolTipChangedHandler {
                add {
                    EventHandler<GxXf<sxyv, object>> current = LSbs;
                    EventHandler<GxXf<sxyv, object>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<sxyv, object>> updated = (EventHandler<GxXf<sxyv, object>>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref LSbs, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<GxXf<sxyv, object>> current = LSbs;
                    EventHandler<GxXf<sxyv, object>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<sxyv, object>> updated = (EventHandler<GxXf<sxyv, object>>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref LSbs, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same scheme on field JSbn, for handlers receiving vxXj&lt;YxZ2&gt; arguments.
            /// </summary>
            public event EventHandler<vxXj<YxZ2>> RepaintRequest {
                add {
                    EventHandler<vxXj<YxZ2>> current = JSbn;
                    EventHandler<vxXj<YxZ2>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<vxXj<YxZ2>> updated = (EventHandler<vxXj<YxZ2>>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref JSbn, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<vxXj<YxZ2>> current = JSbn;
                    EventHandler<vxXj<YxZ2>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<vxXj<YxZ2>> updated = (EventHandler<vxXj<YxZ2>>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref JSbn, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same scheme on field XSbF, for handlers receiving T3Sl arguments.
            /// </summary>
            public event EventHandler<T3Sl> CursorChangedHandler {
                add {
                    EventHandler<T3Sl> current = XSbF;
                    EventHandler<T3Sl> previous;
                    do
                    {
                        previous = current;
                        EventHandler<T3Sl> updated = (EventHandler<T3Sl>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref XSbF, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<T3Sl> current = XSbF;
                    EventHandler<T3Sl> previous;
                    do
                    {
                        previous = current;
                        EventHandler<T3Sl> updated = (EventHandler<T3Sl>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref XSbF, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same scheme on field KSbh, for arguments pairing YxZ2 with uxZs.
            /// </summary>
            public event EventHandler<GxXf<YxZ2, uxZs>> MouseHoverHandler {
                add {
                    EventHandler<GxXf<YxZ2, uxZs>> current = KSbh;
                    EventHandler<GxXf<YxZ2, uxZs>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<YxZ2, uxZs>> updated = (EventHandler<GxXf<YxZ2, uxZs>>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref KSbh, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<GxXf<YxZ2, uxZs>> current = KSbh;
                    EventHandler<GxXf<YxZ2, uxZs>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<YxZ2, uxZs>> updated = (EventHandler<GxXf<YxZ2, uxZs>>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref KSbh, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same scheme on field ESbY, for arguments pairing YxZ2 with fxZm.
            /// </summary>
            public event EventHandler<GxXf<YxZ2, fxZm>> MouseDownMovedUpHandler {
                add {
                    EventHandler<GxXf<YxZ2, fxZm>> current = ESbY;
                    EventHandler<GxXf<YxZ2, fxZm>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<YxZ2, fxZm>> updated = (EventHandler<GxXf<YxZ2, fxZm>>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref ESbY, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<GxXf<YxZ2, fxZm>> current = ESbY;
                    EventHandler<GxXf<YxZ2, fxZm>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<YxZ2, fxZm>> updated = (EventHandler<GxXf<YxZ2, fxZm>>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref ESbY, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same scheme on field CSbt, for arguments pairing YxZ2 with an untyped object.
            /// </summary>
            public event EventHandler<GxXf<YxZ2, object>> MouseWheelUsedHandler {
                add {
                    EventHandler<GxXf<YxZ2, object>> current = CSbt;
                    EventHandler<GxXf<YxZ2, object>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<YxZ2, object>> updated = (EventHandler<GxXf<YxZ2, object>>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref CSbt, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<GxXf<YxZ2, object>> current = CSbt;
                    EventHandler<GxXf<YxZ2, object>> previous;
                    do
                    {
                        previous = current;
                        EventHandler<GxXf<YxZ2, object>> updated = (EventHandler<GxXf<YxZ2, object>>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref CSbt, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Same scheme on field VSbu for Q3SW arguments; the next event uses the same argument
            /// type but its own field.
            /// </summary>
            public event EventHandler<Q3SW> DragSelectingStep {
                add {
                    EventHandler<Q3SW> current = VSbu;
                    EventHandler<Q3SW> previous;
                    do
                    {
                        previous = current;
                        EventHandler<Q3SW> updated = (EventHandler<Q3SW>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref VSbu, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<Q3SW> current = VSbu;
                    EventHandler<Q3SW> previous;
                    do
                    {
                        previous = current;
                        EventHandler<Q3SW> updated = (EventHandler<Q3SW>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref VSbu, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Backed by NSbz rather than VSbu, so a handler subscribed here is not called for the
            /// previous event and must be unsubscribed here separately.
            /// </summary>
            public event EventHandler<Q3SW> DragSelectingFinished {
                add {
                    EventHandler<Q3SW> current = NSbz;
                    EventHandler<Q3SW> previous;
                    do
                    {
                        previous = current;
                        EventHandler<Q3SW> updated = (EventHandler<Q3SW>) System.Delegate.Combine(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref NSbz, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
                remove {
                    EventHandler<Q3SW> current = NSbz;
                    EventHandler<Q3SW> previous;
                    do
                    {
                        previous = current;
                        EventHandler<Q3SW> updated = (EventHandler<Q3SW>) System.Delegate.Remove(previous, value);
                        current = System.Threading.Interlocked.CompareExchange(ref NSbz, updated, previous);
                    }
                    while (!ReferenceEquals(current, previous));
                }
            }

            /// <summary>
            /// Overrides only g09Z of oxhW: it returns V09o's result in one geometric case tied to
            /// the owner's g0lH and otherwise defers to the base implementation.
            /// </summary>
            private class lSRW : oxhW
            {
                /// <summary>
                /// Kept as passed to the constructor without a null check; g09Z tests it before
                /// every use.
                /// </summary>
                private readonly ygMP owner;

                /// <summary>
                /// Accepts null; an instance with no owner always falls back to the base cursor.
                /// </summary>
                public lSRW(ygMP owner)
                {
                    this.owner = owner;
                }

                /// <summary>
                /// The decision passes through up to four gates: owner and g0lH present, a shape
                /// obtained from g0lH, both context points passing the shape's BSo8 test, and Sxz4
                /// on the outline with the points in an order set by reverse.
                /// </summary>
                protected override dxfu g09Z(txO9 context, bool reverse, Wx5L element,
                                             dxfu defaultCursor)
                {
                    // If either is null there is nothing to test, so control drops to the base
                    // call at the end.
                    if (owner != null && owner.g0lH != null)
                    {
                        // hx62 can yield null here, which is handled on the next line instead of
                        // letting BSo8 throw.
                        ox6I shape = Xx6i.hx62(owner.g0lH);
                        // Without a shape the result matches the final fallback; returning early
                        // skips computing the outline.
                        if (shape == null) return base.g09Z(context, reverse, element, defaultCursor);
                        // The outline is derived once from the shape and used only if both points
                        // pass BSo8 below.
                        FxzR outline = zxzq.yxzO(shape);
                        // Both points read from the context, wx61 and wx6k, must satisfy BSo8; if
                        // either fails, neither Sxz4 check runs and the base cursor is used.
                        if (shape.BSo8(Xx6i.wx61(context)) &&
                            shape.BSo8(Xx6i.wx6k(context)))
                        {
                            // With reverse true the arguments are swapped, wx6k first and wx61
                            // second, so Sxz4 sees the pair in the opposite order from the
                            // non-reverse case.
                            if (reverse &&
                                outline.Sxz4(Xx6i.wx6k(context), Xx6i.wx61(context)))
                                return
                                    V09o
                                        (context, reverse, element, defaultCursor);
                            // With reverse false, wx61 is passed first and wx6k second; only one
                            // of these two checks can run for a given reverse, and if it fails
                            // control reaches the base call.
                            if (!reverse &&
                                outline.Sxz4(Xx6i.wx61(context), Xx6i.wx6k(context)))
                                return
                                    V09o
                                        (context, reverse, element, defaultCursor);
                        }
                    }
                    // Reached when owner or g0lH is null, when a point fails BSo8, or when Sxz4
                    // returns false for the chosen order.
                    return base.g09Z(context, reverse, element, defaultCursor);
                }
            }
        }
    }
}
