/*
 * Sign-coded values: Min is -1, Any is 0 and Max is 1, so Any is the default.
 */
using System;using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
    public enum CoordinateExtreme:sbyte{Min=unchecked((sbyte)-1),Max=0x1,Any=0x0}

}
