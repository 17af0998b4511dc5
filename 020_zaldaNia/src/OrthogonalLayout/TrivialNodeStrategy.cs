/*
 * Implements wVT6 with fixed answers: each member returns a constant or does nothing, except Yjo0,
 * which asks the representation stored by gf.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geom;
using zaldaNia.Algorithms.Util;

namespace OrthogonalLayout
{
    class TrivialNodeStrategy : wVT6
    {
        private mV0i representation;
        public virtual bool gg()
        {
            return true;
        }

        public virtual void gf(mV0i value)
        {
            representation = value;
        }

        /// <summary>
        /// gf must be called first; until then representation is null, and this call throws
        /// NullReferenceException.
        /// </summary>
        public virtual bool Yjo0(rAp6 node)
        {
            return representation.Vjew(node);
        }

        /// <summary>
        /// Like this one, the other node-taking members except Yjo0 ignore their argument and
        /// return 0 or false.
        /// </summary>
        public virtual int rjo6(rAp6 node)
        {
            return 0;
        }

        public virtual int Yjov(rAp6 node)
        {
            return 0;
        }

        public virtual bool MjoB(rAp6 node)
        {
            return false;
        }

        public virtual double gl()
        {
            return 1;
        }

        public virtual int gm()
        {
            return 1;
        }

        public virtual bool gjoE()
        {
            return false;
        }

        public virtual int Ljoe(rAp6 node)
        {
            return 0;
        }

        public virtual int Vjo2(rAp6 node)
        {
            return 0;
        }

        public virtual void djob()
        {
        }
    }
}
