/*
 * Orders nodes of a live build tree by trying a fixed chain of type-specific rules and falling
 * back to comparing the nodes' rich text. Each Try method returns null when its rule does not
 * apply, and Compare moves on to the next rule. The order of the rules decides precedence:
 * solution event nodes come first, then project pairs, build event pairs, and
 * folder-versus-project pairs. The comparer declares no dependencies.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.UI.BindableLinq.Dependencies;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Diagnostics;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
    public class LiveTreeModelComparer : ILiveTreeModelComparer
    {
        public IEnumerable<IDependencyDefinition> Dependencies
            => EmptyList<IDependencyDefinition>.InstanceList;

        /// <summary>
        /// The first non-null rule result wins, so a solution event node sorts ahead of any other
        /// node type before any later rule is consulted.
        /// </summary>
        public int Compare(ITreeModelNode x, ITreeModelNode y)
        {
            var comparingResultPackageName = TryCompareSolutionEventNodeValue(x, y);

            if (comparingResultPackageName != null)
            {
                return comparingResultPackageName.Value;
            }

            comparingResultPackageName = TryCompareTwoProjectBuildNodeValues(x, y);

            if (comparingResultPackageName != null)
            {
                return comparingResultPackageName.Value;
            }

            comparingResultPackageName = TryCompareTwoBuildEventNodeValueValues(x, y);

            if (comparingResultPackageName != null)
            {
                return comparingResultPackageName.Value;
            }

            comparingResultPackageName = TryCompareFolderAndProjectModelElementEnvoy(x, y);

            if (comparingResultPackageName != null)
            {
                return comparingResultPackageName.Value;
            }

            // The fallback casts both nodes to IRichTextLiveTreeNode, so any node reaching this
            // point must implement it, and both rich text values must be non-null or the assertion
            // fails.
            var xText = ((IRichTextLiveTreeNode) x).ViewModel.RichText.Value;
            var yText = ((IRichTextLiveTreeNode) y).ViewModel.RichText.Value;

            return Assertion.NotNull(xText, nameof(xText)).Text.CompareTo(Assertion.NotNull(yText, nameof(yText)).Text);
        }

        [CanBeNull]
        private static int? TryCompareSolutionEventNodeValue(ITreeModelNode x, ITreeModelNode y)
        {
            var xSolutionEventNodeValue = x.DataValue as SolutionEventNodeValue;
            var ySolutionEventNodeValue = y.DataValue as SolutionEventNodeValue;

            // Null when neither node is a solution event, so later rules decide.
            if (xSolutionEventNodeValue == null && ySolutionEventNodeValue == null)
            {
                return null;
            }

            if (xSolutionEventNodeValue != null && ySolutionEventNodeValue != null)
            {
                var xText = xSolutionEventNodeValue.Text;
                var yText = ySolutionEventNodeValue.Text;

                // The only constructor sets Text to a fixed string, so two solution event nodes
                // compare as equal.
                return xText.CompareTo(yText);
            }

            // Exactly one side is a solution event, and that side sorts first: if only x is one,
            // the result is -1.
            return xSolutionEventNodeValue != null ? -1 : 1;
        }

        [CanBeNull]
        private static int? TryCompareTwoProjectBuildNodeValues(ITreeModelNode x, ITreeModelNode y)
        {
            // Applies only when both nodes are projects; a project paired with another type falls
            // through to later rules.
            if (!(x.DataValue is ProjectBuildNodeValue xProjectBuildNodeValue
                  && y.DataValue is ProjectBuildNodeValue yProjectBuildNodeValue))
            {
                return null;
            }

            // Project names are compared with string.CompareTo, which is culture-sensitive; a null
            // view model fails the assertion.
            var xName = Assertion.NotNull(xProjectBuildNodeValue.ViewModel.Value, "xProjectBuildNodeValue.ViewModel.Value").Project.Name;
            var yName = Assertion.NotNull(yProjectBuildNodeValue.ViewModel.Value, "yProjectBuildNodeValue.ViewModel.Value").Project.Name;

            return xName.CompareTo(yName);
        }

        private static int? TryCompareTwoBuildEventNodeValueValues(ITreeModelNode x, ITreeModelNode y)
        {
            if (!(x.DataValue is BuildEventNodeValue xBuildEventNodeValue
                  && y.DataValue is BuildEventNodeValue yBuildEventNodeValue))
            {
                return null;
            }

            var xProcessId = xBuildEventNodeValue.Number;
            var yProcessId = yBuildEventNodeValue.Number;

            // Build events sort by ascending Number; for example, 3 against 7 gives a negative
            // result.
            return xProcessId.CompareTo(yProcessId);
        }

        private static int? TryCompareFolderAndProjectModelElementEnvoy(ITreeModelNode x, ITreeModelNode y)
        {
            // A folder always sorts before a project, whatever their names.
            if (x.DataValue is ProjectBuildNodeValue
                && y.DataValue is BuilderFolderNodeValue)
            {
                return 1;
            }

            if (x.DataValue is BuilderFolderNodeValue
                && y.DataValue is ProjectBuildNodeValue)
            {
                return -1;
            }

            return null;
        }
    }
}
