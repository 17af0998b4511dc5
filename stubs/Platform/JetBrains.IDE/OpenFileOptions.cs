// Stand-in for the platform's options of opening a file in an editor.

namespace JetBrains.IDE
{
  public class OpenFileOptions
  {
    /// <summary>Opens the file's editor and activates it.</summary>
    public static OpenFileOptions DefaultActivate { get; } = new OpenFileOptions();

    public OpenFileOptions()
    {
    }

    /// <summary>Options of how the tab is activated, the target framework of the file, the tab and the view.</summary>
    public OpenFileOptions(TabActivation activation, JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId targetFrameworkId, TabOptions tabOptions, FileView view)
    {
      Activation = activation;
      TargetFrameworkId = targetFrameworkId;
    }

    public TabActivation Activation { get; private set; }

    /// <summary>The framework that the file is to be shown in; null for any.</summary>
    public JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId TargetFrameworkId { get; private set; }

    /// <summary>Whether the caller waits for no text control.</summary>
    public bool FireAndForget { get; private set; }

    /// <summary>The same options with the tab activated so.</summary>
    public OpenFileOptions WithActivation(TabActivation activation) => new OpenFileOptions
    {
      Activation = activation, TargetFrameworkId = TargetFrameworkId, FireAndForget = FireAndForget, CaretPosition = CaretPosition
    };

    /// <summary>Null when the caret stays where the editor has it.</summary>
    public int? CaretPosition { get; private set; }

    public OpenFileOptions WithCaretPosition(int offset) => new OpenFileOptions {CaretPosition = offset};
  }
}
