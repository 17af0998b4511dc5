/*
 * Runs the interactive advanced find-usages host against Frontend, which plays the user. When a
 * dialog is shown, Frontend collects every control in it, runs the test's User callback, ticks the
 * listed checkboxes, selects the scope by name and presses the named button, storing that button's
 * result on the dialog. The test builds a hierarchy in which Circle has two Draw methods
 * overriding Shape's Draw. It opens the search for one of them, checks the rows and flags shown,
 * then checks the elements returned.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.IDE.UI;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Reader.Impl;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Feature.Services.Presentation;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.FindUsagesAdvanced;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.Icons;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class AdvancedSearchingHostTests
  {
    /// <summary>The IDE's frontend: it shows a dialog's model, the user ticks the flags named and chooses the scope, then
    /// presses the button named.</summary>
    private sealed class Frontend : IDialogHost, IIconHost
    {
      /// <summary>
      /// Labels of the checkboxes to tick, matched exactly, including any underscore in the label
      /// text.
      /// </summary>
      public string[] Tick = new string[0];
      public string Scope;
      public string Press;
      public BeDialog Shown;
      public System.Action<List<BeControl>> User = _ => { };

      public JetBrains.Rider.Model.Icon Transform(IconId iconId) => new JetBrains.Rider.Model.Icon();

      public void Show(BeDialog dialog)
      {
        Shown = dialog;
        // Walked once into a list, which the callback and every step below share.
        var controls = Controls(dialog.Content).ToList();
        User(controls);
        foreach (var checkBox in controls.OfType<BeCheckbox>().Where(c => Tick.Contains(c.Label.Text.Value)))
          checkBox.Checked.Value = true;
        var scopes = controls.OfType<BeRadioGroup>().Single();
        scopes.SelectedIndex.Value = scopes.Options.IndexOf(Scope);
        // Single() requires exactly one button whose text equals Press. Its Action runs before its
        // result is stored on the dialog.
        var button = dialog.Buttons.Single(b => b.Text == Press);
        button.Action();
        dialog.Result.Value = button.Result;
      }

      /// <summary>
      /// Depth-first, parent before children, descending only through grids, scrollable panels and
      /// borders. Any other control is treated as a leaf, so controls nested inside other kinds of
      /// container are not reached.
      /// </summary>
      public static IEnumerable<BeControl> Controls(BeControl control)
      {
        yield return control;
        var children = control switch
        {
          BeGrid grid => grid.Elements.Select(e => e.Control),
          BeScrollablePanel panel => new[] {panel.Content},
          BeBorder border => new[] {border.Content.Value},
          _ => new BeControl[0]
        };
        foreach (var child in children.SelectMany(Controls))
          yield return child;
      }
    }

    private sealed class Domain : ISearchDomain
    {
    }

    private sealed class Context : ISearchDomainContext
    {
      public readonly NamedSearchDomain Solution = new NamedSearchDomain("Solution", new Domain());
      public readonly NamedSearchDomain Project = new NamedSearchDomain("Project", new Domain());
      /// <summary>
      /// Solution is the default, and the selectable list holds Solution and Project, so these are
      /// the scope names Frontend can pick.
      /// </summary>
      public NamedSearchDomain GetDefaultDomain(bool includeLibraries) => Solution;
      public NamedSearchDomain[] GetUserSelectableVariants(bool includeLibraries) => new[] {Solution, Project};
    }

    private sealed class Type : IClass, ITypeElementWithMembers
    {
      private readonly ITypeElement[] myBases;

      public Type(string name, params ITypeElement[] bases)
      {
        ShortName = name;
        myBases = bases;
      }

      public List<ITypeMember> Members { get; } = new List<ITypeMember>();
      public string ShortName { get; }
      public bool IsSealed => false;
      /// <summary>
      /// Every type's full name is its short name under App, for example App.Circle.
      /// </summary>
      public IClrTypeName GetClrName() => new ClrTypeName("App." + ShortName);
      public IList<ITypeMember> GetMembers() => Members;
      public IList<ITypeElement> GetSuperTypeElements() => myBases;
    }

    private sealed class VirtualMethod : IMethod, IOverridableMember
    {
      public VirtualMethod(Type type, bool isOverride)
      {
        ContainingType = type;
        IsOverride = isOverride;
        // Each method adds itself to its type, and every one is named Draw, so two methods made on
        // Circle both appear there as Draw.
        type.Members.Add(this);
      }

      public string ShortName => "Draw";
      public ITypeElement ContainingType { get; }
      public IType ReturnType => null;
      public bool IsAbstract => false;
      /// <summary>
      /// A method is virtual unless made as an override, so Shape's Draw is virtual and both of
      /// Circle's are overrides.
      /// </summary>
      public bool IsVirtual => !IsOverride;
      public bool IsOverride { get; }
      public bool IsSealed => false;
    }

    /// <summary>For an override, the dialog lists the member it overrides first; the flags follow the member chosen:
    /// overriding members for a member that can be overridden, the overloads only for a member that has them, whose
    /// search then takes them in.</summary>
    [Test]
    public void TheFlagsFollowTheMemberChosenAndTheOverloadsJoinTheSearch()
    {
      using var lifetime = new LifetimeDefinition();
      var shell = new ComponentContainer(lifetime.Lifetime, "Shell").Register(new JetBrains.Application.Threading.ShellLocks())
        .Register(new JetBrains.Application.UI.Progress.UITaskExecutor());
      JetBrains.MelbeTra.Resources.Shell.Shell.Start(shell);
      var shape = new Type("Shape");
      var draw = new VirtualMethod(shape, false);
      var circle = new Type("Circle", shape);
      var circleDraw = new VirtualMethod(circle, true);
      var circleDrawWithSize = new VirtualMethod(circle, true);
      var frontend = new Frontend {Scope = "Solution", Press = "Find"};
      // Runs inside Show before the scope is picked and the button pressed, so whatever it sets is
      // in place when Find is pressed.
      frontend.User = controls =>
      {
        var list = controls.OfType<BeTreeGrid>().Single();
        var checkBoxes = controls.OfType<BeCheckbox>().ToList();
        BeCheckbox Flag(string start) => checkBoxes.Single(c => c.Label.Text.Value.StartsWith(start));
        // Row 0 is Shape's Draw, which the searched member overrides. Row 1 is the searched Circle
        // Draw.
        Assert.That(list.Rows.Count, Is.EqualTo(2), "the overridden member, then the one searched");
        list.SelectedIndex.Value = 1;
        Assert.That(Flag("_Overriding").Enabled.Value, Is.True);
        Assert.That(Flag("Include _overloading").Enabled.Value, Is.True);
        list.SelectedIndex.Value = 0;
        // Shape has only one Draw, so there is nothing to overload and the flag is disabled.
        Assert.That(Flag("Include _overloading").Enabled.Value, Is.False, "the overridden member has no overloads");
        list.SelectedIndex.Value = 1;
        // The searched member is selected again before overloads are ticked, so the search takes
        // them in.
        Flag("Include _overloading").Checked.Value = true;
      };
      var host = new InteractiveAdvancedSearchingHost(lifetime.Lifetime, new SettingsStore(), frontend, frontend, null, new OccurrenceStyles());

      // Only circleDraw is passed in. circleDrawWithSize appears in the expected elements because
      // the overloads flag was ticked above.
      Assert.That(host.SelectSearch(null, new[] {new DeclaredElementInstance(circleDraw)}, new Context(), out var elements, out _, out _), Is.True);
      Assert.That(elements.Select(e => e.Element), Is.EqualTo(new IDeclaredElement[] {circleDraw, circleDraw, circleDrawWithSize}));
    }
  }
}
