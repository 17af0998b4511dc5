/*
 * Top -1, Center 0 and Bottom 1, symmetric around zero.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
	public enum VerticalAlignment
	{
		Top = -1,
		Center,
		Bottom = 1
	}
}
