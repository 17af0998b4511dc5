// Stand-in for the CSS language engine's factory of tree nodes from text (an engine, not rebuilt): it reads no CSS, so the
// list of selectors it makes of a text is the text, holding no error element.
using JetBrains.MelbeTra.Psi.Css.Tree;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Psi.Css.Impl
{
  public class CssElementFactory
  {
    private CssElementFactory()
    {
    }

    public static CssElementFactory GetInstance(IPsiModule module, CssLanguage language) => new CssElementFactory();

    public ICssRulesetDeclarationList CreateRulesetDeclarationList(string text) => new DeclarationList(text);

    private sealed class DeclarationList : ICssRulesetDeclarationList
    {
      private readonly string myText;

      public DeclarationList(string text) => myText = text;

      public ITreeNode Parent => null;

      public string GetText() => myText;
    }
  }
}
