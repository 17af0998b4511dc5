/*
 * Holds the dialog state for one step filter: its name, a flag for new versus edit, readiness, and
 * a standalone regular expression editor session whose document holds the pattern. Syntax validity
 * comes from the editor session. A semantic check runs whenever the pattern document changes and
 * on demand from ValidatePattern; it requires the pattern to be non-blank, to compile as a .NET
 * Regex and not to match empty text. Every property and the document subscription end with the
 * lifetime given to the constructor.
 */
using System;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.RegExp.Editor.Sessions;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options.Dialog
{
  public class CppStepIntoFilterDialogViewModel
  {
    [JetBrains.Annotations.NotNull]
    private readonly IShellLocks myLocks;

    public CppStepIntoFilterDialogViewModel(
      [JetBrains.Annotations.NotNull] Lifetime lifetime,
      [JetBrains.Annotations.NotNull] IShellLocks locks)
    {
      myLocks = locks;
      Lifetime = lifetime;
      IsReady = new Property<bool>(lifetime, "CppStepIntoFilterViewModel.IsReady");
      Name = new Property<string>(lifetime, "CppStepIntoFilterViewModel.Name");
      RegExpEditorSession = new RegExpEditorSessionStandalone(lifetime, myLocks);
      IsNewFilter = new Property<bool>(lifetime, "CppStepIntoFilterViewModel.IsNew");
      // Shares the session's own property, so it follows the editor's syntax check directly.
      PatternSyntaxValidationResult = RegExpEditorSession.IsPatternValid;
      PatternSemanticValidationError = new Property<string>(lifetime, "CppStepIntoFilterViewModel.PatternSemanticValidationResult");

      // The handler is added now and removed when the lifetime ends, so a closed dialog stops
      // revalidating.
      lifetime.AddBracket(
        () => RegExpEditorSession.PatternDocument.DocumentChanged += OnPatternChanged,
        () => RegExpEditorSession.PatternDocument.DocumentChanged -= OnPatternChanged);
    }

    [JetBrains.Annotations.NotNull]
    public Lifetime Lifetime { get; }

    /// <summary>
    /// Is the pattern validation finished, and can 
    /// <see cref="CppStepIntoFilterDialogView"/> be shown?
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public IProperty<bool> IsReady { get; }

    [JetBrains.Annotations.NotNull]
    public IProperty<string> Name { get; }

    [JetBrains.Annotations.NotNull]
    public RegExpEditorSession RegExpEditorSession { get; }

    [JetBrains.Annotations.NotNull]
    public IProperty<bool> IsNewFilter { get; }

    [JetBrains.Annotations.NotNull]
    public IProperty<bool> PatternSyntaxValidationResult { get; }

    [JetBrains.Annotations.NotNull]
    public IProperty<string> PatternSemanticValidationError { get; }

    public void ValidatePattern()
    {
      const int getPatternTextMessageNumber = 0;
      // Reads the document text under a read lock inside the reentrancy guard. A null result is
      // reported as an empty pattern.
      var pattern = myLocks.ReentrancyGuard.Execute("Get pattern text", getPatternTextMessageNumber, _ =>
      {
        using var cookie = ReadLockCookie.Create();
        return RegExpEditorSession.PatternDocument.GetText();
      });
      PatternSemanticValidationError.Value = GetPatternSemanticValidationError(pattern);
    }

    private void OnPatternChanged(object sender, [JetBrains.Annotations.NotNull] EventArgs<DocumentChange> args)
    {
      // Revalidation is run or queued under a read lock, bounded by the dialog's lifetime.
      myLocks.ExecuteOrQueueReadLockEx(Lifetime, "Get pattern text", () =>
      {
        var pattern = RegExpEditorSession.PatternDocument.GetText();
        PatternSemanticValidationError.Value = GetPatternSemanticValidationError(pattern);
      });
    }

    [CanBeNull]
    private static string GetPatternSemanticValidationError([CanBeNull] string pattern)
    {
      // A null, empty or whitespace-only pattern, for example "  ", fails first.
      if (string.IsNullOrWhiteSpace(pattern))
        return "Pattern cannot be empty";

      Regex regex;
      // Any exception from the Regex constructor becomes one message; for example, "a(" fails with
      // an unclosed group.
      try
      {
        regex = new Regex(pattern);
      }
      catch
      {
        return "Invalid regular expression";
      }

      // null means valid. "a+" passes, while "a*" or "^$" match the empty string and are rejected.
      return !regex.IsMatch(string.Empty) ? null : "Pattern shouldn't match empty text";
    }
  }
}
