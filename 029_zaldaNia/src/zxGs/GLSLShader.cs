/*
 * Callback signature for label text editing that receives the context, the text editor input mode
 * and the label.
 */
namespace zxGs
{
    public delegate void LabelTextEditingHandler([Fxfb] ex9E context, [Fxfb] zaldaNia.Controls.Input.TextEditorInputMode mode, [Fxfb] sxyv label);
}
