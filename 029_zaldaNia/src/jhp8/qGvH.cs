/*
 * Internal callback receiving an old and a new value.
 */
namespace jhp8
{
	internal delegate void ValueChangedHandler(iG0K oldValue, iG0K newValue);
}
