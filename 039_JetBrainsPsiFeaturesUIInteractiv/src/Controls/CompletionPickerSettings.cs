/*
 * Holds a completion picker's settings as data-flow properties and signals: the current completion
 * model, hooks for expanding and translating items, the item presenter, and a
 * select-all-on-completion flag. The constructor registers every member except that flag with one
 * lifetime. Dispose terminates that lifetime, which releases all registered members together.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls
{
    public class CompletionPickerSettings : IDisposable
    {
        [NotNull] public readonly JetBrains.DataFlow.Property<GotoByNameModel> CompletionModel
            = new JetBrains.DataFlow.Property<GotoByNameModel>("CompletionModel");

        /// <summary>
        /// This lifetime is defined under the eternal lifetime. Members added to it in the
        /// constructor are released when Dispose terminates it.
        /// </summary>
        public readonly ObsoleteLifetimeAndDefinitionAtTheSameTime Disposables =
            (ObsoleteLifetimeAndDefinitionAtTheSameTime) LifetimeEx.EnsureEverTerminated_FreeThreaded(
                JetBrains.DataFlow.Lifetimes.Define(EternalLifetime.Instance, "CompletionPickerSettings"),
                "CompletionPickerSettings", false);

        [NotNull] public readonly
            Signal<InOutEventArgs<object, List<object>>> ExpandPickerItem =
                new Signal<InOutEventArgs<object, List<object>>>("ExpandPickerItem");

        /// <summary>
        /// The flag starts as true. It is not added to Disposables, so Dispose leaves it untouched.
        /// </summary>
        [NotNull] public readonly IProperty<bool> IsSelectingAllTextOnCompletion = new Property<bool>("IsSelectingAllTextOnCompletion", true);

        /// <summary>
        /// The property starts with the default structured presenter, so it holds a value from
        /// construction on. It is passed through EnsureInitonly before being stored.
        /// </summary>
        [NotNull] public readonly
            JetBrains.DataFlow.Property<StructuredPresenter<TreeModelNode, IPresentableItem>> PickerItemPresenter =
                JetBrains.DataFlow.PropertyValidatorFluent.EnsureInitonly
                    (new JetBrains.DataFlow.Property<StructuredPresenter<TreeModelNode, IPresentableItem>>(
                        "PickerItemPresenter", StructuredPresenter<TreeModelNode, IPresentableItem>.Default));

        [NotNull] public readonly
            Signal<InOutEventArgs<JetPopupMenuItem, string>> TranslateCompletionItem =
                new Signal<InOutEventArgs<JetPopupMenuItem, string>>("TranslateCompletionItem");

        [NotNull] public readonly Signal<InOutEventArgs<object, string>> TranslatePickerItem =
            new Signal<InOutEventArgs<object, string>>("TranslatePickerItem");

        public CompletionPickerSettings()
        {
            Disposables.Add(CompletionModel);
            Disposables.Add(ExpandPickerItem);
            Disposables.Add(PickerItemPresenter);
            Disposables.Add(TranslateCompletionItem);
            Disposables.Add(TranslatePickerItem);
        }

        /// <summary>
        /// Terminating the lifetime releases all five members registered in the constructor at
        /// once.
        /// </summary>
        public void Dispose()
        {
            Disposables.Terminate();
        }
    }
}
