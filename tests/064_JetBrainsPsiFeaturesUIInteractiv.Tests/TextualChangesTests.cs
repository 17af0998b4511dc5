/*
 * Checks the textual changes descriptor: its fixed title and tree flags, then the roots it lists.
 * Markers handed to UpdateChanges are expected as roots in the given order. A second call is
 * expected to replace the first list rather than add to it.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The browser of a rename's textual changes, as the rename's page hands it the occurrences it found.</summary>
  [TestFixture]
  public class TextualChangesTests
  {
    [Test]
    public void TextualChangesOfARenameAreListedEachTimeTheyAreHandedOn()
    {
      var solution = new SolutionElement(FileSystemPath.Parse("/src/App.sln"), null, null, null, null);
      using (var lifetime = new LifetimeDefinition())
      {
        var descriptor = new TextualChangesDescriptor(solution, lifetime.Lifetime);
        // The expected title ends with a space.
        Assert.That(descriptor.Title.Value, Is.EqualTo("Renaming elements "));
        Assert.That(descriptor.QuickSearchSupported, Is.False);
        Assert.That(descriptor.RootNodesCollapsable, Is.True);

        var inComment = new TextOccurrenceRenameMarker(solution, "// Shape is drawn");
        var inString = new TextOccurrenceRenameMarker(solution, "\"Shape\"");
        descriptor.UpdateChanges(new List<TextOccurrenceRenameMarker> {inComment, inString});
        Assert.That(descriptor.Model.Roots.Select(node => node.DataValue), Is.EqualTo(new object[] {inComment, inString}));

        // Handing on only the string marker leaves just that one root.
        descriptor.UpdateChanges(new List<TextOccurrenceRenameMarker> {inString});
        Assert.That(descriptor.Model.Roots.Select(node => node.DataValue), Is.EqualTo(new object[] {inString}));
      }
    }
  }
}
