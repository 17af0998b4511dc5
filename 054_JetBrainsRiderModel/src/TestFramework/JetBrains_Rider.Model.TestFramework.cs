/*
 * Declares BackendActivitiesKind, whose three members take the values 0 to 2 in declaration order.
 */
namespace JetBrains.Rider.Model.TestFramework
{
	public enum BackendActivitiesKind
	{
		InsertTextInFocusedTextControl,
		ChangeFocusedTextControlAndCaret,
		ChangeSettings
	}
}
