/*
 * Callback that receives a context, a TextEditorInputMode and an HhBW label.
 */
using zaldaNia.Controls.Input;
namespace jhp8
{
	public delegate void cGEy([Lh03] qhNH context, [Lh03] TextEditorInputMode mode, [Lh03] HhBW label);
}
