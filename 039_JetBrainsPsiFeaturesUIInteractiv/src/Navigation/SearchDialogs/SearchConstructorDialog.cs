/*
 * Advanced search dialog for a set of declared elements that offers Usages and Include overloading
 * flags, then turns the user's choices into a SearchPattern and a list of elements to search. One
 * collection serves as both candidates and original elements; its first item is the default
 * candidate and drives UpdateFlags, which builds the flag texts from the element's plural
 * presentation and decides which flags are enabled. GetPattern maps checked, enabled flags to
 * pattern bits, while the overloading flag only affects GetSearchElements, which may widen the
 * base result to every same-named member of each element's containing type.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
    public class SearchConstructorDialog : AdvancedSearchDialog
    {
        private readonly ICollection<DeclaredElementInstance> myMembers;
        private readonly ICollection<DeclaredElementInstance> myCandidates;

        private readonly FindFlag myUsagesFlag = new FindFlag(USAGES_KEY, "&Usages");
        private readonly FindFlag myInheritorsFlag = new FindFlag(INHERITED_MEMBERS_KEY, "Usages of &derived ");
        private readonly FindFlag myOverloadsFlag = new FindFlag(OVERLOADING_KEY, "Include &overloading ");

        /// <summary>
        /// Handed to the base dialog by GetFlags and iterated by GetPattern and GetSearchElements.
        /// </summary>
        private readonly List<FindFlag> myFlags = new List<FindFlag>();

        public SearchConstructorDialog(ICollection<DeclaredElementInstance> members, ISearchDomainContext searchDomainContext,
                                       IUIApplication uiApplication, HelpSystem helpSystem)
            : base(searchDomainContext, uiApplication, helpSystem)
        {
            myMembers = members;
            myCandidates = members;

            myFlags.Add(myUsagesFlag);
            myFlags.Add(myOverloadsFlag);

            // An empty members collection makes First throw InvalidOperationException here, so
            // callers must pass at least one element.
            UpdateFlags(myCandidates.First());
        }

        protected override void UpdateFlags(DeclaredElementInstance element)
        {
            // The cast throws if the element is not an IClrDeclaredElement.
            var declaredElement = (IClrDeclaredElement) element.Element;
            IClass containingClass = declaredElement.GetContainingType() as IClass;
            var style = new DeclaredElementPresenterStyle(NameStyle.QUALIFIED) {ShowEntityKind = EntityKindForm.NORMAL};
            string description = NounUtil.GetPlural(DeclaredElementPresenter.Format(declaredElement.PresentationLanguage, style, element));

            myInheritorsFlag.Text = "Usages of &derived " + description;
            // Enabled only when the containing type is a class that is not sealed; a struct, an
            // interface or no containing type all fail the IClass cast and leave the flag
            // disabled.
            if (containingClass != null && ! containingClass.IsSealed)
                myInheritorsFlag.Enabled = true;
            else
                myInheritorsFlag.Enabled = false;

            myOverloadsFlag.Text = "Include &overloading " + description;
            myOverloadsFlag.Enabled = IsOverloaded(element);
        }

        /// <summary>
        /// True only when the element has no real substitution, its containing type has more than
        /// one member with the same name, and it is a constructor, method or operator, or a default
        /// property with parameters. For example, two constructors give a count of 2 and return
        /// true; a lone constructor gives 1 and returns false.
        /// </summary>
        private static bool IsOverloaded(DeclaredElementInstance element)
        {
            var typeMember = element.Element as ITypeMember;
            if (typeMember == null) return false;

            if (!element.Substitution.IsIdOrEmpty()) return false;
            var containingType = typeMember.GetContainingType();
            if (containingType == null) return false;
            var members = containingType.EnumerateMembers(typeMember.ShortName, typeMember.CaseSensitiveName).Count();
            if (members <= 1) return false;
            
            // Same-named members that are of other kinds, such as plain properties, fall through
            // to the property check below.
            if (typeMember is IConstructor || typeMember is IMethod || typeMember is IOperator) return true;

            var property = typeMember as IProperty;
            return property != null && property.Parameters.Any() && property.IsDefault;
        }

        protected override ICollection<DeclaredElementInstance> GetCandidates()
        {
            return myCandidates;
        }

        protected override ICollection<DeclaredElementInstance> GetOriginalElements()
        {
            return myMembers;
        }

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
            // Starts with no bits set; if no flag is both checked and enabled, the result is 0.
            SearchPattern result = 0;
            foreach (FindFlag findFlag in myFlags)
            {
                if (findFlag.Value && findFlag.Enabled)
                {
                    // The overloading key adds no bits here; it is handled in GetSearchElements.
                    if(findFlag.Expression == USAGES_KEY)
                        result |= SearchPattern.FIND_USAGES | SearchPattern.FIND_REFERENCES;
                    else if(findFlag.Expression == INHERITED_MEMBERS_KEY)
                        result |= SearchPattern.INHERITORS;
                }
            }
            return result;
        }

        public override ICollection<DeclaredElementInstance> GetSearchElements()
        {
            ICollection<DeclaredElementInstance> declaredElementInstances = base.GetSearchElements();
            foreach (FindFlag findFlag in myFlags)
            {
                // The first flag with the overloading key and Value true replaces the base result
                // entirely.
                if (findFlag.Value && findFlag.Expression == OVERLOADING_KEY)
                {
                    // Each input element contributes every same-named member of its containing
                    // type, wrapped without substitution; elements with no containing type add
                    // nothing. Two selected overloads of the same method each add both members,
                    // giving four entries.
                    var members = new List<DeclaredElementInstance>();
                    foreach (DeclaredElementInstance declaredElementInstance in declaredElementInstances)
                    {
                        var typeMember_ = (IClrDeclaredElement) declaredElementInstance.Element;
                        ITypeElement containingType = typeMember_.GetContainingType();
                        if (containingType != null)
                            foreach (var typeMember in containingType.EnumerateMembers(typeMember_.ShortName, typeMember_.CaseSensitiveName))
                                members.Add(new DeclaredElementInstance(typeMember));
                    }
                    return members;
                }
            }
            return declaredElementInstances;
        }
    }
}
