// Stand-in for the platform's settings of documents: whether a file changed by a command over many files is opened for
// editing, so that the change can be undone.
using JetBrains.Application.Settings;

namespace JetBrains.DocumentModel
{
  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Documents")]
  public class DocumentSettingsKey
  {
    [SettingsEntry(false, "Whether files changed by a command over many files are opened for editing")]
    public bool OpenDocumentAfterModification;

    [SettingsEntry(10, "How many files changed by a command are opened for editing without asking first")]
    public int OpenFilesCountWithoutWarningThreshold;
  }
}
