/*
 * Wraps a debugger property as a predictive-evaluation result. The constructor resolves the
 * property's declared type in the given module. `Value` reformats the raw display string on every
 * read. `GetChild` finds child properties by name, building children on the main thread when
 * needed. Child wrappers reuse the module, project and evaluator, but `IsShortenEnumerable` falls
 * back to its default of false.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Diagnostics;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  public class VSPredictiveEvaluation : IPredictiveEvaluation, IVSPredictiveEvaluation
  {
    [NotNull] private readonly DebugProperty2 myProperty;
    [NotNull]
    DebugProperty2 IVSPredictiveEvaluation.Property => myProperty;

    public VSPredictiveEvaluation([NotNull] DebugProperty2 property, [NotNull] IPsiModule module, IProject project,
                                  IExpressionEvaluator evaluator, bool isShortenEnumerable = false)
    {
      // The resolve context of the module and project must be active while the type string is
      // turned into a declared type.
      using (CompilationContextCookie.GetOrCreate(module.GetResolveContextEx(project)))
      {
        myProperty          = property;
        PsiModule           = module;
        Project             = project;
        Evaluator           = evaluator;
        IsShortenEnumerable = isShortenEnumerable;

        // An empty type string leaves `Type` null, which also makes `IsException` false.
        if (!string.IsNullOrEmpty(property.DebugPropertyInfo.bstrType))
        {
          Type = TypeUtils.ToDeclaredType(property.DebugPropertyInfo.bstrType, module);
          using (CompilationContextCookie.GetOrCreate(this.GetResolveContext()))
            Assertion.Require(!Type.IsOpenType, "!Type.IsOpenType");
        }
      }
    }

    #region IPredictiveEvaluation

    public string Value
    {
      get
      {
        var value = myProperty.GetValue();
        // For a brace-wrapped value, everything from the first '[' to the last ']' becomes
        // "[...]"; for example "{List [1, 2, 3]}" gives "{List [...]}", and this result returns
        // before the next rule runs.
        if (IsShortenEnumerable && value.Length > 0 && value[0] == '{' && value.Last() == '}')
        {
          var startIndex = value.IndexOf('[');
          var endIndex = value.LastIndexOf(']');
          if (startIndex > 0 && endIndex > startIndex)
            return value.Replace(value.Substring(startIndex, endIndex - startIndex + 1), "[...]");
        }

        // A nested brace group gets collapsed when the text contains " = ": the span runs from the
        // first '{' after index 0 to the last '}' before the final one. For example, "{X = 1, Y =
        // {A}}" becomes "{X = 1, Y = {...}}".
        if (value.Length > 3 && value.StartsWith("{") && value.EndsWith("}"))
        {
          var startIndex = value.IndexOf('{', 1);
          var endIndex = value.LastIndexOf('}', value.Length - 2);
          if (startIndex > 0 && endIndex > startIndex && value.Contains(" = "))
            return value.Replace(value.Substring(startIndex, endIndex - startIndex + 1), "{...}");
        }

        // Strips the quoted name and a space from the front of an exception message; for name "x",
        // "'x' threw" has prefix length 1 + 3 = 4 and yields "threw".
        if (IsException)
        {
          var prefixLength = myProperty.DebugPropertyInfo.bstrName.Length + "'' ".Length;
          if (value.Length > prefixLength && value[0] == '\'')
            return value.Substring(prefixLength);
        }

        return value;
      }
    }


    public IType Type { get; }
    public IProject Project { get; }
    public IPsiModule PsiModule { get; }
    public bool HasChildren => myProperty.HasChildren;

    /// <summary>
    /// When the property has an error, its display value is the error text.
    /// </summary>
    public string Error => myProperty.HasError ? myProperty.GetValue() : null;
    public bool IsException => (Type != null) && myProperty.HasError;
    public bool IsShortenEnumerable { get; }
    public IExpressionEvaluator Evaluator { get; }

    public IPredictiveEvaluation GetResultView() => GetChild("Results View");


    public long GetPointer() => myProperty.GetPointer();

    public IPredictiveEvaluation GetChild(string name, string containingType = null)
    {
      // Children are built once, on the guarded main thread, before any lookup.
      if (myProperty.HasChildren && !myProperty.IsChildrenBuilt())
        TaskUtil.ExecuteOnGuardedMainWithHiddenScheduler(() => myProperty.BuildChildren(true));

      // A containing type is appended in parentheses; for example, name "Count" with type "Base"
      // looks up "Count (Base)".
      var childName = containingType != null ? $"{name} ({containingType})" : name;
      var child = myProperty.LookupChild(childName);

      // If direct lookup fails, the name is searched one level down inside each enumerable child
      // that has children, and the first match wins.
      if (child == null)
      {
        foreach (var c in myProperty.GetChildren())
        {
          if (c is DebugEnumerableProperty enumerableProperty && enumerableProperty.HasChildren)
          {
            if (!c.IsChildrenBuilt())
              TaskUtil.ExecuteOnGuardedMainWithHiddenScheduler(() => c.BuildChildren());
            child = c.GetChildren().OfType<DebugProperty2>().FirstOrDefault(x => x.GetName() == childName);
            if (child != null) break;
          }
        }
      }

      if (child == null) return null;
      return new VSPredictiveEvaluation(child, PsiModule, Project, Evaluator);
    }

    public IPredictiveEvaluation GetIndexChild(string[] index)
    {
      // Indices are joined into a bracketed name; for example, {"1", "2"} looks up "[1, 2]".
      return GetChild($"[{string.Join(", ", index)}]", null);
    }
    #endregion
  }
}
