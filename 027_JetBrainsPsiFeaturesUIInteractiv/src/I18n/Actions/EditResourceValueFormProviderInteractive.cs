/*
 * Supplies the interactive way to edit a resource value: Show opens a ResourceEditorForm for the
 * given resource element as a modal dialog. It hands the form the injected branding and UI task
 * executor, and owns the dialog by whatever window TryGetActiveWindow returns.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Progress;
using JetBrains.MelbeTra.I18n.Services.Actions;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.PsiFeatures.UIInteractive.Features.I18n.Actions
{
  [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class EditResourceValueFormProviderInteractive : EditResourceValueFormProviderStub
  {
    readonly IWindowBranding myBranding;
    readonly IMainWindow myMainWindow;
    readonly UITaskExecutor myUITaskExecutor;

    public EditResourceValueFormProviderInteractive(IMainWindow mainWindow, IWindowBranding branding, UITaskExecutor uiTaskExecutor)
    {
      myMainWindow = mainWindow;
      myBranding = branding;
      myUITaskExecutor = uiTaskExecutor;
    }

    public override void Show(IResourceItemDeclaredElement element)
    {
      // The using block disposes the form once the modal dialog returns, even if it throws, so
      // each call builds a fresh form.
      using (var resourceEditorForm = new ResourceEditorForm(element, myBranding, myUITaskExecutor))
        resourceEditorForm.ShowDialog(myMainWindow.TryGetActiveWindow());
    }
  }
}
