/*
 * Drives the step-into filter dialog's view model with a typed pattern and checks the validation
 * error it reports: empty, unparsable, matching empty text, or none for an anchored valid pattern.
 * The error is checked right after the text changes and again after an explicit ValidatePattern,
 * so both paths must give the same result.
 */
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options.Dialog;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Tests
{
  [TestFixture]
  public class FilterDialogTests
  {
    [TestCase("", "Pattern cannot be empty")]
    [TestCase("std::(vector", "Invalid regular expression")]
    [TestCase("a*", "Pattern shouldn't match empty text", Description = "matches every name")]
    [TestCase("^std::.*$", null)]
    public void PatternTypedInDialogIsCheckedBeforeOk(string pattern, string error)
    {
      using var lifetime = new LifetimeDefinition();
      var viewModel = new CppStepIntoFilterDialogViewModel(lifetime.Lifetime, new ShellLocks());

      viewModel.RegExpEditorSession.PatternDocument.SetText(pattern);

      Assert.That(viewModel.PatternSemanticValidationError.Value, Is.EqualTo(error));
      viewModel.ValidatePattern();
      Assert.That(viewModel.PatternSemanticValidationError.Value, Is.EqualTo(error));
    }
  }
}
