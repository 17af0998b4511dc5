/*
 * Enumerations for refactoring options. Every member gets its implicit zero-based value, and each
 * type defaults to its first member.
 */
namespace JetBrains.Rider.Model.Refactorings
{
	public enum ChangeSignatureModifierModel
	{
		None,
		Ref,
		Out,
		Params,
		Optional
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	public enum ChangeSignatureState
	{
		Normal,
		Added,
		Removed
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	public enum ExtractMethodKind
	{
		Method,
		Property,
		ChainedConstructor
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	/// <summary>
	/// Checked is 0, so a default CheckboxState is Checked, not Unchecked.
	/// </summary>
	public enum CheckboxState
	{
		Checked,
		Unchecked,
		PartiallyChecked
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	/// <summary>
	/// validationPassed is 0, so an unset ValidationStates reads as passed.
	/// </summary>
	public enum ValidationStates
	{
		validationPassed,
		validationWarning,
		validationError
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	public enum DefaultParameterSelection
	{
		NonCompilable,
		DefaultValue,
		UniqueValue,
		CreateLocal,
		SpecifyValue,
		ResolveByTool
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	/// <summary>
	/// The visibility enums number their members differently. ExtractMethodVisibility.Internal is
	/// 2, and casting that int to IntroduceFieldVisibility gives ProtectedOrInternal, while the
	/// same 2 in MoveStaticMemberVisibility is Private.
	/// </summary>
	public enum ExtractMethodVisibility
	{
		Private,
		Protected,
		Internal,
		Public
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	public enum MakeStaticOption
	{
		NoParameters,
		AddThis,
		AddParams
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	/// <summary>
	/// AsIs takes value 0 and is the default, which pushes Public to 1 here.
	/// </summary>
	public enum MoveStaticMemberVisibility
	{
		AsIs,
		Public,
		Private,
		Protected,
		Internal,
		ProtectedInternal
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	public enum SafeDeleteReplaceTypeUsagesEnum
	{
		None,
		Inheritor,
		Base
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	public enum SafeDeleteOverridableMemberEnum
	{
		All,
		Inheritors,
		Single
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	public enum IntroduceFieldTypeEnum
	{
		Member,
		Initializer,
		Constructor,
		Constant
	}
}
namespace JetBrains.Rider.Model.Refactorings
{
	public enum IntroduceFieldVisibility
	{
		Private,
		Protected,
		ProtectedOrInternal,
		Internal,
		Public
	}
}
