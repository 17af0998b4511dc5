/*
 * Builds WPF PropertyMetadata from a default value, a change callback and a coerce callback.
 */
using System.Windows;

namespace zxGs;

internal static class PropertyMetadataFactory
{
	public static PropertyMetadata Create(
		object defaultValue,
		PropertyChangedCallback changedCallback,
		CoerceValueCallback coerceCallback)
	{
		return new PropertyMetadata(defaultValue, changedCallback, coerceCallback);
	}
}
