// Stand-in for the platform's opening of a file in an editor that waits for the editor: the text control it is open
// in, or null when it can't be opened.
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.IDE
{
  public static class EditorManagerOpenSyncEx
  {
    public static ITextControl OpenProjectFile(this IEditorManager editorManager, IProjectFile projectFile, OpenFileOptions options) =>
      editorManager.OpenProjectFileAsync(projectFile, options).Result;

    public static ITextControl OpenFile(this IEditorManager editorManager, FileSystemPath path, OpenFileOptions options) =>
      editorManager.OpenFileAsync(path, options).Result;
  }
}
