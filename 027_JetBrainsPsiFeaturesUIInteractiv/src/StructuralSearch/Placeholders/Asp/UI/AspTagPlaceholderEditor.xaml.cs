/*
 * WPF code-behind for the ASP tag placeholder editor. It binds the form to the placeholder and
 * hosts a completion-based type picker. The picker starts from the placeholder's control type and
 * offers project types for the ASP language. Each text change is written straight back to the
 * placeholder's ControlType.
 */
using System.Drawing;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Feature.Services.Asp.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;
using JetBrains.MelbeTra.Psi.Asp;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders.Asp.UI
{
	public partial class AspTagPlaceholderEditor
	{
		public AspTagPlaceholderEditor(Lifetime lifetime, ISolution solution, AspTagPlaceholder placeholder,
		  AspLanguage aspLanguage)
		{
			// DataContext is set before InitializeComponent, so the XAML bindings see the
			// placeholder from the start.
			DataContext = placeholder;
			InitializeComponent();

			var typePicker = new CompletionPickerEdit(solution.GetComponent<CompletionPickerEditComponents>(), solution) { Size = new Size(218, 20) }; 
			// A null control type shows as empty text.
			typePicker.Text.Value = placeholder.ControlType ?? "";
			typePicker.Settings.Value =
				TypeChooser.CreateSettings(lifetime, solution, LibrariesFlag.Project, aspLanguage, solution.GetComponent<Application.Threading.IShellLocks>(), Shell.Instance.GetComponent<Application.UI.PopupLayout.IMainWindowPopupWindowContext>());
			// Each text change overwrites ControlType at once; the editor has no separate apply
			// step.
			typePicker.TextChanged += (sender, args) => placeholder.ControlType = typePicker.Text.Value;

		    var typePickerControl = new EitherControl(typePicker);
			TypePickerHolder.Content = typePickerControl;
		}
	}
}
