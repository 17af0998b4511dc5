// Stand-in for the platform's WinForms text control: the manager's text control of the document, shown in a WinForms
// control (a text box that follows the document's text, read-only as the parameters say) until it is disposed.
using System;
using System.Windows.Forms;

namespace JetBrains.TextControl
{
  public class WinFormsTextControl : IDisposable
  {
    private readonly JetBrains.DocumentModel.IDocument myDocument;

    public WinFormsTextControl(ITextControl textControl, CreateWinFormsTextControlParams createParams)
    {
      TextControl = textControl;
      myDocument = createParams.Document;
      var box = new TextBox {Multiline = true, ReadOnly = createParams.ReadOnly, Text = myDocument.GetText()};
      ContentControl = box;
      myDocument.DocumentChanged += OnDocumentChanged;
    }

    public ITextControl TextControl { get; }

    /// <summary>The WinForms control that shows the text.</summary>
    public Control ContentControl { get; }

    private void OnDocumentChanged(object sender, JetBrains.DataFlow.EventArgs<JetBrains.DocumentModel.DocumentChange> args) =>
      ContentControl.Text = myDocument.GetText();

    public void Dispose()
    {
      myDocument.DocumentChanged -= OnDocumentChanged;
      (TextControl as IDisposable)?.Dispose();
      ContentControl.Dispose();
    }
  }
}
