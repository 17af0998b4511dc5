/*
 * Exposes one read-only Id, typed as object.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage {
	public interface IIdentified {
		object Id { get; }
	}
}
