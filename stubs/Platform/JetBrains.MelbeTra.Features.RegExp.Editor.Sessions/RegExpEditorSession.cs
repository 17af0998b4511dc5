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

    /// <summary>Sets the pattern's text once a solution is there to edit it in (the stand-in's session needs none: at
    /// once), then calls back, while the lifetime lasts.</summary>
    public void SetPatternTextWhenSolutionAvailable(Lifetime lifetime, string pattern, Action onSet)
    {
      if (!lifetime.IsAlive)
        return;
      PatternDocument.SetText(pattern);
      onSet();
    }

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
