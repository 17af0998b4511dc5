/*
 * ContextKey's values 0 to 4 are the ints that ContextPair writes for its Key.
 */
namespace JetBrains.Rider.Model.UiContext
{
	public enum ContextKey
	{
		Caret,
		Selection,
		Focus,
		TextControl,
		Document
	}
}
