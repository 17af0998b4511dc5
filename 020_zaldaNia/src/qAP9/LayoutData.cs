/*
 * Connects a LqyC graph to its per-item data. pVhg returns an oVhv for a node and an EqhX for an
 * edge. XqAZ and nlfq run steps over a graph using such a provider, and nlfq also takes a TVhJ and
 * an Iqqv. Iqqv has many methods that take or return nodes, edges, UVhs entries, oVhv and EqhX, so
 * one provider and one Iqqv can be passed through all of these steps.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface pVhg
    {
        oVhv rjgw(rAp6 p0);
        EqhX Ajgf(zaldaNia.Algorithms.Edge p0);
    }

    /// <summary>
    /// Every method takes the graph first and the pVhg second; yjr6 also takes one edge.
    /// </summary>
    public interface XqAZ
    {
        void Cjr0(LqyC p0, pVhg p1);
        void yjr6(LqyC p0, pVhg p1, zaldaNia.Algorithms.Edge p2);
        void Rjrv(LqyC p0, pVhg p1);
    }

    /// <summary>
    /// Several methods share a signature and differ only in name. njtV, ojtq and njtl each take two
    /// nodes, an edge and two bools and return an edge. Pjth and jjtR each take two nodes and an
    /// edge. The compiler cannot catch a call sent to the wrong one of such a group.
    /// </summary>
    public interface Iqqv
    {
        /// <summary>
        /// qjrW, GjrX and CjrK all take (bool, int) and return a UVhs. CjrJ and NjrC take a UVhs
        /// with a bool.
        /// </summary>
        UVhs qjrW(bool p0, int p1);
        UVhs GjrX(bool p0, int p1);
        void CjrJ(UVhs p0, bool p1);
        UVhs CjrK(bool p0, int p1);
        void NjrC(UVhs p0, bool p1);
        Phhn ojr5(zaldaNia.Algorithms.Edge p0);
        void njtG(zaldaNia.Algorithms.Edge p0);
        void Ijr7(rAp6 p0);
        void ijrk(rAp6 p0);
        /// <summary>
        /// The NlyK argument defaults to null. C# copies a default value into each call site, so
        /// changing this default has no effect on callers until they are recompiled.
        /// </summary>
        rAp6 qjrx(zaldaNia.Algorithms.Edge p0, bool p1, NlyK p2 = null);
        zaldaNia.Algorithms.Edge njrg(rAp6 p0);
        rAp6 sjrc(UVhs p0, rAp6 p1, zaldaNia.Algorithms.Edge p2, NlyK p3 = null);
        void Xjrd(rAp6 p0);
        rAp6 yjrw(UVhs p0, object p1);
        rAp6 bjro(UVhs p0, zaldaNia.Algorithms.Edge p1, NlyK p2 = null);
        /// <summary>
        /// The edge array and the DqDb are passed together with the UVhs that the returned node is
        /// tied to.
        /// </summary>
        rAp6 vjt9(UVhs p0, DqDb p1, zaldaNia.Algorithms.Edge[] p2);
        void ejtU(rAp6 p0);
        zaldaNia.Algorithms.Edge njtV(rAp6 p0, rAp6 p1, zaldaNia.Algorithms.Edge p2, bool p3, bool p4);
        zaldaNia.Algorithms.Edge ojtq(rAp6 p0, rAp6 p1, zaldaNia.Algorithms.Edge p2, bool p3, bool p4);
        zaldaNia.Algorithms.Edge Pjth(rAp6 p0, rAp6 p1, zaldaNia.Algorithms.Edge p2);
        zaldaNia.Algorithms.Edge jjtR(rAp6 p0, rAp6 p1, zaldaNia.Algorithms.Edge p2);
        zaldaNia.Algorithms.Edge djtP(UVhs p0, zaldaNia.Algorithms.Edge p1, rAp6 p2);
        zaldaNia.Algorithms.Edge Ajtj(zaldaNia.Algorithms.Edge p0);
        rAp6 fjtY(UVhs p0, zaldaNia.Algorithms.Edge p1);
        zaldaNia.Algorithms.Edge Djtu(rAp6 p0);
        oVhv FjrD(rAp6 p0);
        oVhv Kjr8(rAp6 p0, rAp6 p1, zaldaNia.Algorithms.Edge p2);
        oVhv jjrL(rAp6 p0, zaldaNia.Algorithms.Edge p1, NlyK p2 = null);
        oVhv ajrZ(rAp6 p0, object p1, bool p2);
        rAp6 ajrI(rAp6 p0, UVhs p1, HierarchicNodeType p2);
        rAp6 fjrf();
        EqhX ljra(zaldaNia.Algorithms.Edge p0);
        EqhX ajrt(zaldaNia.Algorithms.Edge p0);
        EqhX Ljrr(zaldaNia.Algorithms.Edge p0);
        void PjtF(zaldaNia.Algorithms.Edge p0);
        /// <summary>
        /// The Jlly type here is also taken by MqhW.Ajtd, which returns an EqhX as this method
        /// does.
        /// </summary>
        EqhX jjt3(zaldaNia.Algorithms.Edge p0, bool p1, Jlly p2);
        /// <summary>
        /// ajtO and qjt1 both take an edge and a double, and Xjtm takes an edge and an int; all
        /// three return an EqhX.
        /// </summary>
        EqhX ajtO(zaldaNia.Algorithms.Edge p0, double p1);
        EqhX qjt1(zaldaNia.Algorithms.Edge p0, double p1);
        EqhX Xjtm(zaldaNia.Algorithms.Edge p0, int p1);
        /// <summary>
        /// Both extra arguments are typed object, so the compiler accepts any value for them and
        /// only the implementation can reject a wrong type.
        /// </summary>
        EqhX djtp(zaldaNia.Algorithms.Edge p0, object p1, object p2);
        zaldaNia.Algorithms.Edge vjry(rAp6 p0, rAp6 p1);
        rAp6 mjrS(rAp6 p0, object p1, UVhs p2, zaldaNia.Algorithms.Edge p3);
        rAp6 cjr4(rAp6 p0, object p1, UVhs p2, zaldaNia.Algorithms.Edge p3);
        rAp6 ujrQ(UVhs p0, rAp6 p1, NlyK p2);
        oVhv Vjrz(rAp6 p0, rAp6 p1, NlyK p2);
        /// <summary>
        /// CjtH and gjtA share the ula6, object and bool tail. CjtH starts from two nodes and
        /// returns an edge; gjtA starts from an edge and returns an EqhX.
        /// </summary>
        zaldaNia.Algorithms.Edge CjtH(rAp6 p0, rAp6 p1, ula6 p2, object p3, bool p4);
        EqhX gjtA(zaldaNia.Algorithms.Edge p0, ula6 p1, object p2, bool p3);
        rAp6 KjtT(UVhs p0, zaldaNia.Algorithms.Edge p1, NlyK p2);
        oVhv njrs(rAp6 p0, zaldaNia.Algorithms.Edge p1, NlyK p2);
        zaldaNia.Algorithms.Edge njtl(rAp6 p0, rAp6 p1, zaldaNia.Algorithms.Edge p2, bool p3, bool p4);
        /// <summary>
        /// Takes an EqhX that already exists, together with its edge and a bool, and returns an
        /// EqhX.
        /// </summary>
        EqhX Djrn(zaldaNia.Algorithms.Edge p0, EqhX p1, bool p2);
    }

    /// <summary>
    /// HYmi and PYmM have the same signature, so an implementation receives the same kinds of
    /// arguments in both.
    /// </summary>
    public interface nlfq
    {
        void HYmi(LqyC p0, TVhJ p1, pVhg p2, Iqqv p3);
        void PYmM(LqyC p0, TVhJ p1, pVhg p2, Iqqv p3);
    }

    internal interface aV7k
    {
        [System.Runtime.CompilerServices.SpecialName]
        object hm();
    }
}
