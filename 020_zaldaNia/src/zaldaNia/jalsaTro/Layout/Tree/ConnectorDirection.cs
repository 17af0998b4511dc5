/*
 * None is -2 and Any is -1, so North through West take the values 0 to 3.
 */
namespace zaldaNia.jalsaTro.Layout.Tree {
    public enum ConnectorDirection:sbyte{None=unchecked((sbyte)-2),Any,North,East,South,West}
}
