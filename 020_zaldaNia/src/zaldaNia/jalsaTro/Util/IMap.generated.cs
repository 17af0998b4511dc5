namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// This interface specifies a key-value pair.
	/// </summary>
	public interface IMapEntry
	{
		object Key
		{
			get;
		}
		object Value
		{
			get;
		}
		/// <summary>
		/// Replaces the value and returns an object.
		/// </summary>
		object SetValue(object value);
	}
}
