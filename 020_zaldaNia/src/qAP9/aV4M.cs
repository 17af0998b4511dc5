namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface aV4M
    {
        double PjEX([Ohps] dq4m candidate);
    }
}
