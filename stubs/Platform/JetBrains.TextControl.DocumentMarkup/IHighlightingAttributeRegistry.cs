// Stand-in for the IDE's registry of highlighting attributes by their id (the IDE hands it in; not rebuilt).
namespace JetBrains.TextControl.DocumentMarkup
{
  public interface IHighlightingAttributeRegistry
  {
    HighlighterAttributes GetAttributes(string attributeId);

    /// <summary>The id of the attributes whose id hashes to the value.</summary>
    string GetAttributeIdByHashCode(JetBrains.Util.Maths.OWORD hashCode);
  }
}
