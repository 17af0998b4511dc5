/*
 * UVXA has one method, with no parameters. hVU3 extends xVYl. clui has a single member, Center,
 * whose value is 2.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    internal interface UVXA
    {
        void TjWg();
    }

    internal interface hVU3 : xVYl
    {
        [System.Runtime.CompilerServices.SpecialName]
        void fz(kVFp p0);
    }

    public enum clui : sbyte
    {
        Center = 2
    }
}
