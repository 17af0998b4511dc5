/*
 * Declares a signed-byte enumeration with four consecutive values, Normal through Mixed, numbered
 * 0 to 3.
 */
namespace qAP9{
    public enum Ildl : sbyte
    {
        Normal = 0,
        Uniform = 1,
        Box = 2,
        Mixed = 3
    }
}
