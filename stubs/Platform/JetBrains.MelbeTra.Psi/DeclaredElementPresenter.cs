// Stand-in for the product's presentation of a declared element (the language is not looked at): its kind, where the
// style shows it, then its name in the style's form (and where its container's name stands in it).
using System;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi
{
  public static class DeclaredElementPresenter
  {
    /// <summary>The keyword of the access rights (the language is not looked at).</summary>
    public static string Format(PsiLanguageType language, AccessRights accessRights) =>
      accessRights == AccessRights.NONE ? "" : accessRights.ToString().ToLowerInvariant().Replace('_', ' ');

    /// <summary>The keyword of the parameter's kind: none for one passed by value (the language is not looked at).</summary>
    public static string Format(PsiLanguageType language, ParameterKind kind) =>
      kind == ParameterKind.REFERENCE ? "ref" : kind == ParameterKind.OUTPUT ? "out" : "";

    public static string Format(PsiLanguageType language, DeclaredElementPresenterStyle style, DeclaredElementInstance<IDeclaredElement> instance)
    {
      var element = instance.Element;
      var name = element.ShortName;
      var containingType = (element as ITypeMember)?.ContainingType;
      if (containingType != null && (style.ShowName == NameStyle.QUALIFIED || style.ShowTypeContainer == TypeContainerStyle.Short))
        name = containingType.ShortName + "." + name;
      else if (containingType != null && style.ShowName == NameStyle.FULL)
        name = containingType.GetClrName().FullName + "." + name;
      if (style.ShowEntityKind == EntityKindForm.NONE)
        return name;
      var kind = GetEntityKind(element);
      return (style.ShowEntityKind == EntityKindForm.PLURAL ? NounUtil.GetPlural(kind) : kind) + " " + name;
    }

    /// <summary>As above, of the element with the substitution; the marking points at the containing type's name, where it
    /// is shown.</summary>
    public static string Format(PsiLanguageType language, DeclaredElementPresenterStyle style, IDeclaredElement element,
      JetBrains.MelbeTra.Psi.Resolve.ISubstitution substitution, out DeclaredElementPresenterMarking marking)
    {
      marking = new DeclaredElementPresenterMarking();
      var text = Format(language, style, new DeclaredElementInstance<IDeclaredElement>(element, substitution));
      var containingType = (element as ITypeMember)?.ContainingType;
      var nameStart = text.LastIndexOf(element.ShortName, StringComparison.Ordinal);
      if (nameStart >= 0)
        marking.NameRange = new TextRange(nameStart, nameStart + element.ShortName.Length);
      if (containingType != null && (style.ShowName != NameStyle.PLAIN || style.ShowTypeContainer == TypeContainerStyle.Short))
      {
        var container = style.ShowName == NameStyle.FULL ? containingType.GetClrName().FullName : containingType.ShortName;
        var start = text.LastIndexOf(container + "." + element.ShortName, StringComparison.Ordinal);
        if (start >= 0)
          marking.ContainerRange = new TextRange(start, start + container.Length);
      }
      return text;
    }

    /// <summary>As above, of the element as it is.</summary>
    public static string Format(PsiLanguageType language, DeclaredElementPresenterStyle style, IDeclaredElement element,
      out DeclaredElementPresenterMarking marking) =>
      Format(language, style, element, JetBrains.MelbeTra.Psi.Resolve.EmptySubstitution.INSTANCE, out marking);

    private static string GetEntityKind(IDeclaredElement element)
    {
      switch (element)
      {
        case IConstructor _: return "constructor";
        case IOperator _: return "operator";
        case IAccessor _: return "accessor";
        case IMethod _: return "method";
        case IProperty property: return property.IsIndexer ? "indexer" : "property";
        case IEvent _: return "event";
        case IField _: return "field";
        case IInterface _: return "interface";
        case IClass _: return "class";
        case ITypeElement _: return "type";
        case IParameter _: return "parameter";
        case ILocalVariable _: return "local variable";
        default: return "element";
      }
    }
  }
}
