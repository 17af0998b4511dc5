/*
 * Key-value pair whose value can be replaced through SetValue, which returns an object.
 */
namespace zaldaNia.jalsaTro.Util
{
	public interface IMapEntry
	{
		object Key{get;}

		object Value{get;}

		object SetValue( object value);
	}
}
