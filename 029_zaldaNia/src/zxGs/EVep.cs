/*
 * Keeps per-Visual callbacks registered through U062 and runs them. M06H fires and drops the
 * callback for one visual, while iVeX invokes every registered callback and reports the visual
 * returned for a chosen one. When iVeX finishes with context.Q0Zo.hxIJ() equal to TVeu.A0ZA, the
 * strong map is moved into the weakly keyed pendingCallbacks, and OVeD later moves the entries
 * that are still alive back. The processing flag makes M06H do nothing while iVeX is iterating.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace zxGs
{
    internal class   EVep : JVME, UVMc
    {
        /// <summary>
        /// Strong map keyed by visual; a later U062 call for the same visual replaces the earlier
        /// callback.
        /// </summary>
        private readonly Dictionary<Visual, wxTR> callbacks = new Dictionary<Visual, wxTR>(1);
        private Dictionary<WeakReference, wxTR> pendingCallbacks;
        private bool processing;

        public void U062(Visual visual, wxTR callback)
        {
            callbacks[visual] = callback;
        }

        public void M06H(BxAn context, Visual visual)
        {
            if (processing)
            {
                return;
            }
            wxTR callback;
            if (callbacks.TryGetValue(visual, out callback))
            {
                callback(context, visual, true);
                callbacks.Remove(visual);
            }
            else if (pendingCallbacks != null)
            {
                // Pending entries are matched by the live target of the weak reference. The loop
                // breaks right after Remove because a dictionary cannot be enumerated further once
                // it has been modified.
                foreach (KeyValuePair<WeakReference, wxTR> pending in pendingCallbacks)
                {
                    if ((object)pending.Key.Target == visual)
                    {
                        pending.Value(context, visual, true);
                        pendingCallbacks.Remove(pending.Key);
                        break;
                    }
                }
            }
        }

        public Visual iVeX(BxAn context, Visual visual, bool keep)
        {
            Visual result = null;
            processing = true;
            foreach (KeyValuePair<Visual, wxTR> item in callbacks)
            {
                // Each callback receives the negation of keep as it stands at that moment, so once
                // any callback has returned null the remaining ones are passed true.
                Visual updated = item.Value(context, item.Key, !keep);
                if ((object)item.Key == visual)
                {
                    result = updated;
                }
                keep &= (updated != null);
            }
            processing = false;
            // If any callback returned null, or keep was false on entry, all callbacks are
            // discarded and null is returned.
            if (!keep)
            {
                callbacks.Clear();
                return null;
            }
            if (context.Q0Zo.hxIJ() == TVeu.A0ZA)
            {
                pendingCallbacks = new Dictionary<WeakReference, wxTR>(callbacks.Count);
                foreach (KeyValuePair<Visual, wxTR> item2 in callbacks)
                {
                    pendingCallbacks.Add(new WeakReference(item2.Key), item2.Value);
                }
                callbacks.Clear();
            }
            return result;
        }

        public void OVeD()
        {
            if (pendingCallbacks == null)
            {
                return;
            }
            foreach (KeyValuePair<WeakReference, wxTR> item in pendingCallbacks)
            {
                // Entries whose visual has been collected are dropped, and a visual that was
                // re-registered meanwhile keeps its newer callback.
                if (item.Key.Target is Visual key && !callbacks.ContainsKey(key))
                {
                    callbacks.Add(key, item.Value);
                }
            }
            pendingCallbacks = null;
        }

        public bool b()
        {
            // Counts only the strong map; weakly held pending callbacks are not included.
            return callbacks.Count == 0;
        }
    }

}
