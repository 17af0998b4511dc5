/*
 * Code-behind for the XAML control that displays a TwoItemViewModel; its constructor only loads
 * the markup.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Options
{
    [View(ViewKind.NonReactive)]
    public partial class TwoItemView : UserControl, IView<TwoItemViewModel>
    {
        public TwoItemView()
        {
            this.InitializeComponent();
        }
    }
}
