// Stand-in for the language engine's versions of JavaScript (an engine, not rebuilt): each version, in order.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.JavaScript.Util
{
  /// <summary>
  /// Each level adds itself to ourVersions as its static field initializes, so EnumerateVersions
  /// gives the versions in declaration order.
  /// </summary>
  public sealed class JavaScriptLanguageLevel
  {
    private static readonly List<JavaScriptLanguageLevel> ourVersions = new List<JavaScriptLanguageLevel>();

    private JavaScriptLanguageLevel(string name)
    {
      Name = name;
      ourVersions.Add(this);
    }

    public static readonly JavaScriptLanguageLevel EcmaScript3 = new JavaScriptLanguageLevel("ECMAScript 3");
    public static readonly JavaScriptLanguageLevel EcmaScript5 = new JavaScriptLanguageLevel("ECMAScript 5");
    public static readonly JavaScriptLanguageLevel EcmaScript6 = new JavaScriptLanguageLevel("ECMAScript 2015");

    public string Name { get; }

    public static IEnumerable<JavaScriptLanguageLevel> EnumerateVersions() => ourVersions;

    public override string ToString() => Name;
  }
}
