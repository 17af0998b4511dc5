/*
 * Drives the search dialogs as a user would. Each test shows a dialog for hand-made declared
 * elements, ticks check boxes found by their caption, and checks the pattern, domain and elements
 * that the dialog reports. A member adds itself to its type's Members when it is built, and that
 * list is where the dialogs find overloads and overridden members. Context offers a default
 * "Solution" domain and a "Project" domain, backed by the fixture's two Domain objects, so the
 * chosen one can be checked by identity. SetUp starts a shell with new locks and a UI task
 * executor before each test.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Progress;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Reader.Impl;
using JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class SearchDialogsTests
  {
    /// <summary>
    /// Two separate objects, told apart by Is.SameAs.
    /// </summary>
    private readonly Domain mySolution = new Domain();
    private readonly Domain myProject = new Domain();
    private UIApplication myApplication;

    [SetUp]
    public void StartShell()
    {
      var locks = new ShellLocks();
      myApplication = new UIApplication(locks);
      // The container lives on Lifetime.Eternal, and each SetUp starts a new shell.
      Shell.Start(new ComponentContainer(Lifetime.Eternal, "Shell").Register(locks).Register(new UITaskExecutor()));
    }

    [Test]
    public void TheTickedFlagsAndTheChosenScopeMakeTheSearch()
    {
      // Building the method adds it to Shop.Orders's members.
      var method = new Method("Save", new Class("Shop.Orders"));
      using (var dialog = Show(new SearchDeclaredElementDialog(new[] {Instance(method)}, new Context(this), myApplication, new HelpSystem())))
      {
        // "&" marks the mnemonic in the caption. Flag matches by prefix, so a caption with more
        // text after it still matches.
        Tick(dialog, "&Usages");
        Tick(dialog, "&Dynamic references");
        // Single throws unless exactly one radio button reads "Project".
        Controls(dialog).OfType<RadioButton>().Single(button => button.Text == "Project").Checked = true;

        Assert.That(dialog.GetPattern(), Is.EqualTo(SearchPattern.FIND_USAGES | SearchPattern.FIND_REFERENCES | SearchPattern.FIND_LATE_BOUND_USAGES));
        // The "Project" choice maps to myProject through Context.GetUserSelectableVariants.
        Assert.That(dialog.SelectedSearchDomain, Is.SameAs(myProject));
        Assert.That(dialog.GetSearchElements().Single().Element, Is.SameAs(method));
      }
    }

    [Test]
    public void OverloadsAreOfferedWhereTheTypeHasAnotherOfTheNameAndWidenTheSearch()
    {
      var type = new Class("Shop.Orders");
      // Both constructors join Shop.Orders's members in the order they are built: constructor,
      // then overload.
      var constructor = new Constructor(type);
      var overload = new Constructor(type);
      using (var dialog = Show(new SearchConstructorDialog(new[] {Instance(constructor)}, new Context(this), myApplication, new HelpSystem())))
      {
        Tick(dialog, "Include &overloading");

        // Is.EqualTo compares in order, so the searched elements must list the constructor first,
        // then its overload.
        Assert.That(dialog.GetSearchElements().Select(instance => instance.Element), Is.EqualTo(new[] {constructor, overload}));
      }

      // Shop.Invoice has this one constructor, so there is no overload and the box is expected to
      // be disabled.
      var single = new Constructor(new Class("Shop.Invoice"));
      using (var dialog = Show(new SearchConstructorDialog(new[] {Instance(single)}, new Context(this), myApplication, new HelpSystem())))
        Assert.That(Flag(dialog, "Include &overloading").Enabled, Is.False);
    }

    [Test]
    public void AMemberIsSearchedWithTheMembersItOverridesFirstAndTheirInheritors()
    {
      var shape = new Class("Shop.Shape");
      var baseArea = new Method("Area", shape) {IsVirtual = true};
      // Shop.Square's only base is Shop.Shape, which holds the virtual Area.
      var square = new Class("Shop.Square", shape);
      var area = new Method("Area", square) {IsOverride = true};
      using (var dialog = Show(new SearchOverridableMemberDialog(new[] {Instance(area)}, new Context(this), myApplication, new HelpSystem())))
      {
        // The dialog starts at the member being overridden in the base type, not at the override
        // it was given.
        Assert.That(dialog.SelectedCandidate.Element, Is.SameAs(baseArea));
        Tick(dialog, "&Overriding");

        // With only Overriding ticked, the pattern is INHERITORS and nothing else.
        Assert.That(dialog.GetPattern(), Is.EqualTo(SearchPattern.INHERITORS));
      }

      // A sealed override in a class with no bases leaves nothing to search for overrides, so the
      // box is expected to be disabled.
      var sealedArea = new Method("Area", new Class("Shop.Circle")) {IsOverride = true, IsSealed = true};
      using (var dialog = Show(new SearchOverridableMemberDialog(new[] {Instance(sealedArea)}, new Context(this), myApplication, new HelpSystem())))
        Assert.That(Flag(dialog, "&Overriding").Enabled, Is.False);
    }

    private static DeclaredElementInstance Instance(IDeclaredElement element) => new DeclaredElementInstance(element);

    /// <summary>
    /// Returns the shown dialog so the caller can wrap it in using, and disposing a Form closes it.
    /// </summary>
    private static T Show<T>(T dialog) where T : Form
    {
      dialog.Show();
      return dialog;
    }

    /// <summary>
    /// Matches by caption prefix, and Single throws if no check box matches or more than one does.
    /// </summary>
    private static CheckBox Flag(Control dialog, string text) => Controls(dialog).OfType<CheckBox>().Single(box => box.Text.StartsWith(text));

    private static void Tick(Control dialog, string text) => Flag(dialog, text).Checked = true;

    /// <summary>
    /// Walks the control tree depth first: each child comes before its own descendants.
    /// </summary>
    private static IEnumerable<Control> Controls(Control control) =>
      control.Controls.Cast<Control>().SelectMany(child => new[] {child}.Concat(Controls(child)));

    private sealed class UIApplication : IUIApplication, IWindowBranding
    {
      public UIApplication(IShellLocks locks) => ShellLocks = locks;
      public IShellLocks ShellLocks { get; }
      public string ProductDisplayName => "IDE";
      public JetBrains.DataFlow.IProperty<Icon> WindowIcon { get; } = new JetBrains.DataFlow.Property<Icon>("Icon");
      /// <summary>
      /// The caption is returned unchanged.
      /// </summary>
      public string MakeWindowCaption(string caption) => caption;
    }

    private sealed class Domain : ISearchDomain
    {
    }

    private sealed class Context : ISearchDomainContext
    {
      private readonly SearchDialogsTests myTests;
      public Context(SearchDialogsTests tests) => myTests = tests;
      /// <summary>
      /// includeLibraries is ignored, and "Solution" is always the default.
      /// </summary>
      public NamedSearchDomain GetDefaultDomain(bool includeLibraries) => new NamedSearchDomain("Solution", myTests.mySolution);

      /// <summary>
      /// "Solution" comes first, then "Project".
      /// </summary>
      public NamedSearchDomain[] GetUserSelectableVariants(bool includeLibraries) =>
        new[] {GetDefaultDomain(includeLibraries), new NamedSearchDomain("Project", myTests.myProject)};
    }

    private sealed class Class : IClass, ITypeElementWithMembers
    {
      private readonly ITypeElement[] myBases;
      public Class(string name, params ITypeElement[] bases)
      {
        Name = new ClrTypeName(name);
        myBases = bases;
      }

      public ClrTypeName Name { get; }
      public List<ITypeMember> Members { get; } = new List<ITypeMember>();
      /// <summary>
      /// Takes the text after the last dot, so "Shop.Orders" gives "Orders". With no dot,
      /// LastIndexOf gives -1, so the whole name is kept.
      /// </summary>
      public string ShortName => Name.FullName.Substring(Name.FullName.LastIndexOf('.') + 1);
      public bool IsSealed => false;
      public IClrTypeName GetClrName() => Name;
      public IList<ITypeMember> GetMembers() => Members;
      /// <summary>
      /// Returns the bases as given, so a class made with none has an empty array.
      /// </summary>
      public IList<ITypeElement> GetSuperTypeElements() => myBases;
    }

    private abstract class Member : ITypeMember
    {
      protected Member(string name, Class type)
      {
        ShortName = name;
        ContainingType = type;
        // This is how the types' member lists fill up; no test adds to Members directly.
        type.Members.Add(this);
      }

      public string ShortName { get; }
      public ITypeElement ContainingType { get; }
      public IType ReturnType => null;
    }

    private sealed class Method : Member, IMethod, IOverridableMember
    {
      public Method(string name, Class type) : base(name, type)
      {
      }

      public bool IsAbstract => false;
      public bool IsVirtual { get; set; }
      public bool IsOverride { get; set; }
      public bool IsSealed { get; set; }
    }

    private sealed class Constructor : Member, IConstructor
    {
      /// <summary>
      /// Every constructor has the name ".ctor", so the constructors of one type share a name.
      /// </summary>
      public Constructor(Class type) : base(".ctor", type)
      {
      }

      public bool IsDefault => false;
      public bool IsPrimary => false;
    }
  }
}
