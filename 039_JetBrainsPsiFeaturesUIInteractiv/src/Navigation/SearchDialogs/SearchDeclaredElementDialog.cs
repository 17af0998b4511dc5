/*
 * Advanced search dialog for a set of declared elements that offers Usages, Textual occurrences
 * and Dynamic references flags and folds the checked ones into a SearchPattern. One collection
 * serves as both the candidates and the original elements, and its first item is the default
 * candidate. Unlike the constructor dialog, it has no UpdateFlags override, so the flags keep the
 * texts they were created with.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs
{
    public class SearchDeclaredElementDialog : AdvancedSearchDialog
    {
        private readonly ICollection<DeclaredElementInstance> myMembers;
        private readonly ICollection<DeclaredElementInstance> myCandidates;

        private readonly FindFlag myUsagesFlag = new FindFlag(USAGES_KEY, "&Usages");
        private readonly FindFlag myTextualOccurrencesFlag = new FindFlag(TEXTUAL_OCCURRENCES_KEY, "&Textual occurrences");
        private readonly FindFlag myLateBoundFlag = new FindFlag(LATE_BOUND_KEY, "&Dynamic references");

        private readonly List<FindFlag> myFlags = new List<FindFlag>();

        public SearchDeclaredElementDialog(ICollection<DeclaredElementInstance> members, ISearchDomainContext searchDomainContext,
                                           IUIApplication uiApplication, HelpSystem helpSystem)
            : base(searchDomainContext, uiApplication, helpSystem)
        {
            myMembers = members;
            myCandidates = members;

            // The flags go into the list in this order, and GetFlags hands the list to the base
            // dialog.
            myFlags.Add(myUsagesFlag);
            myFlags.Add(myTextualOccurrencesFlag);
            myFlags.Add(myLateBoundFlag);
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
            // Throws InvalidOperationException when the members collection is empty.
            return myCandidates.First();
        }

        protected override IList<FindFlag> GetFlags()
        {
            return myFlags;
        }

        /// <summary>
        /// Each flag that is both checked and enabled ORs in its bits. For example, checking Usages
        /// and Textual occurrences gives FIND_USAGES | FIND_REFERENCES | FIND_TEXT_OCCURRENCES, and
        /// checking nothing gives 0.
        /// </summary>
        public override SearchPattern GetPattern()
        {
            SearchPattern result = 0;
            foreach (FindFlag findFlag in myFlags)
            {
                if (findFlag.Value && findFlag.Enabled)
                {
                    if (findFlag.Expression == USAGES_KEY)
                        result |= SearchPattern.FIND_USAGES | SearchPattern.FIND_REFERENCES;
                    else if (findFlag.Expression == TEXTUAL_OCCURRENCES_KEY)
                        result |= SearchPattern.FIND_TEXT_OCCURRENCES;
                    else if (findFlag.Expression == LATE_BOUND_KEY)
                        result |= SearchPattern.FIND_LATE_BOUND_USAGES;
                }
            }
            return result;
        }
    }
}
