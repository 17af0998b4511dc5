/*
 * Enum with a single value, Page, which is explicitly set to one.
 */
namespace zxGs
{
    public enum PageScope
    {
        Page = 1,
    }
}
