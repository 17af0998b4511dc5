namespace qAP9
{
    using zaldaNia.Algorithms;

    public enum KlD9 : sbyte
    {
        Normal = 0,
        Group = 5,
        Label = 4
    }
}
