/*
 * Gives the relative insertion position; After is the zero value, so default(InsertionOrder) means
 * After.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	public enum InsertionOrder {
		Before = 1,
		After = 0
	}
}
