// Stand-in for the IDE's manager of the editors: the files open in text controls.
using System.Threading.Tasks;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.IDE
{
  public interface IEditorManager
  {
    void CloseTextControl(ITextControl textControl, CloseTextControlSaveOptions mode);

    bool IsOpenedInTextControl(IProjectFile file);

    Task<ITextControl> OpenFileAsync(FileSystemPath fileName, OpenFileOptions options);

    Task<ITextControl> OpenProjectFileAsync(IProjectFile projectFile, OpenFileOptions options);

    /// <summary>The text control the file is open in; null when it is not open.</summary>
    ITextControl TryGetTextControl(IProjectFile file);
  }
}
