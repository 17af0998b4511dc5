/*
 * Pairs a viewer control with a lasso selection input mode and exposes that mode's current
 * selection shape as a read-only property.
 */
namespace belsaLix.Options
{
	public class LassoSelectionInputModeWrapper
		: InputModeWrapper
	{
		private readonly zaldaNia.Controls.Input.LassoSelectionInputMode lassoSelectionInputMode;
	
		[NotNull]
		public SelectionShape CurrentSelection
		{
			// Read from the wrapped mode on every access; the wrapper keeps no selection of its
			// own.
			get { return lassoSelectionInputMode.CurrentSelection; }
		}
	
		internal LassoSelectionInputModeWrapper([NotNull] ViewerControl control, zaldaNia.Controls.Input.LassoSelectionInputMode inputMode) : base(control)
		{
			lassoSelectionInputMode = inputMode;
		}	
	}
}
