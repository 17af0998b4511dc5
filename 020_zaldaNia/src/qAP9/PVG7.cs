/*
 * Declares an empty internal class whose only member is a parameterless constructor.
 */
namespace qAP9
{
    internal class PVG7
    {
        public PVG7()
        {
        }
    }
}
