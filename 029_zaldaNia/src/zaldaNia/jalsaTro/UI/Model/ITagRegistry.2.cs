using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Stores one value map per tag object, with optional metadata; a tag with nothing registered
	/// yields null from both getters.
	/// </summary>
	public interface ITagRegistry
	{
		/// <summary>
		/// Returns an <see cref="IValueMap{K,V}"/> for the given key.
		/// </summary>
		[CanBeNull]
		IValueMap<K, V> GetMapper<K, V>([NotNull] object tag);

		/// <summary>
		/// Registers a mapper for the given key.
		/// </summary>
		void SetMapper<K, V>([NotNull] object tag, [NotNull] IValueMap<K, V> mapper);

		/// <summary>
		/// Unregisters a mapper for the given key.
		/// </summary>
		/// <param name="tag">the key</param>
		void Unregister([NotNull] object tag);

		/// <summary>
		/// Gets the registered tags.
		/// </summary>
		[NotNull]
		System.Collections.Generic.IEnumerable<object> RegisteredTags { get; }

		/// <summary>
		/// Gets the registered metadata for a given tag.
		/// </summary>
		/// <param name="tag">the tag</param>
		[CanBeNull]
		ITagMetadata GetMetadata([NotNull] object tag);

		/// <summary>
		/// Describes the key and value types for a tag's map; stored separately from the map
		/// itself.
		/// </summary>
		void SetMetadata([NotNull] object tag, [NotNull] ITagMetadata metadata);
	}
}
