/*
 * Two sequencing modes whose values start at 2: Barycenter is 2 and FromSketch is 3.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialSequencingMode : sbyte
	{
		Barycenter = 2,
		FromSketch
	}
}
