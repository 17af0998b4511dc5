/*
 * Tree node for a predictive-debugger value whose data item is a SavedEdge. It exposes the
 * innermost evaluation behind any decorators and reports whether that evaluation's property name
 * is written in indexer form.
 */
using System.Linq;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
    internal class PredictiveModelNode : NodeWithAsyncChildren
    {
        public bool IsIndex
        {
            get
            {
                // Only VS predictive evaluations are checked. A name such as "[3]" gives true,
                // while null, empty or unbracketed names give false.
                if (GetImplementation() is IVSPredictiveEvaluation evaluation)
                {
                    var property = evaluation.Property;
                    var name = property.GetName();
                    return name != null && name.Length > 0 && name.First() == '[' && name.Last() == ']';
                }
                
                return false;
            }
        }

        public PredictiveModelNode(RichTextLiveTreeModel model, object dataItem,
            IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent) : base(model, dataItem,
            throttlingGroupingEvent)
        {
        }

        /// <summary>
        /// Returns null when the data item is not a SavedEdge carrying a predictive evaluation.
        /// </summary>
        public IPredictiveEvaluation GetImplementation()
        {
            if (!(DataValue is SavedEdge { Evaluation: IPredictiveEvaluation evaluation }))
                return null;

            // Decorators may be nested, so the loop unwraps until a non-decorator evaluation
            // remains.
            while (evaluation is IPredictiveEvaluationDecorator decorator)
                evaluation = decorator.Implementation;

            return evaluation;
        }
    }
}
