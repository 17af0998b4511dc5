namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface UqAo
    {
        void qjrj([Ohps] LqyC graph, [Ohps] TVhJ layers, [Ohps] pVhg ldp);
    }

    public interface NlHg
    {
        [Nhpn]
        fhpl sjeu([Ohps] eAYX nodeLayout, double p1, double p2, double p3, double p4);
    }
}
