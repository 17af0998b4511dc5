/*
 * String keys for creation properties; every value is its constant name prefixed with
 * CreationPropertyKeys., except PortLocationModelParameter, which keeps the same full text after
 * the prefix.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser
{
    public static class CreationPropertyNames
    {
        public const string IsGroupNode = "CreationPropertyKeys.IsGroupNode";
        public const string Labels = "CreationPropertyKeys.Labels";
        public const string Layout = "CreationPropertyKeys.Layout";
        public const string Style = "CreationPropertyKeys.Style";
        public const string Tag = "CreationPropertyKeys.Tag";
        public const string Bends = "CreationPropertyKeys.Bends";
        public const string PortLocationModelParameter = "CreationPropertyKeys.PortLocationModelParameter";
    }
}
