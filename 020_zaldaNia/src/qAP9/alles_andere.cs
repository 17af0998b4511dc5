/*
 * Collects the rest of the qAP9 contracts. NqCc and XqXT are keyed data maps that are also
 * IDataProvider, IDataAcceptor and CAMh. Many small sbyte and int enums give direction, side and
 * orientation values, and several of them are [Flags] bit sets. Many internal interfaces pass LqyC
 * graphs, TVhJ layers, pVhg providers, Iqqv item factories and edges between stages. Nothing here
 * holds state, so all behaviour comes from implementers.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;
    using System.Collections.Generic;

    /// <summary>
    /// Keys are plain object and marked CanBeNull, so null is an accepted key argument. Values
    /// stored through Set come back from Get as object and need a cast. GetBool names its parameter
    /// key where the others say node, but it takes the same object.
    /// </summary>
    public interface NqCc : IDataProvider, IDataAcceptor, CAMh
    {
        void Set([CanBeNull] object node, [CanBeNull] object value);
        [CanBeNull]
        object Get([CanBeNull] object node);
        void SetBool([CanBeNull] object node, bool p1);
        bool GetBool([CanBeNull] object key);
        void SetDouble([CanBeNull] object node, double p1);
        double GetDouble([CanBeNull] object node);
        void SetInt([CanBeNull] object node, int p1);
        int GetInt([CanBeNull] object node);
    }

    /// <summary>
    /// Matches NqCc member for member, with parameters named edge. Because both extend
    /// IDataProvider, IDataAcceptor and CAMh, either one can be passed wherever any of those three
    /// is expected.
    /// </summary>
    public interface XqXT : IDataProvider, IDataAcceptor, CAMh
    {
        void Set([CanBeNull] object edge, [CanBeNull] object value);
        [CanBeNull]
        object Get([CanBeNull] object edge);
        void SetBool([CanBeNull] object edge, bool p1);
        bool GetBool([CanBeNull] object edge);
        void SetDouble([CanBeNull] object edge, double p1);
        double GetDouble([CanBeNull] object edge);
        void SetInt([CanBeNull] object edge, int p1);
        int GetInt([CanBeNull] object edge);
    }

    /// <summary>
    /// njxJ takes the same QVAM that tjxX takes, plus an IDataProvider. bjxC returns a jAYF, whose
    /// ApplyLayout acts on a LqyC graph.
    /// </summary>
    internal interface LAzs
    {
        void tjxX(QVAM p0);
        void njxJ(QVAM p0, IDataProvider p1);
        jAYF bjxC();
    }

    /// <summary>
    /// The list elements are typed object, so their types are not checked when the code compiles.
    /// </summary>
    internal interface Lqsr
    {
        void ljsV(System.Collections.Generic.IList<object> p0);
        void qjsq();
    }

    internal interface MA6T
    {
        DAEp hjMR(rAp6 p0, GABk p1);
    }

    /// <summary>
    /// None is -1 and the two directions are 1 and 3. default(Mlch) is therefore 0, which names no
    /// member, so an uninitialised field holds an unnamed value.
    /// </summary>
    public enum Mlch : sbyte
    {
        LeftToRight = 1,
        RightToLeft = 3,
        None = -1
    }

    /// <summary>
    /// bYmb takes the same arguments as fYm2 plus a wqHl calculator that may be null. The order
    /// here is graph, provider, layers, while UqAo.qjrj and XAQZ.bjxW put layers before the
    /// provider, so check argument order when moving calls between them.
    /// </summary>
    public interface MlfV
    {
        void fYm2([NotNull] LqyC graph, [NotNull] pVhg layoutDataProvider, [NotNull] TVhJ layers);
        void bYmb([NotNull] LqyC graph, [NotNull] pVhg layoutDataProvider, [NotNull] TVhJ layers, [CanBeNull] wqHl drawingDistanceCalculator);
    }

    /// <summary>
    /// Returns an int computed from a graph, an NqCc node map and a Phhn.
    /// </summary>
    internal interface MqA5
    {
        int njrP(LqyC p0, NqCc p1, Phhn p2);
    }

    /// <summary>
    /// Extends EqhX, so an MqhW can be used anywhere EqhX appears, including the many Iqqv methods
    /// that return one.
    /// </summary>
    internal interface MqhW : EqhX
    {
        void cjtN(bool p0);
        EqhX Ajtd(bool p0, Jlly p1);
    }

    public enum Nl5H : sbyte
    {
        None = 0
    }

    /// <summary>
    /// Left is 3, Right is 1 and None is -1, so default(Nqzh) is 0, which is none of the three.
    /// </summary>
    public enum Nqzh : sbyte
    {
        Left = 3,
        Right = 1,
        None = -1
    }

    /// <summary>
    /// JjrV and Tjrl map one double to an fhpl, and Xjrh and ejrR map one double to a double. ejC4
    /// and XjCQ take a double and return nothing. YjCz and Mjrq take one edge. FjrA returns the
    /// same Phhn type that oq3u.zjLA returns.
    /// </summary>
    internal interface OVzP
    {
        void ejC4(double p0);
        void XjCQ(double p0);
        int djrH();
        void YjCz(zaldaNia.Algorithms.Edge p0);
        void Mjrq(zaldaNia.Algorithms.Edge p0);
        Phhn FjrA();
        double ajCS();
        double cjCw();
        double ujCZ();
        fhpl JjrV(double p0);
        fhpl Tjrl(double p0);
        double Xjrh(double p0);
        double ejrR(double p0);
    }

    /// <summary>
    /// None is 0 and Circular is 5, so 1 to 4 are unnamed. flgD declares the same two members with
    /// the same values, but it is a separate type, so moving a value between the two needs a cast.
    /// </summary>
    public enum OlgQ : sbyte
    {
        None = 0,
        Circular = 5
    }

    /// <summary>
    /// Both methods take only a LqyC graph.
    /// </summary>
    internal interface PVIA
    {
        void ujJb(LqyC p0);
        void IjJi(LqyC p0);
    }

    /// <summary>
    /// Top is 1 and Corner is 2, so default(PluV) is 0 and names neither member.
    /// </summary>
    public enum PluV : sbyte
    {
        Top = 1,
        Corner = 2
    }

    /// <summary>
    /// lj5O and lj51 take an edge and an edge array in opposite order, and Aj5m and jj5p share one
    /// signature. Swapping calls within either pair still compiles.
    /// </summary>
    internal interface QVjJ
    {
        void lj5O(zaldaNia.Algorithms.Edge p0, zaldaNia.Algorithms.Edge[] p1);
        void lj51(zaldaNia.Algorithms.Edge[] p0, zaldaNia.Algorithms.Edge p1);
        void Aj5m(zaldaNia.Algorithms.Edge p0, VVY4[] p1, VVY4[] p2);
        void jj5p(zaldaNia.Algorithms.Edge p0, VVY4[] p1, VVY4[] p2);
    }

    /// <summary>
    /// None is 0 and Default is 1, so default(Qlc8) is None, not Default.
    /// </summary>
    public enum Qlc8 : sbyte
    {
        None = 0,
        Default = 1
    }

    /// <summary>
    /// Many methods take a Cqsf together with a plain sbyte rather than one of the sbyte-backed
    /// enums here. Any value from -128 to 127 therefore compiles at those positions.
    /// </summary>
    internal interface RVdK
    {
        void ljoz(Cqsf p0, double p1, double p2);
        void Ojo4(Cqsf p0, double p1, double p2, double p3, double p4);
        void ejWj(Cqsf p0, sbyte p1, double p2);
        void AjWY(Cqsf p0, sbyte p1);
        void mjWP(Cqsf p0, sbyte p1);
        void QjoQ(Cqsf p0, Cqsf p1, sbyte p2, double p3);
        void pjWA(Cqsf p0, sbyte p1);
        void xjWV(Cqsf p0, sbyte p1, double p2);
        void wjWq(Cqsf p0, sbyte p1);
        [System.Runtime.CompilerServices.SpecialName]
        void h5(Cqsf p0);
        void gjWl(double p0, double p1);
        /// <summary>
        /// Takes two nodes, a double and an sbyte, and passes no Cqsf, unlike most methods here.
        /// </summary>
        void xjWH(rAp6 p0, rAp6 p1, double p2, sbyte p3);
        void BjWh();
        void KjWR(bool p0);
        void ijWG(Phhn p0, IDataProvider p1);
    }

    /// <summary>
    /// Both is 3, which equals Vertical | Horizontal (1 | 2), so ORing those two members gives
    /// Both.
    /// </summary>
    public enum Rl6M : sbyte
    {
        None = 0,
        Vertical = 1,
        Horizontal = 2,
        Both = 3
    }

    public enum SlFF : sbyte
    {
        Center = 0
    }

    public enum SlJj : sbyte
    {
        Normal = 0
    }

    /// <summary>
    /// The enum is [Flags] and its only member, Center, is 128, which is bit 7.
    /// </summary>
    [System.Flags]
    public enum SqQj : int
    {
        Center = 128
    }

    internal interface TVsA
    {
        void MjXK(SVDe p0);
    }

    /// <summary>
    /// Has the same parameters as mlF1.njip, but the two interfaces are unrelated, so implementing
    /// one does not satisfy the other.
    /// </summary>
    public interface UAFS
    {
        void njip([NotNull] LqyC graph, [NotNull] rAp6 node);
    }

    public enum UluX : sbyte
    {
        None = 0
    }

    /// <summary>
    /// Bjna takes a Graph and an NqCc node map in addition to the RqtS that Gjns takes on its own.
    /// </summary>
    internal interface UqJ3
    {
        bool Gjns(RqtS p0);
        bool Bjna(zaldaNia.Algorithms.Graph p0, NqCc p1, RqtS p2);
    }

    /// <summary>
    /// Each member is a distinct power of two from 256 (bit 8) to 65536 (bit 16), so combinations
    /// are unambiguous. For example, Top | Left is 1024 + 2048 = 3072. Bits 14 and 15 (16384 and
    /// 32768) have no name.
    /// </summary>
    [System.Flags]
    public enum WqQ6 : int
    {
        Center = 256,
        Bottom = 512,
        Top = 1024,
        Left = 2048,
        Right = 4096,
        TopLeft = 8192,
        BottomRight = 65536
    }

    /// <summary>
    /// RightToLeft | LeftToRight is 2 + 8 = 10. Since None is 0, HasFlag(Wqzp.None) tests no bits
    /// and returns true for every value.
    /// </summary>
    [System.Flags]
    public enum Wqzp : int
    {
        None = 0,
        RightToLeft = 2,
        LeftToRight = 8
    }

    /// <summary>
    /// Every member is a parameterless method marked SpecialName. Two return iVIq, one returns
    /// rAp6, one returns XV8d, thirteen return double and five return bool.
    /// </summary>
    internal interface XV8d
    {
        [System.Runtime.CompilerServices.SpecialName]
        iVIq lj();
        [System.Runtime.CompilerServices.SpecialName]
        double lk();
        [System.Runtime.CompilerServices.SpecialName]
        double ll();
        [System.Runtime.CompilerServices.SpecialName]
        double lm();
        [System.Runtime.CompilerServices.SpecialName]
        double ln();
        [System.Runtime.CompilerServices.SpecialName]
        double lo();
        [System.Runtime.CompilerServices.SpecialName]
        double lp();
        [System.Runtime.CompilerServices.SpecialName]
        iVIq lq();
        [System.Runtime.CompilerServices.SpecialName]
        double ls();
        [System.Runtime.CompilerServices.SpecialName]
        double lt();
        [System.Runtime.CompilerServices.SpecialName]
        double lu();
        [System.Runtime.CompilerServices.SpecialName]
        double lv();
        [System.Runtime.CompilerServices.SpecialName]
        double lx();
        [System.Runtime.CompilerServices.SpecialName]
        rAp6 lr();
        [System.Runtime.CompilerServices.SpecialName]
        bool lg();
        [System.Runtime.CompilerServices.SpecialName]
        XV8d lf();
        [System.Runtime.CompilerServices.SpecialName]
        double lw();
        [System.Runtime.CompilerServices.SpecialName]
        double ly();
        [System.Runtime.CompilerServices.SpecialName]
        bool ld();
        [System.Runtime.CompilerServices.SpecialName]
        bool le();
        [System.Runtime.CompilerServices.SpecialName]
        bool lh();
        [System.Runtime.CompilerServices.SpecialName]
        bool li();
    }

    /// <summary>
    /// cjJl returns an iVIq built from an XV8d, a fVsQ and a DVIV. DVIV is the same type that
    /// iVIq.OjJW takes and returns.
    /// </summary>
    internal interface XVsv
    {
        iVIq cjJl(XV8d p0, fVsQ p1, DVIV p2);
    }

    /// <summary>
    /// Extends VVjk, so every implementer must also provide Dj53(XV3n).
    /// </summary>
    internal interface YVUO : VVjk
    {
        [System.Runtime.CompilerServices.SpecialName]
        Phhn f0();
        [System.Runtime.CompilerServices.SpecialName]
        fqJR f3();
        [System.Runtime.CompilerServices.SpecialName]
        void f4(kVFp p0);
        [System.Runtime.CompilerServices.SpecialName]
        void f5(XqXT p0);
        [System.Runtime.CompilerServices.SpecialName]
        rAp6 f2();
        [System.Runtime.CompilerServices.SpecialName]
        rAp6 f1();
    }

    public enum YlgZ : sbyte
    {
        None = 0
    }

    /// <summary>
    /// Uses the same values as alcZ and as Mlch's two directions (1 and 3), yet all three are
    /// separate types.
    /// </summary>
    public enum YqQ4 : sbyte
    {
        LeftToRight = 1,
        RightToLeft = 3
    }

    /// <summary>
    /// Declares Equals(object) and GetHashCode again, though every object already has them. By the
    /// .NET contract, instances that are equal must return equal hash codes.
    /// </summary>
    internal interface YqwA
    {
        bool Equals(object p0);
        [System.Runtime.CompilerServices.SpecialName]
        object rz();
        [System.Runtime.CompilerServices.SpecialName]
        object r0();
        int GetHashCode();
    }

    /// <summary>
    /// Vertical is 0, so it is default(al6i).
    /// </summary>
    public enum al6i : sbyte
    {
        Vertical = 0,
        Horizontal = 1
    }

    public enum alcZ : sbyte
    {
        LeftToRight = 1,
        RightToLeft = 3
    }

    /// <summary>
    /// njbw returns IlmA's nested nlpX type and takes a hl3A, whose only named value is None (-2).
    /// ajbZ may return null.
    /// </summary>
    public interface cAUo
    {
        void Mjbf([NotNull] rAp6 localRoot, [NotNull] CAMh connectorMap);
        [NotNull]
        IlmA.nlpX njbw([NotNull] IDataProvider nodeShapeProvider, [NotNull] IDataProvider subtreeShapeProvider, [NotNull] LqyC graph, [NotNull] rAp6 localRoot, hl3A p4);
        [CanBeNull]
        SAFK ajbZ([NotNull] IlmA layouter, [NotNull] LqyC graph, [NotNull] rAp6 currentRoot);
    }

    /// <summary>
    /// NjoT takes ten arguments: four XqXT edge maps, two Lqf3 and two nodes. Arguments of the same
    /// type can be swapped without a compile error.
    /// </summary>
    internal interface cVTp
    {
        int NjoT(zaldaNia.Algorithms.Graph p0, rAp6 p1, rAp6 p2, XqXT p3, XqXT p4, int p5, Lqf3 p6, Lqf3 p7, XqXT p8, XqXT p9);
    }

    internal interface cVgr
    {
        void UjWm(XV51 p0);
        [System.Runtime.CompilerServices.SpecialName]
        int @in();
    }

    /// <summary>
    /// Jj5S maps a kVu8 to an fhpl and fj58 maps an fhpl back to a kVu8. nj5I makes a kVu8 from two
    /// doubles. gj5a and three bool methods each take three kVu8. The comparer-returning members
    /// are typed IComparer&lt;object&gt;, so their Compare must cast its arguments, and a negative
    /// result orders the first argument first.
    /// </summary>
    internal interface cVuL
    {
        double uj5n([NotNull] kVu8 point);
        double Tj5s([NotNull] kVu8 point);
        [NotNull]
        fhpl Jj5S([NotNull] kVu8 point);
        [NotNull]
        kVu8 nj5I(double p0, double p1);
        [NotNull]
        kVu8 fj58([NotNull] fhpl point);
        [System.Runtime.CompilerServices.SpecialName]
        System.Collections.Generic.IComparer<object> e3();
        [System.Runtime.CompilerServices.SpecialName]
        System.Collections.Generic.IComparer<object> e4();
        [System.Runtime.CompilerServices.SpecialName]
        System.Collections.Generic.IComparer<object> e5();
        int gj5a([NotNull] kVu8 first, [NotNull] kVu8 second, [NotNull] kVu8 third);
        int aj5f([NotNull] mV3u first, [NotNull] kVu8 second);
        bool vj5w([NotNull] kVu8 first, [NotNull] kVu8 second, [NotNull] kVu8 third);
        bool nj5Z([NotNull] kVu8 first, [NotNull] kVu8 second, [NotNull] kVu8 third);
        bool Ej5y([NotNull] kVu8 first, [NotNull] kVu8 second, [NotNull] kVu8 third);
        [NotNull]
        mV3u rj5D([NotNull] kVu8 first, [NotNull] kVu8 second);
        [System.Runtime.CompilerServices.SpecialName]
        System.Collections.Generic.IComparer<object> e2();
        bool Ej5L([NotNull] kVu8[] points, [NotNull] kVu8 point);
    }

    internal interface dAtN
    {
        void tjkm(JleK p0, DlNB p1, lAtU p2);
    }

    /// <summary>
    /// Cycle is 0 and is the only member, so it is also default(dhqQ).
    /// </summary>
    public enum dhqQ : sbyte
    {
        Cycle = 0
    }

    public enum dlDc : sbyte
    {
        Default = 0
    }

    internal interface eVGC
    {
        void ej5P();
        [System.Runtime.CompilerServices.SpecialName]
        void d1(mV0i p0);
        [System.Runtime.CompilerServices.SpecialName]
        void d2(int p0);
    }

    public enum flgD : sbyte
    {
        None = 0,
        Circular = 5
    }

    /// <summary>
    /// Declares the same qjnW and RjnX as gqJh, and both extend WVYw, but the two interfaces are
    /// unrelated, so a gqJh cannot be passed where an fqJR is expected.
    /// </summary>
    public interface fqJR : WVYw
    {
        void qjnW();
        void RjnX();
    }

    public enum gl7U : sbyte
    {
        Custom = 3
    }

    /// <summary>
    /// Horizontal is 1 and Vertical is 2, while al6i uses 1 and 0 and Wlgk uses 0 and 1 for the
    /// same names, so these values cannot be carried from one enum to another.
    /// </summary>
    public enum gluh : sbyte
    {
        Horizontal = 1,
        Vertical = 2
    }

    public interface gqJh : WVYw
    {
        void qjnW();
        void RjnX();
    }

    internal interface hVqg
    {
        void xjxt(JVAE p0);
    }

    /// <summary>
    /// Top, Center and Bottom are -1, 0 and 1, so Center is the default and the sign tells Top from
    /// Bottom.
    /// </summary>
    public enum hhAT : int
    {
        Top = -1,
        Center = 0,
        Bottom = 1
    }

    /// <summary>
    /// None is -2, so default(hl3A) is 0 and is unnamed.
    /// </summary>
    public enum hl3A : sbyte
    {
        None = -2
    }

    /// <summary>
    /// Extends IIterator. rjsc and djs5 take an object, Gjsg returns one, and ajsd and wjsx return
    /// ints.
    /// </summary>
    internal interface hqIn : IIterator
    {
        void rjsc(object p0);
        [System.Runtime.CompilerServices.SpecialName]
        bool q4();
        int ajsd();
        object Gjsg();
        int wjsx();
        void djs5(object p0);
    }

    /// <summary>
    /// Six methods take graph, TVhJ, pVhg and Iqqv in that order, and auRj takes the first three
    /// only. Ejri and JjrM share a signature that adds a UVhs, an EqhX, a node and an edge around
    /// the Iqqv.
    /// </summary>
    internal interface hqVN
    {
        void auRj(LqyC p0, TVhJ p1, pVhg p2);
        void Ejri(LqyC p0, UVhs p1, EqhX p2, Iqqv p3, rAp6 p4, zaldaNia.Algorithms.Edge p5);
        void JjrM(LqyC p0, UVhs p1, EqhX p2, Iqqv p3, rAp6 p4, zaldaNia.Algorithms.Edge p5);
        void Hjrb(LqyC p0, TVhJ p1, pVhg p2, Iqqv p3);
        void ejrN(LqyC p0, TVhJ p1, pVhg p2, Iqqv p3);
        void AjrB(LqyC p0, TVhJ p1, pVhg p2, Iqqv p3);
        void DjrE(LqyC p0, TVhJ p1, pVhg p2, Iqqv p3);
        void Njre(LqyC p0, TVhJ p1, pVhg p2, Iqqv p3);
        void Ojr2(LqyC p0, TVhJ p1, pVhg p2, Iqqv p3);
    }

    /// <summary>
    /// Extends WVYw with a single method that takes an edge array.
    /// </summary>
    internal interface iVYf : WVYw
    {
        void Oj5M(zaldaNia.Algorithms.Edge[] p0);
    }

    /// <summary>
    /// tYqu returns an object list for a wlMu and kYqO returns one for a vAxE; hj80 returns a vAxE.
    /// </summary>
    public interface kl2a
    {
        System.Collections.Generic.IList<object> tYqu(wlMu p0);
        System.Collections.Generic.IList<object> kYqO(vAxE p0);
        [System.Runtime.CompilerServices.SpecialName]
        vAxE hj80();
    }

    /// <summary>
    /// Normal is 0 and therefore the default; Group is 1.
    /// </summary>
    public enum klJ0 : sbyte
    {
        Normal = 0,
        Group = 1
    }

    /// <summary>
    /// YjL0 returns an int and KjL6 takes one, and both are marked SpecialName.
    /// </summary>
    public interface kq0X
    {
        [System.Runtime.CompilerServices.SpecialName]
        int YjL0();
        [System.Runtime.CompilerServices.SpecialName]
        void KjL6(int p0);
    }

    internal interface mVMC
    {
        void ijos(mV0i p0, BVMF p1, BVMF p2);
    }

    /// <summary>
    /// The values are 18, 66 and 34, so sorting by value gives Top, Bottom, Center rather than
    /// declaration order. 0 is unnamed.
    /// </summary>
    public enum mlDu : sbyte
    {
        Top = 18,
        Center = 66,
        Bottom = 34
    }

    /// <summary>
    /// None is 0, Height is 1 and Width is 2, so default(mqzl) is None.
    /// </summary>
    public enum mqzl : sbyte
    {
        None = 0,
        Height = 1,
        Width = 2
    }

    internal interface nVaL
    {
        double TjJ0(XV8d p0, fVsQ p1);
    }

    /// <summary>
    /// SjJA takes an nVaL, whose TjJ0 returns a double from an XV8d and a fVsQ. YjJq takes a fVsQ
    /// as well.
    /// </summary>
    internal interface nVsT
    {
        void YjJq(fVsQ p0);
        void jjJH(sVae p0);
        void SjXz(System.Collections.Generic.IList<object> p0);
        void SjJA(nVaL p0);
        void jjJV();
    }

    /// <summary>
    /// All four methods take a wlMu; tjNZ also takes an object list.
    /// </summary>
    public interface nliJ
    {
        void ijNw(wlMu p0);
        void tjNZ(wlMu p0, System.Collections.Generic.IList<object> p1);
        void YjND(wlMu p0);
        void sjN8(wlMu p0);
    }

    internal interface oV3F
    {
        zaldaNia.Algorithms.Edge Vj54(zaldaNia.Algorithms.Edge p0);
    }

    /// <summary>
    /// ij22 returns another oVK7, and the remaining members are doubles, bools, an Insets, a vAxE
    /// and a lqaY.
    /// </summary>
    internal interface oVK7
    {
        double jj2v();
        vAxE Hj2B();
        Insets p2();
        oVK7 ij22();
        lqaY bj2e();
        [System.Runtime.CompilerServices.SpecialName]
        bool iy();
        [System.Runtime.CompilerServices.SpecialName]
        bool ja();
        [System.Runtime.CompilerServices.SpecialName]
        bool jb();
        void ej2E(vAxE p0);
        [System.Runtime.CompilerServices.SpecialName]
        bool ar();
        [System.Runtime.CompilerServices.SpecialName]
        int p3();
        double Dj2b();
        double Uj2i();
        double aj2M();
        double Xj2N();
        [System.Runtime.CompilerServices.SpecialName]
        bool ap();
        [System.Runtime.CompilerServices.SpecialName]
        object iz();
    }

    /// <summary>
    /// Returns a bool for a whole Graph in Ojo9 and for an XV3n in qjoU.
    /// </summary>
    internal interface oVmk
    {
        bool Ojo9(zaldaNia.Algorithms.Graph p0);
        bool qjoU(XV3n p0);
    }

    /// <summary>
    /// TVhJ.HjgS takes this enum together with an int.
    /// </summary>
    public enum olD3 : sbyte
    {
        Normal = 0,
        Label = 1
    }

    /// <summary>
    /// ojtS, Ajt4 and ejtQ each return an OVzP for an int. zjLA returns the same Phhn type that
    /// OVzP.FjrA returns.
    /// </summary>
    internal interface oq3u
    {
        OVzP ojtS(int p0);
        OVzP Ajt4(int p0);
        OVzP ejtQ(int p0);
        double yjtz(int p0);
        int XjLH(int p0);
        Phhn zjLA();
        void yjLV(zaldaNia.Algorithms.Edge p0);
        HhGx yjLq();
    }

    internal interface pV8m
    {
        [System.Runtime.CompilerServices.SpecialName]
        double k9();
        [System.Runtime.CompilerServices.SpecialName]
        double la();
        [System.Runtime.CompilerServices.SpecialName]
        XV8d lb();
        [System.Runtime.CompilerServices.SpecialName]
        XV8d lc();
    }

    public enum pluy : int
    {
        Center = 2
    }

    [System.Flags]
    public enum pqzC : sbyte
    {
        None = 1
    }

    /// <summary>
    /// Center is 4 and is the only member, so default(pqzH) is 0 and unnamed.
    /// </summary>
    public enum pqzH : int
    {
        Center = 4
    }
}
