/*
 * Represents one build event as a tree node value that can also be used as an occurrence in the
 * navigation services. The row number, icon and owning project node are stored directly. The text
 * range, rich text and project file come from lazies and are computed only when first read. The
 * occurrence information provider in this document reads TextRange and File from it, and the
 * solution given here is returned as the occurrence's solution.
 */
using System;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.UI.RichText;
using JetBrains.UI.Icons;
using JetBrains.IDE;
using JetBrains.Util;


namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{ 
  public class BuildEventNodeValue : IOccurrence, INavigatable, IBuilderTreeNodeValue
  {
    /// <summary>
    /// The default lazy caches its first computed value, so repeated reads of TextRange, Text or
    /// File all return that same value.
    /// </summary>
    private readonly Lazy<TextRange> myLazyTextRange;
    private readonly Lazy<RichText> myLazyText;
    private readonly Lazy<IProjectFile> myLazyFile;
    private readonly ISolution mySolution;

    public BuildEventNodeValue(int number, Lazy<TextRange> lazyTextRange, Lazy<RichText> lazyText,
      IconId icon, Lazy<IProjectFile> lazyFile, [NotNull] ISolution solution
      , ProjectBuildNodeValue nodeValue)
    {
      Number = number;
      Icon = icon;
      NodeValue = nodeValue;
      myLazyTextRange = lazyTextRange;
      myLazyText = lazyText;
      myLazyFile = lazyFile;
      mySolution = solution;
    }
    public int Number { get; }
    public TextRange TextRange => myLazyTextRange.Value;
    [NotNull]
    public RichText Text => myLazyText.Value;
    [NotNull]
    public IconId Icon { get; }
    [CanBeNull]
    public IProjectFile File => myLazyFile?.Value;
    public ProjectBuildNodeValue NodeValue { get; }
    ISolution IOccurrence.GetSolution()
    {
      return mySolution;
    }

    OccurrenceType IOccurrence.OccurrenceType => OccurrenceType.ReferenceOccurrence;

    bool IOccurrence.IsValid => true;

    bool INavigatable.Navigate(ISolution solution, JetBrains.Application.UI.PopupLayout.PopupWindowContextSource windowContext, bool transferFocus, JetBrains.IDE.TabOptions tabOptions)
    {
      throw new NotImplementedException();
    }

    string IOccurrence.DumpToString() => "ololo";

    OccurrencePresentationOptions IOccurrence.PresentationOptions
    {
      get
      {
        throw new NotImplementedException();
      }
      set
      {
        throw new NotImplementedException();
      }
    }
  }
}
