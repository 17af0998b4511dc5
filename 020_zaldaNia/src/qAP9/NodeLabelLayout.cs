namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface mlJP
    {
        rAp6 iYYu(RlJN p0, qqOh p1, object p2);
        rAp6 iYY3(RlJN p0, object p1);
        rAp6 qjrx(RlJN p0, object p1);
        zaldaNia.Algorithms.Edge LYYY(RlJN p0, rAp6 p1, rAp6 p2, object p3, bool p4);
        zaldaNia.Algorithms.Edge wYYO(RlJN p0, rAp6 p1, rAp6 p2, object p3);
        zaldaNia.Algorithms.Edge XYY1(RlJN p0, rAp6 p1, rAp6 p2, object p3, object p4);
    }

    public interface hlJ2
    {
        [Nhpn]
        alJi vYYU([Nhpn] rAp6 node);
        [Nhpn]
        wlJE wYhr([Nhpn] zaldaNia.Algorithms.Edge edge);
        [Nhpn]
        alJM YYYF([Nhpn] gAYd nodeLabelLayout);
        [Nhpn]
        HlJe MYYT([Nhpn] PAYe edgeLabelLayout);
    }
}
