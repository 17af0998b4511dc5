/*
 * Builder tree node value for a solution event that carries an icon and a fixed placeholder text.
 */
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
    public class SolutionEventNodeValue : IBuilderTreeNodeValue
    {
        public IconId Icon { get; }

        public string Text { get; }

        public SolutionEventNodeValue(IconId icon)
        {
            Icon = icon;
            Text = "NO TEXT";
        }
    }
}
