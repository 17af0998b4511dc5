/*
 * Declares TooltipType with ERROR as 0 and INFO as 1.
 */
namespace JetBrains.Rider.Model.Tooltips
{
	public enum TooltipType
	{
		ERROR,
		INFO
	}
}
