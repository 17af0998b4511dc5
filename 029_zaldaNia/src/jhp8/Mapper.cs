/*
 * Maps a key to a value, which may be null.
 */
namespace jhp8
{
	[CanBeNull]
	public delegate TValue Mapper<TKey, TValue>([Lh03] TKey key);
}
