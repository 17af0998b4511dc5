/*
 * Label geometry as a YRectangle box and an oriented box, plus a settable owner object.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using Box=zaldaNia.jalsaTro.Algorithms.Geometry.YRectangle;
using Rectangle=zaldaNia.jalsaTro.Algorithms.Geometry.YRectangle;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout
{
	public interface ILayoutLabel
	{
		zaldaNia.jalsaTro.Algorithms.Geometry.YRectangle Box
		{ get; }
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle OrientedBox
		{ get; }
		Object Owner
		{ get;set; }
	}
}
