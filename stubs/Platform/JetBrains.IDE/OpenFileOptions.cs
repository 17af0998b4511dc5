// Stand-in for the platform's options of opening a file in an editor.

namespace JetBrains.IDE
{
  public class OpenFileOptions
  {
  }
}
