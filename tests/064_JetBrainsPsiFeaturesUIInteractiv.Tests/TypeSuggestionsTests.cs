/*
 * Builds three unresolved types: Timer with two candidate classes, Uri with one, and Missing with
 * none. A factory hands them to the type suggestion window, which is created by reflection, and
 * the test works its tree list as a user would. Uri is expected to be left out of the list, and
 * Missing shows a cannot-be-resolved text and opens no editor. For Timer the editor is a combo box
 * of both candidates. Posting a choice is expected to write the chosen type element into the
 * type's Resolution.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Refactorings.ChangeSignature;
using JetBrains.MelbeTra.Refactorings.ChangeSignature.Impl;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The change signature's type suggestions, the view the view registry makes for its unresolved types.</summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class TypeSuggestionsTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    [Test]
    public void TypeChosenAmongTheCandidatesResolvesTheUnresolvedType()
    {
      using (var shell = new LifetimeDefinition())
      {
        var application = new UIApplication();
        Shell.Start(new ComponentContainer(shell.Lifetime, "Shell").Register(application).Register(application.ShellLocks));
        var solution = new SolutionElement(FileSystemPath.Parse("/src/App.sln"), null, null, null, null);
        // Type elements come from compiled types, so the two Timer candidates share a short name
        // but are different elements.
        var elements = new CompiledTypeElements(solution);
        var timer = new UnresolvedDeclaredType("Timer", new[] {elements.GetTypeElement(typeof(System.Timers.Timer)), elements.GetTypeElement(typeof(System.Threading.Timer))});
        var uri = new UnresolvedDeclaredType("Uri", new[] {elements.GetTypeElement(typeof(Uri))});
        var missing = new UnresolvedDeclaredType("Missing", new ITypeElement[0]);
        var factory = new UnresolvedTypeFactory(solution, new[] {timer, uri, missing});

        // The window type is found by name in the assembly of VbExtractMethodControl; the binding
        // flags also allow a non-public constructor taking the factory.
        using (var window = (Control) Activator.CreateInstance(typeof(CommonUI.RefactoringWindows.WinFormsControls.VbExtractMethodControl).Assembly.GetType(
                 "JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls.TypeSuggestionWindow", true),
                 System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null,
                 new object[] {factory}, null))
        {
          // The tree list sits one level down inside a panel.
          var list = window.Controls.Cast<Control>().SelectMany(panel => panel.Controls.Cast<Control>()).OfType<TreeList>().Single();
          var nodes = list.Nodes.Cast<TreeListNode>().ToList();
          // A type of one candidate is resolved already; the others are listed.
          Assert.That(nodes.Select(node => node.Tag), Is.EqualTo(new[] {timer, missing}));
          // Column 1 holds the type, and for Missing it shows a fixed text.
          Assert.That(list.GetDisplayValue(nodes[1], list.Columns[1]), Is.EqualTo("<Cannot be resolved>"));

          // Opening an editor needs both a focused column and a focused node.
          list.FocusedColumn = list.Columns[1];
          list.FocusedNode = nodes[1];
          Assert.That(list.ShowEditor(), Is.False, "a type without candidates offers none");

          list.FocusedNode = nodes[0];
          Assert.That(list.ShowEditor(), Is.True);
          var combo = (ComboBox) list.ActiveEditor;
          // Both candidates have the short name Timer, so the combo lists Timer twice.
          Assert.That(combo.Items.Cast<ITypeElement>().Select(type => type.ShortName), Is.EqualTo(new[] {"Timer", "Timer"}));
          // Index 1 is System.Threading.Timer, the second candidate given to the unresolved type.
          combo.SelectedIndex = 1;
          // PostEditor writes the combo's value back, which is expected to set the resolution.
          list.PostEditor();

          Assert.That(timer.Resolution, Is.SameAs(elements.GetTypeElement(typeof(System.Threading.Timer))));
        }
      }
    }
  }
}
