/*
 * flHX has two wjag and two Cja5 overloads, one taking a node with a gAYd and one taking an edge
 * with a PAYe. Its four Cjao overloads return a gAYd or PAYe from an nhmK box, optionally with a
 * uq4l or DqSw model. The edge form with a model also takes a YlRY descriptor that may be null.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface flHX
    {
        void wjag([NotNull] rAp6 node, [NotNull] gAYd labelLayout);
        void Cja5([NotNull] rAp6 node, [NotNull] gAYd labelLayout);
        [NotNull]
        gAYd Cjao([NotNull] rAp6 node, [NotNull] nhmK orientedBox);
        [NotNull]
        gAYd Cjao([NotNull] rAp6 node, [NotNull] nhmK orientedBox, [NotNull] uq4l model);
        void wjag([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] PAYe labelLayout);
        void Cja5([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] PAYe labelLayout);
        [NotNull]
        PAYe Cjao([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] nhmK orientedBox);
        [NotNull]
        PAYe Cjao([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] nhmK orientedBox, [NotNull] DqSw model, [CanBeNull] YlRY descriptor);
    }
}
