using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Finds or adds the label that the <see cref="TextEditorInputMode"/> edits for an item, and sets the editor up for it
	/// (an item's label editing helper, as its lookup decorators name it; <see cref="LabelCreationMode"/> is the default).
	/// </summary>
	public interface ILabelEditor
	{
		bool TryGetLabel([NotNull] IInputModeContext inputModeContext, out ILabel label);
		bool AddLabel([NotNull] IInputModeContext inputModeContext, out ILabel label);
		void ConfigureTextEditor([NotNull] IInputModeContext context, [NotNull] TextEditorInputMode mode, [NotNull] ILabel label);
	}
}
