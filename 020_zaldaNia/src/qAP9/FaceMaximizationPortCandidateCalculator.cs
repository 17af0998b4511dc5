/*
 * Three interfaces. iVIq pairs one instance with another iVIq in several double-returning methods
 * and in OjJW, which takes and returns a DVIV. XVak returns a bool and a double for a fVsQ. mlF1
 * acts on one rAp6 node of a LqyC graph, and both arguments are marked NotNull.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    internal interface iVIq
    {
        double MjJ5(iVIq p0);
        double GjJo();
        DVIV OjJW(iVIq p0, DVIV p1);
        double jjJX(iVIq p0);
        double rjJJ(iVIq p0);
        [System.Runtime.CompilerServices.SpecialName]
        double l5();
        [System.Runtime.CompilerServices.SpecialName]
        double l6();
        [System.Runtime.CompilerServices.SpecialName]
        double l7();
        [System.Runtime.CompilerServices.SpecialName]
        bool m3();
    }

    internal interface XVak
    {
        bool OjJm(fVsQ p0);
        double hjJ1(fVsQ p0);
    }

    public interface mlF1
    {
        void njip([NotNull] LqyC graph, [NotNull] rAp6 node);
    }
}
