/*
 * Computes, for each requested type element, which other types it depends on and records the
 * results in a TypeElementsDependenciesStore. Execute runs under read access and enqueues one job
 * per valid target on a task barrier, with cancellation tied to the progress indicator. Each job
 * clears the target's old entries, resolves references in its source files, then walks its
 * members, its supertypes and its attributes. Members are dispatched by kind: fields and events
 * add aggregations and usages, methods and properties add return types and body usages,
 * constructors add injection dependencies from parameter types, and nested types are processed
 * recursively. The same store instance is passed to every job.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.IoC;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.Util;
using JetBrains.Util.DataStructures;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies
{
  /// <summary>
  /// Solution-level component; its only public entry point is Execute, and all other members are
  /// helpers reached from the per-target jobs.
  /// </summary>
  [SolutionComponent]
  public class TypeDependenciesSearcher
  {
    private readonly JetBrains.ProjectModel.ISolution mySolution;
    private readonly IShellLocks myLocks;
    private readonly ISearchReferenceVisitor myDefaultReferenceVisitor;
    private readonly IFinder myFinder;

    public TypeDependenciesSearcher(
      JetBrains.ProjectModel.ISolution solution,
      IShellLocks locks,
      InversionOfControlService iocService)
    {
      mySolution = solution;
      myLocks = locks;
      myFinder = mySolution.GetPsiServices().AsyncFinder;
      myDefaultReferenceVisitor = LanguageManager.Instance.GetService<ISearchReferenceVisitor, KnownLanguage>();
    }

    /// <summary>
    /// Requires read access on the calling thread. Targets whose IsValid check fails are skipped
    /// and never enqueued. Progress advances once per processed target, after that target has been
    /// fully walked.
    /// </summary>
    public void Execute(
      TypeElementsDependenciesStore store,
      ICollection<ITypeElement> targets,
      IProgressIndicator progressIndicator)
    {
      myLocks.AssertReadAccessAllowed();
      // While this cookie is alive, interruptible work checks progressIndicator.IsCanceled to
      // decide whether to stop.
      using (new InterruptableActivityCookie(() => progressIndicator.IsCanceled))
      {
        using (TaskBarrier barrier = myLocks.Tasks.CreateBarrier(mySolution.GetLifetime(), null, false, true, TaskCreationOptions.None))
        {
          progressIndicator.Start(targets.Count);
          progressIndicator.TaskName = "Processing type elements";
          foreach (ITypeElement typeElement in targets)
          {
            if (typeElement.IsValid())
            {
              barrier.EnqueueJob(() =>
              {
                ProcessSingleTypeElement(typeElement, store);
                // Jobs on the barrier may run on different threads, so the item text and the
                // Advance call are made together under one static lock to keep each update paired.
                lock (ourLockObj)
                {
                  progressIndicator.CurrentItemText = typeElement.ShortName;
                  progressIndicator.Advance();
                }
              }, UniversalModuleReferenceContext.Instance);
            }
          }
        }
      }
      // Called only after both the barrier and the cancellation cookie scopes have been left.
      progressIndicator.Stop();
    }

    /// <summary>
    /// Removes the target's stored dependencies first, so running it again for the same type
    /// replaces the earlier results instead of adding to them. Nested types reach this method again
    /// through ProcessSingleTypeMember and get their own constructor-parameter set.
    /// </summary>
    private void ProcessSingleTypeElement(ITypeElement target, TypeElementsDependenciesStore store)
    {
      store.RemoveTypeDependencies(target);
      HybridCollection<IPsiSourceFile> sourceFiles = target.GetSourceFiles();
      foreach (IPsiSourceFile sourceItem in sourceFiles)
      {
        IFile primaryPsiFile = sourceItem.GetPrimaryPsiFile();
        // Asserts that every source file of the target has a primary PSI file before references in
        // it are resolved.
        primaryPsiFile.AssertNotNull("primaryPsiFile");
        // Resolves the non-qualified signature references of each file before any member is
        // walked, so the reference resolution in later steps works on files already processed this
        // way.
        new AllNonQualifiedSignatureReferencesResolver().Process(primaryPsiFile, null);
      }
      // Shared by every member of this target, so a type that appears in the parameters of several
      // constructors adds only one Injection dependency. For example, two constructors both taking
      // ILogger give one injection of ILogger.
      JetHashSet<IClrDeclaredElement> allCtorParameters = new JetHashSet<IClrDeclaredElement>();
      foreach (ITypeMember member in (IEnumerable<ITypeMember>) target.GetMembers())
        ProcessSingleTypeMember(member, target, store, allCtorParameters);
      ProcessExtendsList(target, store);
      ProcessAttributes(target, store, target);
    }

    /// <summary>
    /// For each attribute on the owner, records the attribute's own type as a usage, with the
    /// owning type as the occurrence, then examines its named and positional arguments. Attribute
    /// types with no type element add nothing.
    /// </summary>
    private void ProcessAttributes(IAttributesOwner attributesOwner, TypeElementsDependenciesStore store, ITypeElement ownerTypeElement)
    {
      IList<IAttributeInstance> attributeInstances = attributesOwner.GetAttributeInstances(false);
      foreach (IAttributeInstance attributeInstance in (IEnumerable<IAttributeInstance>) attributeInstances)
      {
        ITypeElement typeElement = attributeInstance.GetAttributeType().GetTypeElement();
        if (typeElement != null)
        {
          DeclaredElementOccurrence occurrence = new DeclaredElementOccurrence(ownerTypeElement, OccurrenceType.OccurrenceElement);
          store.AddUsage(ownerTypeElement, typeElement, occurrence, true);
        }

        foreach (Pair<string, AttributeValue> pair in attributeInstance.NamedParameters())
          ProcessAttributeParameter(pair.Second, store, ownerTypeElement);
        foreach (AttributeValue positionParameter in attributeInstance.PositionParameters())
          ProcessAttributeParameter(positionParameter, store, ownerTypeElement);
      }
    }

    /// <summary>
    /// Two independent checks. An array argument contributes the scalar element type of its array
    /// type, and a typeof argument contributes the referenced type. The individual values inside an
    /// array are not examined.
    /// </summary>
    private void ProcessAttributeParameter(AttributeValue attributeValue, TypeElementsDependenciesStore store, ITypeElement ownerTypeElement)
    {
      if (attributeValue.IsArray && attributeValue.ArrayType != null)
      {
        ITypeElement typeElement = attributeValue.ArrayType.ElementType.GetScalarType()?.GetTypeElement();
        if (typeElement != null)
        {
          DeclaredElementOccurrence occurrence = new DeclaredElementOccurrence(ownerTypeElement, OccurrenceType.OccurrenceElement);
          store.AddUsage(ownerTypeElement, typeElement, occurrence, true);
        }
      }

      if (!attributeValue.IsType || attributeValue.TypeValue == null)
        return;
      ITypeElement typeValueElement = attributeValue.TypeValue.GetScalarType()?.GetTypeElement();
      if (typeValueElement == null)
        return;
      DeclaredElementOccurrence typeValueOccurrence = new DeclaredElementOccurrence(ownerTypeElement, OccurrenceType.OccurrenceElement);
      store.AddUsage(ownerTypeElement, typeValueElement, typeValueOccurrence, true);
    }

    /// <summary>
    /// Three passes over the supertypes. Direct supertypes become Inheritance dependencies. Types
    /// found inside direct supertypes become usages. Indirect ancestors become
    /// InheritanceTypeDependency entries.
    /// </summary>
    private void ProcessExtendsList(ITypeElement sourceTypeElement, TypeElementsDependenciesStore store)
    {
      // The set of direct supertypes is used as a membership test by the second and third passes.
      JetHashSet<IDeclaredType> immediateSuperTypes = sourceTypeElement.GetSuperTypes().ToJetHashSet<IDeclaredType>();
      foreach (IDeclaredType declaredType in immediateSuperTypes)
      {
        ITypeElement typeElement = declaredType.GetTypeElement();
        // Excluding object keeps every class from gaining an inheritance edge to it.
        if (typeElement != null && !typeElement.IsObjectClass())
        {
          TypeElementsDependency dependency = new TypeElementsDependency(store, sourceTypeElement, typeElement, TypeElementDependencyType.Inheritance, sourceTypeElement, typeElement);
          store.AddDependency(sourceTypeElement, dependency);
        }
      }
      // The visitor reaches each direct supertype and the types nested inside it. The supertype
      // itself is skipped by the Contains check, so for a base List<Foo> only Foo is recorded as a
      // usage.
      foreach (IDeclaredType typeArgument in immediateSuperTypes)
      {
        DelegatingTypeVisitor delegatingTypeVisitor = new DelegatingTypeVisitor();
        delegatingTypeVisitor.ProcessDeclaredType = declaredType =>
        {
          if (immediateSuperTypes.Contains(declaredType))
            return;
          ITypeElement typeElement = declaredType.GetTypeElement();
          if (typeElement == null)
            return;
          DeclaredElementOccurrence occurrence = new DeclaredElementOccurrence(sourceTypeElement, OccurrenceType.OccurrenceElement);
          store.AddUsage(sourceTypeElement, typeElement, occurrence, false);
        };
        typeArgument.Accept(delegatingTypeVisitor);
      }
      // All supertypes minus the direct ones leaves the indirect ancestors. For C : B and B : A,
      // only A is recorded here.
      IDeclaredType[] allSuperTypes = sourceTypeElement.GetAllSuperTypes(null, null);
      foreach (IDeclaredType dt in allSuperTypes)
      {
        if (!immediateSuperTypes.Contains(dt))
        {
          ITypeElement typeElement = dt.GetTypeElement();
          if (typeElement != null)
          {
            InheritanceTypeDependency dependency = new InheritanceTypeDependency(store, sourceTypeElement, typeElement, false);
            store.AddDependency(sourceTypeElement, dependency);
          }
        }
      }
    }

    /// <summary>
    /// True only when the element owns attributes and carries CompilerGeneratedAttribute; every
    /// other element gives false.
    /// </summary>
    internal static bool IsCompilerGenerated(IDeclaredElement element)
    {
      return element is IAttributesOwner attributesOwner && attributesOwner.HasAttributeInstance(PredefinedType.COMPILER_GENERATED_ATTRIBUTE_CLASS, false);
    }

    /// <summary>
    /// Compiler-generated members are ignored entirely. Fields whose IsField is false add nothing.
    /// </summary>
    private void ProcessSingleTypeMember(ITypeMember targetTypeMember, ITypeElement ownerTypeElement, TypeElementsDependenciesStore store, JetHashSet<IClrDeclaredElement> allCtorParameters)
    {
      if (IsCompilerGenerated(targetTypeMember))
        return;
      if (targetTypeMember is IField field)
      {
        if (field.IsField)
          ProcessField(field, ownerTypeElement, store);
      }
      else
      {
        // Events are handled like fields and return early, so they never reach the method and
        // property path.
        if (targetTypeMember is IEvent evt)
        {
          ProcessEvent(evt, ownerTypeElement, store);
          return;
        }
        // A nested type is walked as a full type element and then still passes through
        // ProcessMethodOrProperty as a member of its owner.
        if (targetTypeMember is ITypeElement typeElement)
          ProcessSingleTypeElement(typeElement, store);
        ProcessMethodOrProperty(targetTypeMember, ownerTypeElement, store, allCtorParameters);
      }
    }

    /// <summary>
    /// An event's type is treated like a field type, so it becomes an aggregation.
    /// </summary>
    private void ProcessEvent(IEvent @event, ITypeElement ownerTypeElement, TypeElementsDependenciesStore store)
    {
      ProcessField(@event, ownerTypeElement, store);
    }

    /// <summary>
    /// The field's main type becomes an aggregation. Every other declared type found inside it
    /// becomes both a usage and a UsagesDependency. For a field of type List&lt;Foo&gt;, List is
    /// aggregated and Foo is a usage. Declarations are then scanned for references and attributes.
    /// </summary>
    private void ProcessField(ITypeMember field, ITypeElement ownerTypeElement, TypeElementsDependenciesStore store)
    {
      // Set semantics remove duplicates, so Dictionary<Foo, Foo> records Foo only once.
      JetHashSet<ITypeElement> usedTypeElementsSet = new JetHashSet<ITypeElement>();
      IType fieldType = field.Type();
      if (fieldType == null)
        return;
      ITypeElement returnTypeElement = GetReturnTypeElement(fieldType);
      if (returnTypeElement != null)
      {
        DeclaredElementOccurrence occurrence = new DeclaredElementOccurrence(field, OccurrenceType.OccurrenceElement);
        store.AddAggregation(ownerTypeElement, returnTypeElement, occurrence, field);
      }
      fieldType.Accept(new DelegatingTypeVisitor()
      {
        ProcessDeclaredType = dt =>
        {
          ITypeElement typeElement = dt.GetTypeElement();
          if (typeElement == null)
            return;
          usedTypeElementsSet.Add(typeElement);
        }
      });
      foreach (ITypeElement typeElement in usedTypeElementsSet)
      {
        if (!typeElement.Equals(returnTypeElement))
        {
          DeclaredElementOccurrence occurrence = new DeclaredElementOccurrence(field, OccurrenceType.OccurrenceElement);
          store.AddUsage(ownerTypeElement, typeElement, occurrence, false);
          UsagesDependency dependency = new UsagesDependency(store, ownerTypeElement, typeElement);
          store.AddDependency(ownerTypeElement, dependency);
        }
      }
      IList<IDeclaration> declarations = field.GetDeclarations();
      foreach (IDeclaration declaration in (IEnumerable<IDeclaration>) declarations)
        ProcessTypeMemberBodyAndAttrs(declaration, ownerTypeElement, store, field);
    }

    /// <summary>
    /// Returns the type element of a declared type, or of a one-level array's declared element
    /// type, so Foo[] yields Foo. Foo[][] yields null because its element type is itself an array,
    /// and so does any type that is neither declared nor an array.
    /// </summary>
    private static ITypeElement GetReturnTypeElement(IType fieldType)
    {
      if (fieldType is IDeclaredType declaredType)
      {
        ITypeElement typeElement = declaredType.GetTypeElement();
        if (typeElement != null)
          return typeElement;
      }
      if (!(fieldType is IArrayType arrayType))
        return null;
      if (!(arrayType.ElementType is IDeclaredType elementDeclaredType))
        return null;
      return elementDeclaredType.GetTypeElement();
    }

    /// <summary>
    /// A non-void type with a resolvable type element is stored as a return type. Each declaration
    /// is then handled, with constructors routed to ProcessCtor.
    /// </summary>
    private void ProcessMethodOrProperty(ITypeMember targetTypeMember, ITypeElement ownerTypeElement, TypeElementsDependenciesStore store, JetHashSet<IClrDeclaredElement> parameters)
    {
      IType elementType = targetTypeMember.Type();
      if (elementType != null && !elementType.IsVoid())
      {
        ITypeElement returnTypeElement = GetReturnTypeElement(elementType);
        if (returnTypeElement != null)
          store.AddReturnType(ownerTypeElement, returnTypeElement, targetTypeMember);
      }
      IList<IDeclaration> declarations = targetTypeMember.GetDeclarations();
      foreach (IDeclaration declaration in (IEnumerable<IDeclaration>) declarations)
      {
        if (declaration.DeclaredElement is IConstructor declaredElement)
          ProcessCtor(declaration, ownerTypeElement, store, declaredElement, parameters);
        else
          ProcessTypeMemberBodyAndAttrs(declaration, ownerTypeElement, store, targetTypeMember);
      }
    }

    /// <summary>
    /// Walks every reference in the declaration and skips those without a valid document range or
    /// without a CLR declared element after resolution. A resolved member is mapped to its
    /// containing type, so a call to Console.WriteLine records Console. References back to the
    /// owner type add nothing.
    /// </summary>
    private void ProcessTypeMemberBodyAndAttrs([NotNull] IDeclaration declaration, ITypeElement ownerTypeElement, TypeElementsDependenciesStore store, IClrDeclaredElement member)
    {
      new RecursiveReferenceProcessor(reference =>
      {
        if (!reference.GetDocumentRange().IsValid())
          return;
        if (!(reference.Resolve().DeclaredElement is IClrDeclaredElement declaredElement))
          return;
        ITypeElement typeElement = declaredElement as ITypeElement ?? declaredElement.GetContainingType();
        if (typeElement == null || DeclaredElementEqualityComparer.TypeElementComparer.Equals(typeElement, ownerTypeElement))
          return;
        ReferenceOccurrence occurrence = new ReferenceOccurrence(reference, declaredElement, OccurrenceType.OccurrenceElement);
        store.AddUsage(ownerTypeElement, typeElement, occurrence, false);
      }).Process(declaration);
      // Attributes are processed only when the member owns attributes.
      if (!(member is IAttributesOwner attributesOwner))
        return;
      ProcessAttributes(attributesOwner, store, ownerTypeElement);
    }

    /// <summary>
    /// Each declared type the visitor reaches in a parameter's type adds one Injection dependency,
    /// unless an earlier constructor of the same target already added it. Body references are then
    /// collected like other members, and finally the constructor's attributes are processed.
    /// </summary>
    private void ProcessCtor(IDeclaration declaration, ITypeElement ownerTypeElement, TypeElementsDependenciesStore store, IConstructor ctor, JetHashSet<IClrDeclaredElement> allCtorParameters)
    {
      List<IParameter> parameters = ctor.Parameters.ToList<IParameter>();
      foreach (IParameter parameter in parameters)
      {
        parameter.Type.Accept(new DelegatingTypeVisitor()
        {
          ProcessDeclaredType = dt =>
          {
            ITypeElement typeElement = dt.GetTypeElement();
            if (typeElement == null || allCtorParameters.Contains(typeElement))
              return;
            allCtorParameters.Add(typeElement);
            TypeElementsDependency dependency = new TypeElementsDependency(store, ownerTypeElement, typeElement, TypeElementDependencyType.Injection, ctor, typeElement);
            store.AddDependency(ownerTypeElement, dependency);
          }
        });
      }
      new RecursiveReferenceProcessor(reference =>
      {
        if (!reference.GetDocumentRange().IsValid())
          return;
        if (!(reference.Resolve().DeclaredElement is IClrDeclaredElement declaredElement))
          return;
        // This skips only references that resolve to an injected type itself. A call such as
        // logger.Log() resolves to the method, not to the type, so it still records a usage.
        if (allCtorParameters.Contains(declaredElement))
          return;
        ITypeElement typeElement = declaredElement as ITypeElement ?? declaredElement.GetContainingType();
        if (typeElement == null || DeclaredElementEqualityComparer.TypeElementComparer.Equals(typeElement, ownerTypeElement))
          return;
        ReferenceOccurrence occurrence = new ReferenceOccurrence(reference, declaredElement, OccurrenceType.OccurrenceElement);
        store.AddUsage(ownerTypeElement, typeElement, occurrence, false);
      }).Process(declaration);
      // The cast requires the constructor to be an attributes owner.
      ProcessAttributes((IAttributesOwner) ctor, store, ownerTypeElement);
    }

    /// <summary>
    /// Static, so it is shared by every instance. It guards only the progress indicator updates in
    /// Execute.
    /// </summary>
    private static readonly object ourLockObj = new object();
  }
}
