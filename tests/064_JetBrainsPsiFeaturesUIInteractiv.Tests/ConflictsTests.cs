/*
 * Checks that a conflicts tool window descriptor, built by reflection from its type name, lists
 * conflicts handed to its UpdateConflicts method as root nodes, one per conflict and in the given
 * order. Each node's data is expected to be a ConflictInfo that keeps the conflict and its
 * severity. The test then checks that ConflictInfoProvider applies to those infos but not to a
 * text occurrence marker, and that its merge context points back at the same info. Ending the
 * lifetime the descriptor was made with is expected to end the descriptor's own lifetime
 * definition.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The conflicts that a refactoring's workflow found, as its conflicts page lists them.</summary>
  [TestFixture]
  public class ConflictsTests
  {
    /// <summary>
    /// Minimal conflict that only carries the severity and description it is built with, so the
    /// listed infos can be compared against these exact instances.
    /// </summary>
    private sealed class Conflict : IConflict
    {
      public Conflict(ConflictSeverity severity, string description)
      {
        Severity = severity;
        Description = description;
      }

      public ConflictSeverity Severity { get; }

      public string Description { get; }
    }

    [Test]
    public void ConflictsAreListedWithTheirSeverityAndTheirInformationIsTheirOwn()
    {
      // The solution element gets only a path; every other constructor argument is left null.
      var solution = new SolutionElement(FileSystemPath.Parse("/src/App.sln"), null, null, null, null);
      using (var lifetime = new LifetimeDefinition())
      {
        // Activator passes the solution and lifetime as constructor arguments; GetType with true
        // throws if the type name is not in that assembly, so a renamed type fails here rather
        // than later.
        var descriptor = (JetBrains.IDE.TreeBrowser.TreeModelBrowserDescriptorBase) System.Activator.CreateInstance(
          typeof(ConflictInfo).Assembly.GetType("JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.ConflictsToolWindowDescriptor", true),
          solution, lifetime.Lifetime);
        var hidden = new Conflict(ConflictSeverity.ERROR, "Member Draw is hidden");
        var unused = new Conflict(ConflictSeverity.WARNING, "Parameter x is unused");
        // UpdateConflicts is found by name; GetMethod returns null if no public method of that
        // name exists, and the Invoke call would then throw.
        descriptor.GetType().GetMethod("UpdateConflicts").Invoke(descriptor, new object[] {new List<IConflict> {hidden, unused}});

        var listed = descriptor.Model.Roots.Select(node => (ConflictInfo) node.DataValue).ToList();
        Assert.That(listed.Select(info => info.Conflict), Is.EqualTo(new IConflict[] {hidden, unused}));
        Assert.That(listed.Select(info => info.Severity), Is.EqualTo(new[] {ConflictSeverity.ERROR, ConflictSeverity.WARNING}));
        // An info's DumpToString is expected to give the conflict's description and nothing more.
        Assert.That(listed[0].DumpToString(), Is.EqualTo("Member Draw is hidden"));

        var provider = new ConflictInfoProvider();
        Assert.That(provider.IsApplicable(listed[0]), Is.True);
        Assert.That(provider.IsApplicable(new TextOccurrenceRenameMarker(solution, "Draw")), Is.False);
        // The merge context must hold the very same info instance, not an equal copy.
        Assert.That(provider.GetMergeContext(listed[0]).Occurrence, Is.SameAs(listed[0]));
        lifetime.Terminate();
        // The descriptor's own definition is expected to end with the lifetime it was given.
        Assert.That(descriptor.LifetimeDefinition.IsTerminated, Is.True);
      }
    }
  }
}
