/*
 * hAuk returns an eAYX, a RAY7 and arrays of gAYd and PAYe for an object key. eAYX exposes
 * read-only X and Y values and two methods that each take a pair of doubles.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    internal interface hAuk
    {
        eAYX yj2l(object p0);
        RAY7 Pj2h(object p0);
        gAYd[] Ej2R(object p0);
        PAYe[] tj2G(object p0);
        DqDb y();
    }

    public interface eAYX
    {
        double X { get; }
        double Y { get; }
        void Hje1(double p0, double p1);
        void Mjem(double p0, double p1);
    }
}
