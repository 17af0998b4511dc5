// Stand-in for the platform's choice of whether Visual Studio gets a classification of its own for a registered
// highlighter (shown in its fonts and colours options).
namespace JetBrains.TextControl.DocumentMarkup.VisualStudio
{
  public enum VsGenerateDefinition
  {
    None = 0,
    VisibleClassification = 1
  }
}
