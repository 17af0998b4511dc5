/*
 * Three interfaces with members marked SpecialName. In lqnD, several methods pair rAp6 nodes with
 * ints: BjnI and Yjnf take a node and an int, BjnZ returns an int for a node, vjn8 returns a bool
 * for a node, and ojnw returns a node.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    internal interface WVYh
    {
        [System.Runtime.CompilerServices.SpecialName]
        void ep(long p0);
    }

    internal interface lV7L
    {
        [System.Runtime.CompilerServices.SpecialName]
        lV7L hj();
        [System.Runtime.CompilerServices.SpecialName]
        WVYw hh();
        [System.Runtime.CompilerServices.SpecialName]
        bool hl();
        [System.Runtime.CompilerServices.SpecialName]
        bool hk();
        [System.Runtime.CompilerServices.SpecialName]
        int hi();
    }

    /// <summary>
    /// ljnD and fjny take no arguments and return nothing, so any effect they have is on state held
    /// by the implementation.
    /// </summary>
    internal interface lqnD
    {
        [System.Runtime.CompilerServices.SpecialName]
        bool dr();
        bool vjn8(rAp6 p0);
        void BjnI(rAp6 p0, int p1);
        [System.Runtime.CompilerServices.SpecialName]
        rAp6 du();
        rAp6 ojnw();
        void Yjnf(rAp6 p0, int p1);
        void ljnD();
        int BjnZ(rAp6 p0);
        void fjny();
    }
}
