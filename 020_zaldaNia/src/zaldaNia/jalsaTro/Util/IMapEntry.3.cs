/*
 * A key-value pair with a read-only Key and Value; SetValue takes a new value and returns an
 * object.
 */
namespace zaldaNia.jalsaTro.Util
{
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

		object SetValue(object value);
	}
}
