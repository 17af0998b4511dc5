/*
 * Holds the code-behind for the rename-file view and a WPF validation rule for the proposed file
 * name. The rule checks in a fixed order and returns only the first failure. The order is: a
 * missing value, an empty name, invalid characters, an unchanged name, an existing file in the
 * same directory, then a changed extension when that is not allowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util;
using ValidationResult = System.Windows.Controls.ValidationResult;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  /// <summary>
  /// Interaction logic for RenameFileWindow.xaml
  /// </summary>
  [View(ViewKind.Code)]
  public partial class RenameFileWindow : UserControl, IView<RdRenameFileViewModel>
  {
    public RenameFileWindow()
    {
      InitializeComponent();
    }
  }

  public class FileNameValidationRule : ValidationRule
  {
    public FileNameValidationRule([NotNull] string currentName, FileSystemPath path, bool allowChangeExtension)
    {
      myPath = path;
      myAllowChangeExtension = allowChangeExtension;
      myCurrentName = currentName;
    }

    /// <summary>
    /// Null fails, but any non-string value passes with no checks. Example with the current file
    /// a.cs and extension changes disabled: "a.cs" fails as identical. "b.txt" fails only at the
    /// last step if no b.txt exists, since txt differs from cs.
    /// </summary>
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
      if (value == null)
        return new ValidationResult(false, "Validation error. Name required.");
      if (!(value is string stringValue))
        return new ValidationResult(true, null);

      if (string.IsNullOrEmpty(stringValue))
        return new ValidationResult(false, "Name can not be an empty string");

      if (stringValue.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
        return new ValidationResult(false, "Name is not a valid file name");

      // String equality here is ordinal and case-sensitive, so changing only letter case counts as
      // a new name.
      if (Equals(stringValue, myCurrentName))
        return new ValidationResult(false, "Name is identical to current file name");

      // The new name is resolved against the current file's directory.
      if (myPath.Directory.Combine(stringValue).ExistsFile)
        return new ValidationResult(false, "File by specified location already exists");

      if (!myAllowChangeExtension && RelativePath.Parse(stringValue).ExtensionNoDot != myPath.ExtensionNoDot)
        return new ValidationResult(false, "Extension change is not allowed");

      return new ValidationResult(true, null);
    }

    private readonly FileSystemPath myPath;
    private readonly bool myAllowChangeExtension;
    private readonly string myCurrentName;
  }
}
