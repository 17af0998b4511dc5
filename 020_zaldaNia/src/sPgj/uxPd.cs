/*
 * An int enum with Top -1, Center 0 and Bottom 1, so Center is the default and the other two lie
 * symmetrically around it.
 */
namespace sPgj
{
	public enum uxPd
	{
		Top = -1,
		Center = 0,
		Bottom = 1
	}
}
