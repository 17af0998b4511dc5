/*
 * Three ordering values for writers: before children, default, and after children.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer
{
    public enum WriterPrecedence
    {
        BeforeChildren = -10,
        Default = 0,
        AfterChildren = 10
    }
}
