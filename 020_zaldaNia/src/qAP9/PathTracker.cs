namespace qAP9
{
    using zaldaNia.Algorithms;

    internal interface qVjf
    {
        [Ohps]
        qVjf Rj59([Ohps] qVjf other);
        [Ohps]
        qVjf Mj5U([Ohps] qVjf other);
        [Ohps]
        qVjf Bj5F([Ohps] qVjf other);
        int Ij5T();
        [Ohps]
        qVjf Sj50();
        int Aj56([Ohps] object value);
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
