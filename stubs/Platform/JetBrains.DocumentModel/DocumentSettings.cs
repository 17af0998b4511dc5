// Stand-in for the platform's settings of documents (a host service, not rebuilt): whether a file changed by a command
// over many files is opened for editing. A shell component.
namespace JetBrains.DocumentModel
{
  [JetBrains.Application.ShellComponent]
  public class DocumentSettings
  {
    public bool GetOpenDocumentAfterModification(JetBrains.Application.Settings.IContextBoundSettingsStore store) =>
      store.GetValue((DocumentSettingsKey key) => key.OpenDocumentAfterModification);

    public int GetOpenFilesCountWithoutWarningThreshold(JetBrains.Application.Settings.IContextBoundSettingsStore store) =>
      store.GetValue((DocumentSettingsKey key) => key.OpenFilesCountWithoutWarningThreshold);

    /// <summary>Whether the question before opening many files may cancel the command: the stand-ins' commands can be
    /// cancelled.</summary>
    public bool CanCancelOpenDocumentsForModificationPrompt() => true;

    public void SetOpenDocumentAfterModification(JetBrains.Application.Settings.IContextBoundSettingsStore store, bool value) =>
      store.SetValue((DocumentSettingsKey key) => key.OpenDocumentAfterModification, value);
  }
}
