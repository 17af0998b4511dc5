/*
 * Sets up the search options dialog for overridable members. The constructor walks from each
 * chosen member up through every super member it overrides or implements, prepending them to a
 * candidate list. It then builds the checkbox flags and labels them for the first candidate.
 * UpdateFlags relabels and enables the inheritor and overload flags for whichever candidate is
 * passed in. GetPattern folds the checked, enabled flags into a SearchPattern mask, while
 * GetSearchElements handles the overloading flag by widening the elements to same-named members.
 */
namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Annotations;
  using JetBrains.Application.Progress;
  using JetBrains.Application.Threading;
  using JetBrains.Application.UI.Progress;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.Resolve;
  using JetBrains.MelbeTra.Psi.Search;
  using JetBrains.MelbeTra.Psi.Util;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.Util;

  public class SearchOverridableMemberDialog : AdvancedSearchDialog
  {
    [ItemNotNull] readonly ICollection<DeclaredElementInstance> myMembers;
    [ItemNotNull] readonly List<DeclaredElementInstance> myCandidates;

    readonly FindFlag myUsagesFlag = new FindFlag(USAGES_KEY, "&Usages");
    readonly FindFlag myTextualOccurrencesFlag = new FindFlag(TEXTUAL_OCCURRENCES_KEY, "&Textual occurrences");

    readonly FindFlag myHidingFlag = new FindFlag(HIDING_KEY, "&Hiding ");

    readonly FindFlag myInheritorsFlag = new FindFlag(INHERITED_MEMBERS_KEY, "&Implementing ");
    readonly FindFlag myOverloadsFlag = new FindFlag(OVERLOADING_KEY, "Include &overloading ");
    readonly FindFlag myLateBoundFlag = new FindFlag(LATE_BOUND_KEY, "&Dynamic references");
    /// <summary>
    /// Order here is the order GetFlags returns and the order GetPattern and GetSearchElements
    /// scan.
    /// </summary>
    [ItemNotNull] readonly List<FindFlag> myFlags = new List<FindFlag>(); 

    public SearchOverridableMemberDialog([NotNull, ItemNotNull] ICollection<DeclaredElementInstance> members,
      [NotNull]JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation.ISearchDomainContext searchDomainContext,
      [NotNull]JetBrains.Application.UI.Components.IUIApplication uiApplication,
      [NotNull]JetBrains.Application.UI.Help.HelpSystem helpSystem)
      : base(searchDomainContext, uiApplication, helpSystem)
    {
      myMembers = members;
      myCandidates = new List<DeclaredElementInstance>();
      foreach (var member in myMembers)
      {
        // Each member goes to the front, and FillBases then prepends its supers, so bases end up
        // ahead of the members that override them.
        myCandidates.Insert(0, member);
        FillBases(myCandidates, member);
      }

      myFlags.Add(myUsagesFlag);
      myFlags.Add(myInheritorsFlag);
      // When every member is an event, the overloads flag is never added, so GetSearchElements
      // cannot widen the search.
      if (myMembers.Any(member => !(member.Element is IEvent)))
        myFlags.Add(myOverloadsFlag);

      myFlags.Add(myTextualOccurrencesFlag);
      myFlags.Add(myLateBoundFlag);

      // Example: a single member M overriding B gives [M], then [B, M], so the flags are first
      // labelled for B.
      UpdateFlags(myCandidates.First());
    }

    protected override void UpdateFlags(DeclaredElementInstance element)
    {
      var member = element.Element as ITypeMember;
      // When there is no containing type, the interface check fails and the label reads
      // "Overriding".
      var type = ((IClrDeclaredElement)element.Element).GetContainingType();
      var declaredElementPresenterStyle = new DeclaredElementPresenterStyle(NameStyle.FULL) {ShowEntityKind = EntityKindForm.PERMANENT};
      // Formats the entity kind of the element and pluralises it for use in the flag captions.
      var presentablekind = NounUtil.GetPlural(DeclaredElementPresenter.Format(element.Element.PresentationLanguage, declaredElementPresenterStyle, element));
      myHidingFlag.Text = "&Hiding " + presentablekind;
      if (type is IInterface)
        myInheritorsFlag.Text = "&Implementing " + presentablekind;
      else
        myInheritorsFlag.Text = "&Overriding " + presentablekind;
      // A disabled inheritors flag is skipped by GetPattern, so INHERITORS is only requested for
      // members that can be overridden.
      if (member != null && member.CanBeOverridden())
      {
        myInheritorsFlag.Enabled = true;
      }
      else
      {
        myInheritorsFlag.Enabled = false;
      }
      myOverloadsFlag.Text = "Include &overloading " + presentablekind;
      myOverloadsFlag.Enabled = IsOverloaded(element);
    }

    static bool IsOverloaded([NotNull] DeclaredElementInstance element)
    {
      var member = element.Element as ITypeMember;
      if (member == null)
        return false;
      // Instances with a non-identity substitution are never offered the overloads option.
      if (!element.Substitution.IsIdOrEmpty())
        return false;
      var containingType = ((IClrDeclaredElement)member).GetContainingType();
      if (containingType == null)
        return false;
      // Requires at least two same-named members in the containing type.
      if (containingType.EnumerateMembers(((IDeclaredElement)member).ShortName, ((IDeclaredElement)member).CaseSensitiveName).Count() <= 1)
        return false;
      if (member is IConstructor || member is IMethod || member is IOperator)
        return true;
      var property = member as IProperty;
      // Among properties, only parameterised default properties count as overloadable.
      return property != null && ((IParametersOwner)property).Parameters.Any() && property.IsDefault;
    }

    static void FillBases([NotNull][ItemNotNull] IList<DeclaredElementInstance> bases, [NotNull]DeclaredElementInstance element)
    {
      // On the UI thread, the walk runs as a cancelable free-threaded task under a read lock.
      // Elsewhere, including the recursive calls made from inside that task, it runs directly.
      if (Shell.Instance.Locks.Dispatcher.CheckAccess())
      {
        // Captured on the calling thread so that the background task can reapply it at the
        // GetOrCreate below.
        var ctx = CompilationContextCookie.GetContext();
        var executor = Shell.Instance.GetComponent<UITaskExecutor>().FreeThreaded;
        executor.ExecuteTask("Analyzing targets", TaskCancelable.Yes, progressIndicator =>
          ReadLockCookie.Execute(() =>
          {
            // Cancelling interrupts the walk. The list keeps whatever bases were added so far, as
            // the progress text tells the user.
            using (new InterruptableActivityCookie(() => progressIndicator.IsCanceled))
            {
              progressIndicator.TaskName = "Searching for quasi implementations...";
              progressIndicator.CurrentItemText = "Press 'Cancel' to continue search without quasi implementations";
              using (CompilationContextCookie.GetOrCreate(ctx))
                FillBasesInternal(bases, element);
            }
          }));
      } else
        FillBasesInternal(bases, element);
    }

    static void FillBasesInternal(IList<DeclaredElementInstance> bases, [NotNull] DeclaredElementInstance element)
    {
      // Plain instances are wrapped with their substitution kept. An element that is not an
      // IOverridableMember makes this cast throw.
      var member = element as OverridableMemberInstance ?? new OverridableMemberInstance((IOverridableMember)element.Element, element.Substitution);
      foreach (var instance in member.GetImmediateSuperMembers(true, null))
      {
        // The Contains check keeps each super once, but the recursion below still revisits supers
        // already present.
        if (!bases.Contains(instance))
          bases.Insert(0, instance);
        FillBases(bases, instance);
      }
    }

    protected override ICollection<DeclaredElementInstance> GetCandidates()
    {
      return myCandidates;
    }
    protected override ICollection<DeclaredElementInstance> GetOriginalElements()
    {
      return myMembers;
    }

    /// <summary>
    /// Same element the constructor passed to UpdateFlags.
    /// </summary>
    protected override DeclaredElementInstance GetDefaultCandidate()
    {
      return myCandidates.First();
    }

    protected override IList<FindFlag> GetFlags()
    {
      return myFlags;
    }

    public override SearchPattern GetPattern()
    {
      // Example: Usages and Textual occurrences checked give FIND_REFERENCES | FIND_USAGES |
      // FIND_TEXT_OCCURRENCES. The overloading flag adds nothing here.
      var result = SearchPattern.NONE;
      foreach (var flag in myFlags)
      {
        if (flag.Value && flag.Enabled)
        {
          if (flag.Expression == USAGES_KEY)
            result |= SearchPattern.FIND_REFERENCES | SearchPattern.FIND_USAGES;
          else if (flag.Expression == TEXTUAL_OCCURRENCES_KEY)
            result |= SearchPattern.FIND_TEXT_OCCURRENCES;
          else if (flag.Expression == LATE_BOUND_KEY)
            result |= SearchPattern.FIND_LATE_BOUND_USAGES;
          else if (flag.Expression == INHERITED_MEMBERS_KEY)
            result |= SearchPattern.INHERITORS;
        }
      }

      return result;
    }

    public override ICollection<DeclaredElementInstance> GetSearchElements()
    {
      var searchElements = base.GetSearchElements();
      foreach (var flag in myFlags)
      {
        // The first checked overloading flag replaces the whole result with overloads.
        if (flag.Value && flag.Expression == OVERLOADING_KEY)
        {
          var overloadElements = new List<DeclaredElementInstance>();
          foreach (var declaredElement in searchElements)
          {
            // Elements without a containing type are dropped. Each overload is created without a
            // substitution. Example: Foo(int) in a type that also has Foo() yields both.
            var member = (IClrDeclaredElement)declaredElement.Element;
            var containingType = member.GetContainingType();
            if (containingType != null)
              foreach (var overloadMember in containingType.EnumerateMembers(((IDeclaredElement)member).ShortName, ((IDeclaredElement)member).CaseSensitiveName))
              {
                overloadElements.Add(new DeclaredElementInstance(overloadMember));
              }
          }

          return overloadElements;
        }
      }
      return searchElements;
    }
  }
}
