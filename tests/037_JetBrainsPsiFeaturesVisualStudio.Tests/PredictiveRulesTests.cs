/*
 * Tests three rule sets of the predictive debugger. First, VsPredictiveImpureValidator rates the
 * purity of minimal declared-element classes built at the bottom of the fixture, whose flags
 * (predefined, default, primary, auto, indexer, containing type, owner) each test sets. Second,
 * PredictiveButtonBase moves between its states as methods change, runs are reset and the current
 * method is toggled; the Button subclass draws nothing, so only the base's state logic runs.
 * Third, TypeUtils turns the debugger's type names into code-model types against a minimal module.
 */
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.DocumentModel;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Reader.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeAnnotations;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button;
using NUnit.Framework;
using Pureness = JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.PredictiveImpureValidator.Pureness;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  /// <summary>The predictive debugger's rules of its button's states, and of what it may evaluate ahead.</summary>
  [TestFixture]
  public class PredictiveRulesTests
  {
    /// <summary>
    /// A new validator is made for each element. None of the element classes carries an annotation,
    /// so a method that is neither void nor marked pure rates as impure.
    /// </summary>
    private static Pureness Of(IDeclaredElement element) =>
      new VsPredictiveImpureValidator(new CodeAnnotationsCache(), new Modules()).ValidatePureness(element);

    [Test]
    public void ValuesBuiltInOperatorsConstructorsAndPropertiesArePureOnlyWhenTheyCannotRunCodeOrChangeState()
    {
      Assert.That(Of(new Local()), Is.EqualTo(Pureness.Pure));
      Assert.That(Of(new Field()), Is.EqualTo(Pureness.Pure));
      // Only the predefined flag differs between this operator and the next, and it alone decides
      // between pure and impure.
      Assert.That(Of(new Operator(true)), Is.EqualTo(Pureness.Pure));
      Assert.That(Of(new Operator(false)), Is.EqualTo(Pureness.Impure));
      Assert.That(Of(new Method("System.Void")), Is.EqualTo(Pureness.Impure), "a void method only has side effects");
      Assert.That(Of(new Method("System.Int32")), Is.EqualTo(Pureness.Impure), "not annotated as pure");
      // A type element is rated neither pure nor impure.
      Assert.That(Of(new TypeElement()), Is.EqualTo(Pureness.Unknown));
      // Constructors and properties are pure only when they cannot run code.
      Assert.That(Of(new Constructor(isDefault: true, isPrimary: false)), Is.EqualTo(Pureness.Pure));
      // Worked: a default or a primary constructor is pure; a constructor that is neither is
      // impure.
      Assert.That(Of(new Constructor(isDefault: false, isPrimary: true)), Is.EqualTo(Pureness.Pure));
      Assert.That(Of(new Constructor(isDefault: false, isPrimary: false)), Is.EqualTo(Pureness.Impure));
      Assert.That(Of(new Property(isAuto: true)), Is.EqualTo(Pureness.Pure));
      // These two indexers differ only in their containing type: on System.Array the indexer is
      // pure, on Shop.Orders it is impure.
      Assert.That(Of(new Property(isAuto: false, isIndexer: true, containingType: "System.Array")), Is.EqualTo(Pureness.Pure));
      Assert.That(Of(new Property(isAuto: false, isIndexer: true, containingType: "Shop.Orders")), Is.EqualTo(Pureness.Impure));
      // On its own, the accessor's int return would rate it impure like the plain method above; it
      // takes the rating of its owner, an auto property, instead.
      Assert.That(Of(new Accessor(new Property(isAuto: true))), Is.EqualTo(Pureness.Pure), "an accessor is as pure as its property");
    }

    [Test]
    public void TheButtonTurnsPredictionOnOncePerRunAndRemembersEachMethodsChoice()
    {
      var button = new Button();
      button.SetMethod(new Declaration("Main"));
      // Before any reset, the current method starts disabled.
      Assert.That(button.PredictionEnabled.Value, Is.EqualTo(PredictiveDebuggerState.Disabled));

      // Reset(true) turns the default on, so the current method, Main, becomes Called.
      button.Reset(true);
      Assert.That(button.PredictionEnabled.Value, Is.EqualTo(PredictiveDebuggerState.Called));
      button.SetMethod(new Declaration("Other"));
      // Once a run has been called, moving to another method gives Finished.
      Assert.That(button.PredictionEnabled.Value, Is.EqualTo(PredictiveDebuggerState.Finished), "a further method moves the run on");

      // The toggle applies to the current method, Other, and is kept for it.
      button.Toggle();
      Assert.That(button.PredictionEnabled.Value, Is.EqualTo(PredictiveDebuggerState.Disabled), "toggled off for Other");
      button.SetMethod(new Declaration("Main"));
      // Main has no toggle of its own, so it takes the default, which is on.
      Assert.That(button.PredictionEnabled.Value, Is.EqualTo(PredictiveDebuggerState.Called), "Main takes the default, on");
      button.SetMethod(new Declaration("Other"));
      // Other was toggled off, yet it reads Called: a called run outweighs that method's own
      // choice.
      Assert.That(button.PredictionEnabled.Value, Is.EqualTo(PredictiveDebuggerState.Called), "a run that was called stays so");
    }

    [Test]
    public void OneToggleAfterAResetTurnsTheCurrentMethodAwayFromTheNewDefault()
    {
      var button = new Button();
      button.SetMethod(new Declaration("Main"));
      // Reset(false) makes the default off for Main, so one toggle turns Main on and it reads
      // Called.
      button.Reset(false);

      button.Toggle();
      Assert.That(button.PredictionEnabled.Value, Is.EqualTo(PredictiveDebuggerState.Called));
    }

    [Test]
    public void TheDebuggersTypeNamesBecomeTypesOfTheCodeModel()
    {
      var module = new Module();
      // Converts a debugger type name against the minimal module.
      IType Type(string name) => TypeUtils.ToDeclaredType(name, module);
      Assert.That(Type("int").GetClrName().FullName, Is.EqualTo("System.Int32"));
      // "int[,]" becomes an array of Int32 with rank 2.
      Assert.That(Type("int[,]"), Is.EqualTo(ClrType.Array(Type("int"), 2)));
      Assert.That(Type("int?"), Is.EqualTo(TypeFactory.CreateNullableType(Type("int"), module)));
      // Tuple element names are dropped: "(int count, string)" becomes ValueTuple`2 of Int32 and
      // String.
      Assert.That(Type("(int count, string)").ToString(), Is.EqualTo("System.ValueTuple`2<System.Int32, System.String>"));
      // A plain name such as "object" is not nested.
      Assert.That(TypeUtils.IsNested("object", out _, out _), Is.False);
    }

    /// <summary>
    /// A module with no target framework and no display name.
    /// </summary>
    private sealed class Module : IPsiModule
    {
      public JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId TargetFrameworkId => null;

      public string DisplayName => null;
    }

    /// <summary>
    /// A button on the eternal lifetime whose DrawImpl does nothing.
    /// </summary>
    private sealed class Button : PredictiveButtonBase
    {
      public Button() : base(Lifetime.Eternal)
      {
      }

      protected override void DrawImpl(Lifetime lifetime, DocumentRange range)
      {
      }
    }

    private sealed class Modules : IModuleReferenceResolveContext
    {
    }

    /// <summary>
    /// A method declaration whose text and ToString are its name; each read of DeclaredElement
    /// returns a new void Method.
    /// </summary>
    private sealed class Declaration : IDeclaration
    {
      private readonly string myName;
      public Declaration(string name) => myName = name;
      public IDeclaredElement DeclaredElement => new Method("System.Void");
      public ITreeNode Parent => null;
      public string GetText() => myName;
      public override string ToString() => myName;
    }

    /// <summary>
    /// ShortName is the runtime class name, for example "Local" or "Property".
    /// </summary>
    private class Element : IClrDeclaredElement
    {
      public string ShortName => GetType().Name;
    }

    private sealed class Local : Element, ILocalVariable
    {
    }

    private sealed class TypeElement : Element, ITypeElement
    {
      /// <summary>
      /// Shop.Orders is the default name, and it becomes the containing type of each Member that
      /// does not set its own.
      /// </summary>
      public TypeElement(string name = "Shop.Orders") => Name = new ClrTypeName(name);
      public ClrTypeName Name { get; }
      public IClrTypeName GetClrName() => Name;
    }

    private class Member : Element, ITypeMember
    {
      /// <summary>
      /// The setter is protected so that Property can put in its own containing type.
      /// </summary>
      public ITypeElement ContainingType { get; protected set; } = new TypeElement();
    }

    private sealed class Field : Member, IField
    {
    }

    private class Method : Member, IMethod
    {
      /// <summary>
      /// The return type is built from the CLR name alone, for example "System.Void" for a void
      /// method.
      /// </summary>
      public Method(string returnType) => ReturnType = new ClrType(new ClrTypeName(returnType), null, true);
      public IType ReturnType { get; }
    }

    private sealed class Operator : Method, IOperator
    {
      /// <summary>
      /// Operators return System.Boolean, and only IsPredefined varies between them.
      /// </summary>
      public Operator(bool predefined) : base("System.Boolean") => IsPredefined = predefined;
      public bool IsPredefined { get; }
    }

    private sealed class Constructor : Method, IConstructor
    {
      /// <summary>
      /// Constructors are void methods with two flags that the validator reads.
      /// </summary>
      public Constructor(bool isDefault, bool isPrimary) : base("System.Void")
      {
        IsDefault = isDefault;
        IsPrimary = isPrimary;
      }

      public bool IsDefault { get; }
      public bool IsPrimary { get; }
    }

    private sealed class Property : Member, IProperty
    {
      /// <summary>
      /// Without arguments a property is not an indexer and is contained in Shop.Orders.
      /// </summary>
      public Property(bool isAuto, bool isIndexer = false, string containingType = "Shop.Orders")
      {
        IsAuto = isAuto;
        IsIndexer = isIndexer;
        ContainingType = new TypeElement(containingType);
      }

      public bool IsAuto { get; }
      public bool IsIndexer { get; }
    }

    private sealed class Accessor : Method, IAccessor
    {
      /// <summary>
      /// The accessor returns System.Int32 and points to the member it belongs to.
      /// </summary>
      public Accessor(IClrDeclaredElement owner) : base("System.Int32") => OwnerMember = owner;
      public IClrDeclaredElement OwnerMember { get; }
    }
  }
}
