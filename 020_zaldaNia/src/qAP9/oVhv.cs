/*
 * oVhv is what pVhg.rjgw returns for a node, and Iqqv.FjrD, Kjr8, jjrL, ajrZ, Vjrz and njrs return
 * it too. Through parameterless methods marked SpecialName it exposes nodes, an edge, ints, a
 * TVhJ, an HhGx, an llfP and an NlyK. It returns zh1E values by int through ejg2, or through qjgb
 * when an eAYX is also given.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface oVhv
    {
        [System.Runtime.CompilerServices.SpecialName]
        rAp6 kjge();
        zh1E ejg2(int p0);
        zh1E qjgb(int p0, eAYX p1);
        [System.Runtime.CompilerServices.SpecialName]
        HhGx ljgM();
        int DjgN();
        [System.Runtime.CompilerServices.SpecialName]
        object Jjgd();
        [System.Runtime.CompilerServices.SpecialName]
        rAp6 ujgg();
        [System.Runtime.CompilerServices.SpecialName]
        zaldaNia.Algorithms.Edge Yjgo();
        [System.Runtime.CompilerServices.SpecialName]
        int JjgX();
        [System.Runtime.CompilerServices.SpecialName]
        int GjgK();
        [System.Runtime.CompilerServices.SpecialName]
        rAp6 Cjgr();
        [System.Runtime.CompilerServices.SpecialName]
        TVhJ HjgL();
        [System.Runtime.CompilerServices.SpecialName]
        object gjgs();
        [System.Runtime.CompilerServices.SpecialName]
        llfP UjgD();
        [System.Runtime.CompilerServices.SpecialName]
        NlyK qjgI();
    }
}
