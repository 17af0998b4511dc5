namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// A collection that holds each element once.
	/// </summary>
	public interface ISet : ICollection
	{
	}
}
