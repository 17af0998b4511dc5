/*
 * Only the values 2 and 3 exist, so default(SequenceStrategy) names no member.
 */
namespace zaldaNia.jalsaTro.Layout.Partial {
	public enum SequenceStrategy : sbyte {
		Barycenter = 2,
		FromSketch = 3
	}
}
