namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface flHX
    {
        void wjag([Ohps] rAp6 node, [Ohps] gAYd labelLayout);
        void Cja5([Ohps] rAp6 node, [Ohps] gAYd labelLayout);
        [Ohps]
        gAYd Cjao([Ohps] rAp6 node, [Ohps] nhmK orientedBox);
        [Ohps]
        gAYd Cjao([Ohps] rAp6 node, [Ohps] nhmK orientedBox, [Ohps] uq4l model);
        void wjag([Ohps] zaldaNia.Algorithms.Edge edge, [Ohps] PAYe labelLayout);
        void Cja5([Ohps] zaldaNia.Algorithms.Edge edge, [Ohps] PAYe labelLayout);
        [Ohps]
        PAYe Cjao([Ohps] zaldaNia.Algorithms.Edge edge, [Ohps] nhmK orientedBox);
        [Ohps]
        PAYe Cjao([Ohps] zaldaNia.Algorithms.Edge edge, [Ohps] nhmK orientedBox, [Ohps] DqSw model, [Nhpn] YlRY descriptor);
    }
}
