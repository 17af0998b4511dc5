/*
 * Declares thirteen small enums in qAP9 whose members are Straight, Orthogonal, Horizontal or
 * Mixed. The same member name holds different numbers in different enums: Orthogonal is 1 in pluQ,
 * 0 in EdgeRouteStyle and 3 in OlQT, so a value cannot be cast from one enum to another.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public enum pluQ : int
    {
        Straight = 0,
        Orthogonal = 1
    }

    /// <summary>
    /// Straight is 2 here but 0 in pluQ, so casting cluz.Straight to pluQ gives 2, which names no
    /// pluQ member.
    /// </summary>
    public enum cluz : sbyte
    {
        Orthogonal = 1,
        Straight = 2
    }

    public enum Ol33 : int
    {
        Orthogonal = 1
    }

    public enum bhlY : int
    {
        Straight = 0
    }

    public enum Rhl3 : int
    {
        Straight = 0
    }

    public enum EdgeRouteStyle : sbyte
    {
        Orthogonal = 0
    }

    public enum alDJ : sbyte
    {
        Orthogonal = 0
    }

    public enum NlFB : sbyte
    {
        Orthogonal = 0
    }

    public enum NodeLabelingPolicy : sbyte
    {
        Horizontal = 2
    }

    public enum EdgeRoutingStrategy : sbyte
    {
        Orthogonal = 0
    }

    public enum Olie : sbyte
    {
        Straight = 0
    }

    public enum OlQT : sbyte
    {
        Orthogonal = 3
    }

    public enum MqzD : sbyte
    {
        Mixed = 2
    }
}
