/*
 * Three-state validity read through IPortCandidate.Validity; Valid is 0, the default value.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
    public enum CandidateValidity
    {
        Valid = 0,
        Invalid = 1,
        Dynamic = 2,
    }
}
