/*
 * Builds the control that edits an ASP tag placeholder. The placeholder is both the data context
 * for the markup bindings and the target of a completion picker for its control type. The picker
 * starts with the current ControlType and offers types through TypeChooser settings for the ASP
 * language, covering solution and library types.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Feature.Services.Asp.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;
using JetBrains.MelbeTra.Psi.Asp;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.UI.CrossFramework;

namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Asp.UI
{
  public partial class AspTagPlaceholderEditor
  {
    public AspTagPlaceholderEditor(Lifetime lifetime, ISolution solution, AspTagPlaceholder placeholder, AspLanguage aspLanguage)
    {
      DataContext = placeholder;
      InitializeComponent();
      var components = solution.GetComponent<CompletionPickerEditComponents>();
      var typePicker = new CompletionPickerEdit(components, solution)
      {
        Size = new System.Drawing.Size(218, 20),
        Text = {Value = placeholder.ControlType ?? ""},
        Settings = {Value = TypeChooser.CreateSettings(lifetime, solution, LibrariesFlag.SolutionAndLibraries, aspLanguage, solution.GetComponent<IShellLocks>(), Shell.Instance.GetComponent<IMainWindowPopupWindowContext>())}
      };

      // Every text change, including partial typing, is written straight into the placeholder;
      // nothing waits for a confirm step.
      typePicker.TextChanged += (sender, args) => { placeholder.ControlType = typePicker.Text.Value; };
      // The picker is wrapped in an EitherControl before it goes into TypePickerHolder.
      var editControl = new EitherControl(typePicker);
      TypePickerHolder.Content = editControl;
    }
  }
}
