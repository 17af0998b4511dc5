/*
 * Plain enumerations with no explicit values and no attributes. Each member's underlying int is
 * therefore its zero-based place in the list, and each type's default value, including that of an
 * unset field, is its first member. Inserting, removing or reordering a member shifts the number
 * of every member after it, so any code that stores or casts these values as ints would then see
 * different names.
 */
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// HIDDEN is 0 and UP_TO_DATE is 6, so default(DaemonStateEnum) is HIDDEN.
	/// </summary>
	public enum DaemonStateEnum
	{
		HIDDEN,
		UNSUPPORTED,
		DISABLED,
		INVALIDATED,
		IN_PROGRESS_LOCAL,
		IN_PROGRESS_GLOBAL,
		UP_TO_DATE
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// Unknown (0) and None (1) are separate members, and a zero-initialized GotoKind is Unknown,
	/// not None.
	/// </summary>
	public enum GotoKind
	{
		Unknown,
		None,
		GotoType,
		GotoSymbol,
		SearchEverywhere,
		FileMember,
		Exception
	}
}
namespace JetBrains.Rider.Model
{
	public enum FocusBehaviour
	{
		Soft,
		SoftWhenEmpty,
		Hard
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// Show is 0, so a default ShouldBeShown value means Show.
	/// </summary>
	public enum ShouldBeShown
	{
		Show,
		DoNotShow
	}
}
namespace JetBrains.Rider.Model
{
	public enum RiderBrowseMode
	{
		None,
		Declaration,
		TypeDeclaration,
		Implementation
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// Ready is the only member and has value 0, so a default value is already Ready.
	/// </summary>
	public enum ActionExecuteSyncHandshakeResult
	{
		Ready
	}
}
namespace JetBrains.Rider.Model
{
	public enum SessionState
	{
		FullItemsPrepared,
		ReturnedNull
	}
}
namespace JetBrains.Rider.Model
{
	public enum ScrollKind
	{
		Center,
		UpperHalf,
		LowerHalf,
		Smart,
		Relative
	}
}
namespace JetBrains.Rider.Model
{
	public enum CompletionMode
	{
		Basic,
		Smart,
		Import
	}
}
namespace JetBrains.Rider.Model
{
	public enum IconNodeType
	{
		Result,
		Composition,
		ImageSource,
		Shell,
		Rotated,
		Color
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// The values are 0, 1 and 2, not character codes: (char)LineSeparators.LF is '\0', not '\n'.
	/// </summary>
	public enum LineSeparators
	{
		LF,
		CR,
		CRLF
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// HasErrors is 0, so an unset BuildResultKind reads as HasErrors rather than Successful.
	/// </summary>
	public enum BuildResultKind
	{
		HasErrors,
		HasWarnings,
		Successful,
		Canceled,
		Crashed
	}
}
namespace JetBrains.Rider.Model
{
	public enum ProjectType
	{
		CSharp,
		VBasic,
		VCX,
		WebSite,
		WebApplication
	}
}
namespace JetBrains.Rider.Model
{
	public enum GatewayState
	{
		BothSides,
		ClosedToBackend,
		SyncFromBackend
	}
}
namespace JetBrains.Rider.Model
{
	public enum SolutionAnalysisAction
	{
		ReanalyzeAll,
		GotoPrevious,
		GotoNext
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdSolutionState
	{
		Loading,
		Reloading,
		Ready
	}
}
namespace JetBrains.Rider.Model
{
	public enum LookAndFeelTheme
	{
		Darcula,
		IntelliJ,
		Windows
	}
}
namespace JetBrains.Rider.Model
{
	public enum TodoIconStyle
	{
		None,
		Edit,
		Error,
		Info,
		Question,
		Warning
	}
}
namespace JetBrains.Rider.Model
{
	public enum BuildMessageKind
	{
		Error,
		Warning,
		Message
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdUsageKind
	{
		Target,
		ReadUsage,
		WriteUsage,
		Navigation,
		Other
	}
}
namespace JetBrains.Rider.Model
{
	public enum ProjectModelTaskResultKind
	{
		Complete,
		Error
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// SUCCESS is 0, so a default RdMakeWritableResultKind is SUCCESS.
	/// </summary>
	public enum RdMakeWritableResultKind
	{
		SUCCESS,
		FAILURE
	}
}
namespace JetBrains.Rider.Model
{
	public enum ProjectOutputType
	{
		Exe,
		Dll,
		Other,
		DotNetCore
	}
}
namespace JetBrains.Rider.Model
{
	public enum ReferenceItemKind
	{
		SystemLibrary,
		CustomLibrary,
		ProjectReference,
		BadResult
	}
}
namespace JetBrains.Rider.Model
{
	public enum ProjectModelDumpFlags
	{
		Structure,
		Full
	}
}
namespace JetBrains.Rider.Model
{
	public enum ErrorStripeIndicatorStateEnum
	{
		HIDDEN,
		OFF,
		INVALID,
		WORKING,
		ON
	}
}
namespace JetBrains.Rider.Model
{
	public enum AssertMode
	{
		Relaxed,
		ThrowAssert
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// Loading is 0 and Ready is 7, the last of eight members.
	/// </summary>
	public enum RdProjectState
	{
		Loading,
		Reloading,
		Unloading,
		RestoringPackages,
		WithMissingPackages,
		WithErrors,
		WithWarnings,
		Ready
	}
}
namespace JetBrains.Rider.Model
{
	public enum EffectStyle
	{
		None,
		StraightUnderline,
		WeavyUnderline,
		StrikeOut
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdUnloadProjectState
	{
		LoadFailed,
		Unloaded,
		Reloading
	}
}
namespace JetBrains.Rider.Model
{
	public enum BuildOperationKind
	{
		Build,
		Rebuild,
		Clean
	}
}
namespace JetBrains.Rider.Model
{
	public enum RunnableProjectKind
	{
		None,
		Console,
		DotNetCore,
		Web
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// None is 0 and Running is 8, and Unknown is a separate member with value 1.
	/// </summary>
	public enum RdUnitTestStatus
	{
		None,
		Unknown,
		Inconclusive,
		Ignored,
		Success,
		Failed,
		Aborted,
		Pending,
		Running
	}
}
namespace JetBrains.Rider.Model
{
	public enum BuildEventKind
	{
		Error,
		Warning
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdProjectReferenceType
	{
		Regular,
		Shared
	}
}
namespace JetBrains.Rider.Model
{
	/// <summary>
	/// Without a Flags attribute the values run from 0 to 4 in sequence, so combining them with |
	/// gives another member's name: Bold | Italic is 1 | 2 = 3, which is Underline.
	/// </summary>
	public enum FontStyle
	{
		Regular,
		Bold,
		Italic,
		Underline,
		Strikeout
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdNuGetVersionConstraints
	{
		None,
		ExactMajor,
		ExactMinor,
		ExactPatch,
		ExactRelease
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdNuGetDependencyBehavior
	{
		Ignore,
		Lowest,
		HighestPatch,
		HighestMinor,
		Highest
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdDependencyType
	{
		Dependency,
		Reference,
		Error
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdNuGetFileConflictAction
	{
		Prompt,
		IgnoreAll,
		OverwriteAll
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdDeltaType
	{
		Created,
		Deleted,
		Changed
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdSpecialPathKind
	{
		File,
		Folder
	}
}
namespace JetBrains.Rider.Model
{
	public enum RdNuGetLogLevel
	{
		Exception,
		Error,
		FileConflict,
		Info,
		ProjectSystem,
		Warning,
		Debug,
		General,
		RiderError
	}
}
