/*
 * Declares a label box that exposes Box, OrientedBox and settable user data.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface ILayoutBox{
		zaldaNia.jalsaTro.Algorithms.Geometry.cnprtoorkn Box{get;}
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle OrientedBox{get;}
		object UserData{get;set;}

	}

}
