/*
 * Three-valued setting with Never as 0, the value a field of this type has until it is assigned.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
    public enum PortSharingMode
	{
		Never = 0,
		Union = 1,
		Always = 2,
	} // End PortSharingMode
}
