/*
 * Ordering values for handlers, running from int.MinValue to int.MaxValue, with steps of 10
 * between the middle levels.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser
{
    public enum HandlerPrecedence
    {
        First = -2147483648,
        BeforeOwner = -20,
        BeforeChildren = -10,
        Default = 0,
        AfterChildren = 10,
        AfterOwner = 20,
        Last = 0x7fffffff
    }
}
