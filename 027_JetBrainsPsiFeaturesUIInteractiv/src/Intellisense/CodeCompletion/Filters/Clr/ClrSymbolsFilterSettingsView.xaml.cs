/*
 * A WPF settings page that edits a ClrSymbolsFilter in place. Its mask, type-parameter and
 * element-kind properties write straight through to the filter and raise change notifications, and
 * each mask setter also recomputes whether OK is enabled. Per-field error messages come from the
 * IDataErrorInfo indexer: namespace, type and member masks are checked against the dotted-name
 * regex, and the assembly mask is checked against a character rule. Validate then walks each mask
 * box for binding errors and, on failure, shows every message in the error row. Static converters
 * map the combo-box labels to and from the filter's enums.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters.CustomFilters;
using JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.Filters.Clr;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intellisense.CodeCompletion.Filters.Clr
{
  public partial class ClrSymbolsFilterSettingsView : CustomFilterConfigurationPage, IDataErrorInfo
  {
    //  full name with optional glob mask
    private readonly System.Text.RegularExpressions.Regex myFullyQualifiedMaskRegex = new System.Text.RegularExpressions.Regex(@"^(\@)?(\w|\*)+(\.(\@)?(\w|\*)+)*$"
      , System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled |
        System.Text.RegularExpressions.RegexOptions.CultureInvariant);

    /// <summary>
    /// Filter handed in by the caller; setters mutate this instance directly rather than a copy.
    /// </summary>
    private readonly ClrSymbolsFilter myFilter;

    public ClrSymbolsFilterSettingsView(ClrSymbolsFilter filter)
    {
      myFilter = filter;
      InitializeComponent();
    }

    public override ICustomCompletionFilter Filter
    {
      get { return myFilter; }
    }

    public string AssemblyMask
    {
      get { return myFilter.AssemblyNameMaskString; }
      set
      {
        myFilter.AssemblyNameMaskString = value;
        OnPropertyChanged("AssemblyMask");
        // OK depends only on at least one mask being non-empty, not on validity, which Validate
        // checks separately.
        IsOkButtonEnabled = CheckFields();
      }
    }

    public string NamespaceMask
    {
      get { return myFilter.NamespaceMaskString; }
      set
      {
        myFilter.NamespaceMaskString = value;
        OnPropertyChanged("NamespaceMask");
        IsOkButtonEnabled = CheckFields();
      }
    }

    public string TypeMask
    {
      get { return myFilter.TypeMaskString; }
      set
      {
        myFilter.TypeMaskString = value;
        OnPropertyChanged("TypeMask");
        IsOkButtonEnabled = CheckFields();
      }
    }

    public string MemberMask
    {
      get { return myFilter.MemberMaskString; }
      set
      {
        myFilter.MemberMaskString = value;
        OnPropertyChanged("MemberMask");
        IsOkButtonEnabled = CheckFields();
      }
    }

    private bool CheckFields()
    {
      // Only emptiness is tested, so AssemblyMask "Foo" with the other three empty already returns
      // true.
      return (!string.IsNullOrEmpty(myFilter.AssemblyNameMaskString)
              || !string.IsNullOrEmpty(myFilter.NamespaceMaskString)
              || !string.IsNullOrEmpty(myFilter.TypeMaskString)
              || !string.IsNullOrEmpty(myFilter.MemberMaskString));
    }

    public override bool Validate()
    {
      // Stops at the first invalid box, but ShowErrors still gathers errors from all four.
      var result = IsValid(AssemblyMaskBox) && IsValid(NamespaceMaskBox) && IsValid(TypeMaskBox) && IsValid(MemberMaskBox);
      if (!result)
        ShowErrors();
      return result;
    }

    private void ShowErrors()
    {
      // Auto height reveals the error row. Clearing the inlines keeps repeated calls from piling
      // up old messages.
      ValidationErrorsRow.Height = new GridLength(1.0, GridUnitType.Auto);
      ValidationErrorsBlock.Inlines.Clear();

      var errors = new List<ValidationError>();
      errors.AddRange(Validation.GetErrors(AssemblyMaskBox));
      errors.AddRange(Validation.GetErrors(NamespaceMaskBox));
      errors.AddRange(Validation.GetErrors(TypeMaskBox));
      errors.AddRange(Validation.GetErrors(MemberMaskBox));

      for (int i = 0; i < errors.Count; i++)
      {
        ValidationErrorsBlock.Inlines.Add(new Bold(new Run(errors[i].ErrorContent.ToString())) { Foreground = System.Windows.Media.Brushes.Red });

        // Breaks go only between messages, so three errors produce two line breaks.
        if (i < errors.Count - 1)
          ValidationErrorsBlock.Inlines.Add(new LineBreak());
      }
    }

    private bool IsValid(DependencyObject obj)
    {
      // Recursive: a box counts as valid only if it and every DependencyObject in its logical
      // subtree have no error. Children that are not DependencyObjects, such as strings, are
      // skipped by OfType.
      return !Validation.GetHasError(obj) && LogicalTreeHelper.GetChildren(obj).OfType<DependencyObject>().All(IsValid);
    }

    public IEnumerable<string> AllTypeParameterKinds
    {
      // This array fixes the order of the options shown: Any, With Type Parameters, Without Type
      // Parameters.
      get { return new[] { TypeParametersKind.NoMatter, TypeParametersKind.WithTypeParameters, TypeParametersKind.WithoutTypeParameters }.
        Select(TypeParameterKindToString); }
    }

    public string SelectedTypeParameterKind
    {
      get { return TypeParameterKindToString(myFilter.HasTypeParameters); }
      set
      {
        myFilter.HasTypeParameters = StringToTypeParametersKind(value);
        OnPropertyChanged("SelectedTypeParameterKind");
      }
    }

    public string SelectedElementKind
    {
      get { return KindToString(myFilter.ElementKind); }
      set
      {
        myFilter.ElementKind = StringToKind(value);
        OnPropertyChanged("SelectedElementKind");
      }
    }

    /// <summary>
    /// Unlike the other converters this never throws: "Any" or any unknown label falls back to
    /// NoMatter.
    /// </summary>
    public static ElementKind StringToKind([NotNull] string kind)
    {
      switch (kind)
      {
        case "Namespace": return ElementKind.NamespaceKind;
        case "Interface": return ElementKind.InterfaceKind;
        case "Struct": return ElementKind.StructKind;
        case "Class": return ElementKind.ClassKind;
        case "Delegate": return ElementKind.DelegateKind;
        case "Field": return ElementKind.FieldKind;
        case "Property": return ElementKind.PropertyKind;
        case "Method": return ElementKind.MethodKind;
        case "Event": return ElementKind.EventKind;
        default: return ElementKind.NoMatter;
      }
    }

    /// <summary>
    /// These labels must match StringToTypeParametersKind exactly so a selected label converts back
    /// to the same enum value.
    /// </summary>
    public static string TypeParameterKindToString(TypeParametersKind arg)
    {
      switch (arg)
      {
        case TypeParametersKind.WithTypeParameters: return "With Type Parameters";
        case TypeParametersKind.WithoutTypeParameters: return "Without Type Parameters";
        case TypeParametersKind.NoMatter: return "Any";
        default:
          throw new ArgumentOutOfRangeException("arg");
      }
    }

    /// <summary>
    /// Throws on any label outside the three produced by TypeParameterKindToString.
    /// </summary>
    private TypeParametersKind StringToTypeParametersKind([NotNull] string kind)
    {
      switch (kind)
      {
        case "With Type Parameters": return TypeParametersKind.WithTypeParameters;
        case "Without Type Parameters":
          return TypeParametersKind.WithoutTypeParameters;
        case "Any": return TypeParametersKind.NoMatter;
        default:
          throw new ArgumentOutOfRangeException("kind");
      }
    }

    public static string KindToString(ElementKind kind)
    {
      switch (kind)
      {
        case ElementKind.NamespaceKind: return "Namespace";
        case ElementKind.InterfaceKind: return "Interface";
        case ElementKind.StructKind: return "Struct";
        case ElementKind.ClassKind: return "Class";
        case ElementKind.DelegateKind: return "Delegate";
        case ElementKind.FieldKind: return "Field";
        case ElementKind.PropertyKind: return "Property";
        case ElementKind.MethodKind: return "Method";
        case ElementKind.EventKind: return "Event";
        case ElementKind.NoMatter: return "Any";
        default:
          throw new ArgumentOutOfRangeException("kind");
      }
    }

    /// <summary>
    /// Overwritten on every indexer lookup, so it reflects only the most recently queried property.
    /// </summary>
    private bool myHasValidationErrors;

    /// <summary>
    /// WPF queries this by bound property name. Null means no error, and names other than the four
    /// masks always yield null.
    /// </summary>
    public string this[string columnName]
    {
      get
      {
        string result = null;
        switch (columnName)
        {
          case "AssemblyMask": result = ValidateAssemblyMask(); break;
          case "NamespaceMask": result = ValidateMask(myFilter.NamespaceMaskString, "namespace"); break;
          case "TypeMask": result = ValidateMask(myFilter.TypeMaskString, "type"); break;
          case "MemberMask": result = ValidateMask(myFilter.MemberMaskString, "member"); break;
        }
        myHasValidationErrors = result != null;
        return result;
      }
    }

    private string ValidateMask(string text, string name)
    {
      // An empty or null mask is not a field error; whether all masks are empty is handled by
      // CheckFields.
      if (string.IsNullOrEmpty(text))
        return null;

      // The pattern is anchored, so the count is 1 or 0. For example, "System.Coll*" matches and
      // "@System.Linq" matches through the optional @. "System..Linq" fails because every dot
      // needs a following segment.
      if (myFullyQualifiedMaskRegex.Matches(text).Count != 1)
      {
        return string.Format("Please provide a valid {0} mask", name);
      }
      return null;
    }

    private string ValidateAssemblyMask()
    {
      // Only letters, digits and dots pass, so "System.Core" is accepted but "System.*" is
      // rejected. A null mask counts as valid.
      if (myFilter.AssemblyNameMaskString != null && myFilter.AssemblyNameMaskString.Any(a => !char.IsLetterOrDigit(a) && a != '.'))
        return "Please provide a valid assembly mask";

      return null;
    }

    public string Error
    {
      // No object-level error is ever reported; all messages come through the indexer.
      get { return null; }
    }
  }
}
