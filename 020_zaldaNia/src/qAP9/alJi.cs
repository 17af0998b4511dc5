/*
 * alJi declares a single method marked SpecialName that returns an int.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface alJi
    {
        [System.Runtime.CompilerServices.SpecialName]
        int pYYE();
    }
}
