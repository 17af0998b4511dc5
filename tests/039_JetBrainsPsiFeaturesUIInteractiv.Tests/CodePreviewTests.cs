/*
 * Tests AsyncShowRangeAction of the code preview, which is found by name in the referenced
 * assemblies and driven through AsyncShowActionBase. Each test writes a three-line Model.cpp into
 * a fresh temporary folder, opens it as a solution and asks the action to show offsets 11 to 16.
 * It then waits until the CodePanel displays one range, which must be the whole second line. The
 * first test has no code tree for the file. The second attaches one and starts a shell with a
 * DocumentMarkupManager. The folder is deleted in finally after the solution is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree.CodePreview;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class CodePreviewTests
  {
    [Test]
    public void AFileWithoutACodeTreeIsPreviewedByTheLinesOfTheRange()
    {
      // A Guid in "N" format gives each run its own folder, so runs do not share files.
      var folder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "CodePreview" + Guid.NewGuid().ToString("N")));
      Directory.CreateDirectory(folder.FullPath);
      try
      {
        File.WriteAllText(folder.Combine("Model.cpp").FullPath, "int a;\nint total = a + 1;\nint c;");
        using (var solution = new OpenSolution(folder, new SettingsStore(), new Editors(), "Model.cpp"))
        {
          // Single throws unless exactly one project item is found at that location.
          var projectFile = solution.Solution.FindProjectItemsByLocation(folder.Combine("Model.cpp")).Single();
          var document = solution.Get<DocumentManager>().GetOrCreateDocument(projectFile);
          var panel = new CodePanel(solution.Solution);
          var ranges = new List<DocumentRange>();
          // The work is internal to the part, as the preview's engine makes it.
          var type = typeof(CodePreviewTests).Assembly.GetReferencedAssemblies().Select(System.Reflection.Assembly.Load)
            .Select(assembly => assembly.GetType("JetBrains.PsiFeatures.UIInteractive.Core.Tree.CodePreview.AsyncShowRangeAction")).Single(found => found != null);
          // The arguments are the range, the project file, null, an empty highlighter map, the
          // panel and the list of ranges. Activator picks the constructor that matches these
          // argument types. In "int a;\nint total = a + 1;\nint c;" offsets 11 to 16 cover "total"
          // on the second line, which spans offsets 7 to 25.
          var action = (AsyncShowActionBase) Activator.CreateInstance(type, new DocumentRange(document, new TextRange(11, 16)), projectFile, null,
            new OneToListMap<DocumentRange, IHighlighter>(), panel, ranges);
          // Run only starts the work; the panel is filled asynchronously, hence the wait that
          // follows.
          action.Run();

          Assert.That(solution.WaitFor(() => panel.DisplayedRanges.Count == 1), Is.True);
          // The displayed range has grown from "total" to its whole line: start 7, length 18, "int
          // total = a + 1;".
          Assert.That(document.GetText().Substring(panel.DisplayedRanges[0].TextRange.StartOffset, panel.DisplayedRanges[0].TextRange.Length),
            Is.EqualTo("int total = a + 1;"));
          // In this path the panel is left with no valid range to scroll to.
          Assert.That(panel.RangeToShow.IsValid(), Is.False);
        }
      }
      finally
      {
        Directory.Delete(folder.FullPath, true);
      }
    }

    /// <summary>The code tree that parsing made of a file: the whole document.</summary>
    private sealed class SourceTree : ISourceFileTree
    {
      /// <summary>
      /// The document behind both GetText and the whole-document range.
      /// </summary>
      private readonly IDocument myDocument;

      public SourceTree(IPsiSourceFile sourceFile, IDocument document)
      {
        SourceFile = sourceFile;
        myDocument = document;
      }

      public IPsiSourceFile SourceFile { get; }
      public ITreeNode Parent => null;
      public string GetText() => myDocument.GetText();
      /// <summary>
      /// Tree text ranges do not map to the document here.
      /// </summary>
      public DocumentRange GetDocumentRange(TreeTextRange range) => DocumentRange.InvalidRange;
      /// <summary>
      /// Any node maps to the whole document. For the test text that is offsets 0 to 32 (6 + 1 + 18
      /// + 1 + 6 characters).
      /// </summary>
      public DocumentRange GetDocumentRange(ITreeNode node) => new DocumentRange(myDocument, new TextRange(0, myDocument.GetTextLength()));
      public IFile GetInjectedFile(PsiLanguageType language, DocumentRange range) => null;
    }

    [Test]
    public void AFileWithACodeTreeIsPreviewedToo()
    {
      var folder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "CodePreview" + Guid.NewGuid().ToString("N")));
      Directory.CreateDirectory(folder.FullPath);
      try
      {
        File.WriteAllText(folder.Combine("Model.cpp").FullPath, "int a;\nint total = a + 1;\nint c;");
        using (var solution = new OpenSolution(folder, new SettingsStore(), new Editors(), "Model.cpp"))
        {
          // OfType narrows the items to project files, so ToSourceFile can be called on the
          // result.
          var projectFile = solution.Solution.FindProjectItemsByLocation(folder.Combine("Model.cpp")).OfType<IProjectFile>().Single();
          var document = solution.Get<DocumentManager>().GetOrCreateDocument(projectFile);
          // Attaching a tree to the file's source file makes this the case of a file that has a
          // code tree.
          PsiSourceFileTreesEx.AttachTree(projectFile.ToSourceFile(), new SourceTree(projectFile.ToSourceFile(), document));
          // The highlighters of the preview come from the running shell's markups.
          Shell.Start(new ComponentContainer(Lifetime.Eternal, "Shell").Register(solution.Get<IShellLocks>()).Register(new DocumentMarkupManager()));
          var panel = new CodePanel(solution.Solution);
          var type = typeof(CodePreviewTests).Assembly.GetReferencedAssemblies().Select(System.Reflection.Assembly.Load)
            .Select(assembly => assembly.GetType("JetBrains.PsiFeatures.UIInteractive.Core.Tree.CodePreview.AsyncShowRangeAction")).Single(found => found != null);
          var action = (AsyncShowActionBase) Activator.CreateInstance(type, new DocumentRange(document, new TextRange(11, 16)), projectFile, null,
            new OneToListMap<DocumentRange, IHighlighter>(), panel, new List<DocumentRange>());
          // Same range as in the first test; only the attached tree and the running shell differ.
          action.Run();

          // With a tree the preview still widens "total" to its full line.
          Assert.That(solution.WaitFor(() => panel.DisplayedRanges.Count == 1), Is.True);
          Assert.That(document.GetText().Substring(panel.DisplayedRanges[0].TextRange.StartOffset, panel.DisplayedRanges[0].TextRange.Length),
            Is.EqualTo("int total = a + 1;"));
        }
      }
      finally
      {
        // Recursive delete removes Model.cpp together with the folder.
        Directory.Delete(folder.FullPath, true);
      }
    }
  }
}
