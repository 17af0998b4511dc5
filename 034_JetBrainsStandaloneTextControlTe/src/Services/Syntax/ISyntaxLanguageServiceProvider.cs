using ActiproSoftware.Text;

namespace JetBrains.Standalone.TextControl.TextControl.Services.Syntax
{
  /// <summary>A shell component that registers its services on each language of the editor, written from its implementers.</summary>
  public interface ISyntaxLanguageServiceProvider
  {
    void RegisterServices(ISyntaxLanguage syntaxLanguage);
  }
}
