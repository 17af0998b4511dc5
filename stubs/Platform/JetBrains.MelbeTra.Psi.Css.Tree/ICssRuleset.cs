// Stand-in for the CSS language engine's rule set of a style sheet (an engine, not rebuilt): its selectors' list and its
// block of properties.
namespace JetBrains.MelbeTra.Psi.Css.Tree
{
  public interface ICssRuleset : ICssRule
  {
    ICssRulesetDeclarationList DeclarationList { get; }

    /// <summary>The block of properties; null for a rule set written without one.</summary>
    ICssPropertyBlock PropertyBlock { get; }
  }
}
