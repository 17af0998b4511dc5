/*
 * Connects two states of an EVfP and holds the transition's condition, actions and optional tag.
 * The constructor appends the transition to a doubly linked list of each state. On the source it
 * uses head wVfm, tail eVfs and the links IVaw and iVa3; on the target it uses head aVfn, tail
 * bVfF and the links rVac and KVax. TVaW checks the condition, and pVaP runs the actions.
 */
using System;
using System.Threading;

namespace zxGs
{
    internal sealed class xV8z
    {
        internal EVfP JVaE;

        internal xV8z rVac;

        internal xV8z IVaw;

        internal xV8z KVax;

        internal xV8z iVa3;

        internal xV8z pVaV;

        internal nVfk VVag;

        internal nVfk rVaS;

        /// <summary>
        /// The actions are combined into one multicast delegate, so pVaP runs them in the order
        /// they were added.
        /// </summary>
        private RVLW actions;

        private bool enabled = true;

        internal dVfz pVaM;

        private object tag;

        [System.Runtime.CompilerServices.SpecialName]
        public void a(RVLW action)
        {
            RVLW rVLW = actions;
            RVLW previous;
            do
            {
                previous = rVLW;
                RVLW value = (RVLW)Delegate.Combine(previous, action);
                rVLW = Interlocked.CompareExchange(ref actions, value, previous);
            }
            while (rVLW != previous);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void b(RVLW action)
        {
            RVLW rVLW = actions;
            RVLW previous;
            do
            {
                previous = rVLW;
                RVLW value = (RVLW)Delegate.Remove(previous, action);
                rVLW = Interlocked.CompareExchange(ref actions, value, previous);
            }
            while (rVLW != previous);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public object a()
        {
            return tag;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(object value)
        {
            tag = value;
        }

        /// <summary>
        /// A null action adds nothing. The first transition of a state becomes both head and tail;
        /// each later one is linked after the old tail and becomes the new tail.
        /// </summary>
        internal xV8z(EVfP machine, nVfk source, nVfk target, dVfz condition, RVLW action)
        {
            JVaE = machine;
            pVaM = condition;
            if (action != null)
            {
                a(action);
            }
            VVag = source;
            if (source.wVfm == null)
            {
                source.wVfm = (source.eVfs = this);
            }
            else
            {
                source.eVfs.IVaw = this;
                iVa3 = source.eVfs;
                source.eVfs = this;
            }
            rVaS = target;
            if (target.aVfn == null)
            {
                target.aVfn = (target.bVfF = this);
                return;
            }
            target.bVfF.rVac = this;
            KVax = target.bVfF;
            target.bVfF = this;
        }

        public bool TVaW(object source, EventArgs args)
        {
            return pVaM == null || pVaM(source, args);
        }

        internal void pVaP()
        {
            if (actions != null)
            {
                actions(this);
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public dVfz c()
        {
            return pVaM;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(dVfz value)
        {
            pVaM = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool d()
        {
            return enabled;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(bool value)
        {
            enabled = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public nVfk e()
        {
            return VVag;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public nVfk f()
        {
            return rVaS;
        }
    }
}
