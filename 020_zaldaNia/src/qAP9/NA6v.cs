/*
 * Holds a direction value with a parent node and a child node, all fixed at construction and read
 * back through a, b and c. Nothing here interprets the direction.
 */
using System.Runtime.CompilerServices;

namespace qAP9
{
    internal class NA6v
    {
        public NA6v(sbyte pD, rAp6 pS, rAp6 cS)
        {
            this.direction = pD;
            this.parentNode = pS;
            this.childNode = cS;
        }

        [SpecialName]
        public virtual sbyte a()
        {
            return this.direction;
        }

        [SpecialName]
        public virtual rAp6 b()
        {
            return this.parentNode;
        }

        [SpecialName]
        public virtual rAp6 c()
        {
            return this.childNode;
        }

        private readonly sbyte direction;

        private readonly rAp6 parentNode;

        private readonly rAp6 childNode;
    }
}
