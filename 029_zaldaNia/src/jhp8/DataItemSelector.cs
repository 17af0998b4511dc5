/*
 * A delegate type that maps a single data item of a contravariant type to an object.
 */
namespace jhp8
{
	[Lh03]
	public delegate object DataItemSelector<in TDataItem>([Lh03] TDataItem dataItem);
}
