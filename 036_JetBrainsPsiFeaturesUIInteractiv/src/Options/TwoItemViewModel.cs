/*
 * Pairs two child view models with headings for TwoItemView. String titles passed in are converted
 * to RichText when stored.
 */
using JetBrains.Application.UI.UIAutomation;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Options
{
    public class TwoItemViewModel : AAutomation
    {
        public TwoItemViewModel(string leftTitle, string rightTitle, IAutomation leftViewModel, IAutomation rightViewModel)
        {
            LeftTitle = leftTitle;
            RightTitle = rightTitle;
            LeftViewModel = leftViewModel;
            RightViewModel = rightViewModel;
        }

        public RichText LeftTitle { get; }
        public RichText RightTitle { get; } 
        /// <summary>
        /// Typed as IAutomation, so any child view model can fill either side.
        /// </summary>
        public IAutomation LeftViewModel { get; }
        public IAutomation RightViewModel { get; }
    }
}
