namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// A row of a table: a stripe that the table creates, nests and lays out one below the other.
	/// </summary>
	public interface IRow : IStripe
	{
	}
}
