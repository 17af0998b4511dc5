namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface OVrF
    {
        [Ohps]
        gqJh BjW4([Ohps] zaldaNia.Algorithms.Graph graph);
    }
}
