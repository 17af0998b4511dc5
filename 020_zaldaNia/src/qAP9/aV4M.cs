/*
 * aV4M maps a dq4m candidate marked NotNull to a double.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface aV4M
    {
        double PjEX([NotNull] dq4m candidate);
    }
}
