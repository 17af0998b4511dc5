/*
 * Enumerations for message boxes, notification entries and highlighter settings. None sets
 * explicit values, so each member's int is its position and each type's default is its first
 * member.
 */
namespace JetBrains.Rider.Model.Notifications
{
	public enum RdMessageBoxType
	{
		OK,
		YESNO,
		OKCANCEL
	}
}
namespace JetBrains.Rider.Model.Notifications
{
	public enum RdNotificationEntryType
	{
		ERROR,
		WARN,
		INFO
	}
}
namespace JetBrains.Rider.Model.Notifications
{
	/// <summary>
	/// OK is 3 here while RdMessageBoxType.OK is 0, so casting between the two enums by int does
	/// not keep the OK name.
	/// </summary>
	public enum RdMessageBoxResponse
	{
		YES,
		NO,
		CANCEL,
		OK
	}
}
namespace JetBrains.Rider.Model.HighlighterRegistration
{
	public enum RiderDisplayPriority
	{
		GENERAL_SETTINGS,
		COMMON_SETTINGS,
		CODE_SETTINGS,
		KEY_LANGUAGE_SETTINGS,
		LANGUAGE_SETTINGS,
		OTHER_SETTINGS
	}
}
namespace JetBrains.Rider.Model.HighlighterRegistration
{
	public enum IdeaEffectType
	{
		LINE_UNDERSCORE,
		WAVE_UNDERSCORE,
		BOXED,
		STRIKEOUT,
		BOLD_LINE_UNDERSCORE,
		BOLD_DOTTED_LINE
	}
}
namespace JetBrains.Rider.Model.HighlighterRegistration
{
	public enum RiderKnownColorsSchemeModels
	{
		Default,
		Darcula,
		MelbeTraLight,
		MelbeTraDark,
		VisualStudioLight,
		VisualStudioDark
	}
}
namespace JetBrains.Rider.Model.HighlighterRegistration
{
	/// <summary>
	/// INVALID_SEVERITY is 0 and so is the default of the type, and ERROR is 6.
	/// </summary>
	public enum MelbeTraSeverity
	{
		INVALID_SEVERITY,
		DO_NOT_SHOW,
		INFO,
		HINT,
		SUGGESTION,
		WARNING,
		ERROR
	}
}
