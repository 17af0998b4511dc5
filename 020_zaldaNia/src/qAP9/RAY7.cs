/*
 * RAY7 holds an int-indexed run of fhpl: Jjep gives an int, kje9 reads one entry by index and YjeU
 * takes an index with two doubles. It also has NotNull SourcePoint and TargetPoint properties.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface RAY7
    {
        int Jjep();
        [NotNull]
        fhpl kje9(int p0);
        void YjeU(int p0, double p1, double p2);
        void ojeF(double p0, double p1);
        void tjeT();
        [NotNull]
        fhpl SourcePoint { get; set; }
        [NotNull]
        fhpl TargetPoint { get; set; }
    }
}
