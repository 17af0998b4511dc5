/*
 * qVPl and WVYw declare parameterless void methods next to methods marked SpecialName. WVYw is
 * public and is the base of fqJR, gqJh and iVYf in the same namespace.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    internal interface qVPl
    {
        [System.Runtime.CompilerServices.SpecialName]
        void d4(XV3n p0);
        [System.Runtime.CompilerServices.SpecialName]
        void d5(jVb7 p0);
        [System.Runtime.CompilerServices.SpecialName]
        void d6(int p0);
        void vj5j();
        [System.Runtime.CompilerServices.SpecialName]
        XV3n d7();
        void Hj5Y();
    }

    /// <summary>
    /// fqJR and gqJh each add qjnW and RjnX on top of this interface, and OVrF returns a gqJh.
    /// </summary>
    public interface WVYw
    {
        [System.Runtime.CompilerServices.SpecialName]
        bool vj5N();
        void fj57();
        void pj5k();
        void nj5c();
        void wj5d();
    }
}
