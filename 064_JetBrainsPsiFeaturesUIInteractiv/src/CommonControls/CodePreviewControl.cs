/*
 * Shows a read-only, syntax-highlighted preview of code text held in a presentation model. The
 * file type is looked up from the model's language name and used to find a highlighting service.
 * An empty in-memory document under a random name is then hosted in a text control inside a dummy
 * window frame. For the frame's lifetime, each value of the model's Text is written into the
 * document, so the preview follows the model. The text control is disposed when the view lifetime
 * ends.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.TextControl;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  [View]
  public class CodePreviewControl : ViewControl<RdCodePreviewPresentation>
  {
    protected override System.Windows.UIElement OnRenderView(Lifetime lifetime, RdCodePreviewPresentation automation)
    {
      var stackPanel = new System.Windows.Controls.Grid();
      // If the data context is not the expected model, an empty grid is returned instead of
      // failing.
      if (!(DataContext is RdCodePreviewPresentation model))
        return stackPanel;
      
      var shell = Shell.Instance;
      var fileType = shell.GetComponent<IProjectFileTypes>().GetFileType(model.Language.Name);
      // Without a file type for the language no highlighting service can be looked up, so the
      // preview stays empty.
      if (fileType == null)
        return stackPanel;
      
      // The document starts empty and is filled by the Text view below; the random suffix gives
      // each preview its own document name.
      var doc =  shell.GetComponent<IInMemoryDocumentFactory>().CreateSimpleDocumentFromText("", $"CodePreviewPanel.{StringUtil.GenerateRandomName()}", null);
      var syntaxHighlighting = shell.GetComponent<JetBrains.ProjectModel.FileTypes.IProjectFileTypeServices>().TryGetService<ISyntaxHighlighting>(fileType);
      
      var container = WindowFrame.CreateDummyFrame(shell.GetComponent<JetBrains.Application.Threading.IShellLocks>());
      var paramsForWinFormsControl = new CreateWinFormsTextControlParams(doc, container, syntaxHighlighting, null)
      {
        ReadOnly = true,
        DoNotTheme = true
      };
      var guard = shell.GetComponent<JetBrains.Application.Threading.IThreading>();
      var textControl = shell.GetComponent<ITextControlManager>().CreateTextControl(paramsForWinFormsControl);

      model.Text
        .View(
          container.Lifetime,
          (lt, v) =>
          {
            // Updates go through the reentrancy guard, which may run them at once or queue them,
            // so the document can briefly lag behind the model.
            guard.ReentrancyGuard.ExecuteOrQueue("CodePreview.SetText", () =>
            {
              using (WriteLockCookie.Create())
              {
                // Changing the document text requires the write lock, which the cookie holds only
                // for this call.
                doc.SetText(v);
              }
            });
          });
      
      lifetime.AddAction(() =>
      {
        textControl.Dispose();
      });
      
      stackPanel.Children.Add(new EitherControl(lifetime, textControl.ContentControl));
      return stackPanel;
    }
  }
}
