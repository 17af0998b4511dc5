// Stand-in for the regular expressions feature's session of a pattern's editor: the document of the pattern, and
// whether its text is a valid regular expression (here: whether .NET's regular expressions take it), following each
// edit.
using System;
using System.Text.RegularExpressions;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Features.RegExp.Editor.Sessions
{
  public abstract class RegExpEditorSession
  {
    protected RegExpEditorSession(Lifetime lifetime)
    {
      PatternDocument = new Document("", null);
      IsPatternValid = new Property<bool>(lifetime, "RegExpEditorSession.IsPatternValid");
      DocumentChangedEventHandler validate = (_, __) => IsPatternValid.Value = IsValid(PatternDocument.GetText());
      lifetime.AddBracket(() => PatternDocument.DocumentChanged += validate, () => PatternDocument.DocumentChanged -= validate);
    }

    public IDocument PatternDocument { get; }

    public IProperty<bool> IsPatternValid { get; }

    private static bool IsValid(string pattern)
    {
      try
      {
        new Regex(pattern);
        return true;
      }
      catch (ArgumentException)
      {
        return false;
      }
    }
  }
}
