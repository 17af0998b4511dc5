// Stand-in for the platform's formats that a tree browser's content is exported in.
namespace JetBrains.Application.UI.TreeBrowser
{
  public enum ExportTreeViewFormat
  {
    Text,
    Xml,
    Html
  }
}
