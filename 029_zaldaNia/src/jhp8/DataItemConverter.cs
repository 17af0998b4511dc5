/*
 * Delegate that turns a data item into a result, with the result marked CanBeNull. The input
 * parameter is contravariant and the result is covariant.
 */
namespace jhp8
{
	[CanBeNull]
	public delegate TResult DataItemConverter<in TDataItem, out TResult>([Lh03] TDataItem dataItem);
}
