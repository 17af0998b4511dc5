/*
 * qVjf combines with another qVjf through three methods that return a qVjf, and on its own yields
 * an int, a double and a further qVjf. VVjk takes an XV3n. jVQG takes a Cqsf and single rAp6
 * nodes, returns a node through yjCI, and pairs a node with a double in jjCf.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    internal interface qVjf
    {
        [NotNull]
        qVjf Rj59([NotNull] qVjf other);
        [NotNull]
        qVjf Mj5U([NotNull] qVjf other);
        [NotNull]
        qVjf Bj5F([NotNull] qVjf other);
        int Ij5T();
        [NotNull]
        qVjf Sj50();
        /// <summary>
        /// The value is typed object and marked NotNull, so any value other than null compiles
        /// here.
        /// </summary>
        int Aj56([NotNull] object value);
        double JuAY();
    }

    internal interface VVjk
    {
        void Dj53(XV3n p0);
        [System.Runtime.CompilerServices.SpecialName]
        Phhn e();
    }

    internal interface jVQG
    {
        void qjCa(Cqsf p0);
        void cjCD(rAp6 p0);
        void QjC8(rAp6 p0);
        [System.Runtime.CompilerServices.SpecialName]
        bool n0();
        rAp6 yjCI();
        void jjCf(rAp6 p0, double p1);
    }
}
