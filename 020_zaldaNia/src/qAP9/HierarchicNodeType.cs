/*
 * Declares an sbyte enum of node kinds with explicit values: Normal 0, Label 4 and Group 5.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public enum HierarchicNodeType : sbyte
    {
        Normal = 0,
        Group = 5,
        Label = 4
    }
}
