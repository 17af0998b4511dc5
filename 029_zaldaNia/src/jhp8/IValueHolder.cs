/*
 * Internal holder exposing a readable and writable Value.
 */
namespace jhp8
{
	internal interface IValueHolder : WhKi
	{
		tGdT Value { get; set; }
	}
}
