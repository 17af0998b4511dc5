/*
 * Enumerates four layout orientations, with BottomToTop as 2 and RightToLeft as 3.
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum LayoutOrientation:sbyte{
		TopToBottom=0,
		LeftToRight=1,
		RightToLeft=3,
		BottomToTop=2
	}

}
