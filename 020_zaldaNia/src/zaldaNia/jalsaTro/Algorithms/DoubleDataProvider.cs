namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// A data provider whose values can also be set: the node and edge maps that a graph creates, and the
	/// maps that the algorithms register on a graph under a data provider key.
	/// </summary>
	public interface DoubleDataProvider : IDataAccessor, IDataWriter
	{
	}
}
