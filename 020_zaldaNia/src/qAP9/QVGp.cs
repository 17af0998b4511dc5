/*
 * Declares an empty internal class whose only member is a parameterless constructor.
 */
namespace qAP9
{
    internal class QVGp
    {
        public QVGp()
        {
        }
    }
}
