/*
 * Classifies declared elements as pure, impure or unknown for the predictive debugger, based on
 * element kind. Locals, parameters and fields count as pure. Accessors defer to their owning
 * member through the base class. Constructors, operators, functions and properties each have their
 * own rule, and anything else is unknown. Switch cases are tested in order, so an element that
 * matches a more specific case listed before `IFunction` gets that case's rule.
 */
using JetBrains.Application.Threading;
using JetBrains.Metadata.Reader.API;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeAnnotations;
using JetBrains.MelbeTra.Psi.CSharp.Util;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal class VsPredictiveImpureValidator : PredictiveImpureValidator
  {
    public VsPredictiveImpureValidator(CodeAnnotationsCache annotationsCache, IModuleReferenceResolveContext resolveContext)
      : base(annotationsCache, resolveContext)
    {
    }


    protected override Pureness ValidatePurenessImpl(IDeclaredElement element)
    {
      switch (element)
      {
        case ILocalVariable _:
        case IParameter _:
          return Pureness.Pure;
        case IAccessor accessor:
          // The accessor itself is not judged; its owner's pureness, computed by the base class,
          // decides.
          return base.ValidatePureness(accessor.OwnerMember);
        case IConstructor constructor:
          return ValidatePureness(constructor);
        case IOperator @operator:
          return ValidatePureness(@operator);
        case IFunction function:
          return ValidatePureness(function);
        case IProperty property:
          return ValidatePureness(property);
        case IField _:
          return Pureness.Pure;
        default:
          return Pureness.Unknown;
      }
    }


    private Pureness ValidatePureness(IOperator @operator)
    {
      // Built-in operators are pure, and any user-defined operator counts as impure.
      return @operator.IsPredefined ? Pureness.Pure : Pureness.Impure;
    }


    private Pureness ValidatePureness(IFunction function)
    {
      using (ReadLockCookie.Create())
      using (CompilationContextCookie.GetOrCreate(ResolveContext))
      {
        // A void function can only matter through side effects, so it is impure without checking
        // annotations. Other functions are pure only when the pure-annotation provider reports
        // them as such. Both checks run under a read lock and the validator's resolve context.
        if (function.ReturnType.IsVoid())
          return Pureness.Impure;
        return AnnotationsCache.GetProvider<PureAnnotationProvider>().GetInfo(function)
          ? Pureness.Pure
          : Pureness.Impure;
      }
    }


    private Pureness ValidatePureness(IConstructor constructor)
    {
      // Only default and primary constructors are pure; every other constructor is impure.
      if (constructor.IsDefault)
        return Pureness.Pure;
      if (constructor.IsPrimary())
        return Pureness.Pure;
      return Pureness.Impure;
    }


    private Pureness ValidatePureness(IProperty property)
    {
      // Auto-properties, properties backed by a plain field, and indexers on the array type are
      // pure. Any other property is impure.
      if (property.IsAuto)
        return Pureness.Pure;
      using (ReadLockCookie.Create())
      {
        if (PredictiveUtils.IsPropertyWithBackingField(property, out _, ResolveContext))
          return Pureness.Pure;
      }

      var clrTypeName = property.ContainingType?.GetClrName();
      if (clrTypeName != null && property.IsCSharpIndexer() && clrTypeName.Equals(PredefinedType.ARRAY_FQN))
        return Pureness.Pure;

      return Pureness.Impure;
    }
  }
}
