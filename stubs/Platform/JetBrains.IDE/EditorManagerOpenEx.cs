// Stand-in for the platform's opening of a project file in an editor with a callback on the text control: the editor
// manager opens it, the caret goes where the options say, and the callback runs on the text control.
using System;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.IDE
{
  public static class EditorManagerOpenEx
  {
    public static void OpenProjectFile(this IEditorManager editorManager, IProjectFile projectFile, OpenFileOptions options, IThreading threading, Action<ITextControl> onOpened)
    {
      var textControl = editorManager.OpenProjectFileAsync(projectFile, options).Result;
      if (textControl == null) return;
      if (options.CaretPosition != null)
        textControl.Caret.MoveTo(options.CaretPosition.Value, CaretVisualPlacement.DontScrollIfVisible);
      onOpened?.Invoke(textControl);
    }
  }
}
