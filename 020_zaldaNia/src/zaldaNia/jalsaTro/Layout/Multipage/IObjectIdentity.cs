/*
 * A single read-only Id typed as object, the same shape as IIdentified.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage {
	public interface IObjectIdentity {
		object Id { get; }
	}
}
