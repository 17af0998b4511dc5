// Stand-in for the feature services' reader of a type named in a language's text (a language's service, which the
// language engine registers; the stand-ins' languages register none).
namespace JetBrains.MelbeTra.Feature.Services.Util
{
  public interface ITypeAnchorSerializer
  {
    /// <summary>The anchor of the type named; null where the text names none.</summary>
    TypeAnchor Deserialize(string text);
  }
}
