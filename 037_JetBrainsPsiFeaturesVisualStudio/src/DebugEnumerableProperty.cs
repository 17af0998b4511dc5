/*
 * Represents one slice of a parent debugger property's elements, starting at Start and ending
 * before Stop, as a node in the debugger property tree, and builds its children on request.
 * BuildChildren (main thread only) and BuildChildrenAsync read elements directly when the slice
 * holds at most 200 entries. Each element is wrapped as a DebugProperty2, and those whose names
 * appear in the pure-children setting are re-evaluated. Larger slices are split into nested
 * DebugEnumerableProperty blocks of 100. myChildren stays null until a build starts, so
 * IsChildrenBuilt turns true as soon as the list exists, and disposal disposes whatever children
 * it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.Util;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
    public class DebugEnumerableProperty : JetBrains.Util.SafeDisposable, IDebugProperty, IEquatable<IDebugProperty>
    {
        private readonly IDebugProperty myParent;
        private readonly SafeDebugExpressionContextHolder myDebugExpressionContextHolder;
        private readonly bool myAllowImplicitFunctionEvaluation;
        /// <summary>
        /// Absolute index of the first element in this slice; element positions are counted from it
        /// when children are fetched.
        /// </summary>
        private readonly int myStart;
        /// <summary>
        /// Exclusive end of the slice, so Stop minus Start is the number of elements covered.
        /// </summary>
        private readonly int myStop;
        /// <summary>
        /// For a nested block this is its block number within the parent slice, assigned in
        /// FillBlocks.
        /// </summary>
        private readonly int myIndexInParent;
        private readonly DebugPropertyOrStackFrame myWrapper;
        private readonly enum_DEBUGPROP_INFO_FLAGS myFlags;
        private readonly IContextBoundSettingsStore myBoundSettingsStore;
        /// <summary>
        /// Null until a build begins; after that both build paths add children to this list.
        /// </summary>
        private List<IDebugProperty> myChildren;
        private SyncEvaluator mySyncEvaluator;

        public DebugEnumerableProperty(DebugPropertyOrStackFrame wrapper, enum_DEBUGPROP_INFO_FLAGS flags, SyncEvaluator syncEvaluator, int start, int end, int indexInParent,
            IDebugProperty parent, SafeDebugExpressionContextHolder debugExpressionContextHolder, bool allowImplicitFunctionEvaluation,
            IContextBoundSettingsStore boundSettingsStore)
            : base(true)
        {
            myParent = parent;
            myDebugExpressionContextHolder = debugExpressionContextHolder;
            myAllowImplicitFunctionEvaluation = allowImplicitFunctionEvaluation;
            myBoundSettingsStore = boundSettingsStore;

            myStart = start;
            myStop = end;
            myIndexInParent = indexInParent;
            myWrapper = wrapper;
            myFlags = flags;
            mySyncEvaluator = syncEvaluator;
        }

        public int IndexInParent => myIndexInParent;

        public bool HasChildren => true;

        public bool CanBeReevaluated => false;

        public bool HasSideEffect => false;

        public bool HasError => false;

        public bool IsChildrenBuilt()
        {
            return myChildren != null;
        }

        public IDebugProperty Parent => myParent;
        public int Start => myStart;
        public int Stop => myStop;

        public IList<IDebugProperty> GetChildren()
        {
            return myChildren;
        }

        public void Reevaluate()
        {
        }

        public Task ReevaluateAsync()
        {
            return Task.CompletedTask;
        }

        public async Task BuildChildrenAsync(Lifetime lifetime)
        {
            // Installs a list only when none exists, so a repeated async build keeps and appends
            // to the existing list instead of replacing it.
            Interlocked.CompareExchange(ref myChildren, new List<IDebugProperty>(), null);
            await mySyncEvaluator.Locks.Tasks.YieldTo(lifetime);
            DebugVisualizerSettingHelper helper = new DebugVisualizerSettingHelper(myBoundSettingsStore);
            // The pure-children setting is looked up for the nearest DebugProperty2 found by
            // walking Parent links upward; if there is none, null is passed to the helper.
            HashSet<string> pureProperties = new HashSet<string>(helper.GetPureChildren(Parent.TraverseAcross(x => x.Parent).FirstOrDefault(x => x is DebugProperty2) as DebugProperty2));

            // Example: Start 0 and Stop 350 give 350, which is over 200, so the slice becomes
            // blocks instead of 350 direct children.
            int amount = myStop - myStart;
            if (amount <= 200)
            {
                IDebugBuiltChildren childrenEnumerator = await mySyncEvaluator.DebugBuildChildrenAsync(lifetime, myWrapper, myFlags, myStart, amount);
                using (childrenEnumerator as IDisposable)
                {
                    // FillChildren asserts the main thread, so execution moves to the main
                    // dispatcher before the fetched elements are wrapped.
                    await mySyncEvaluator.Locks.Tasks.YieldTo(lifetime, Scheduling.MainDispatcher);
                    FillChildren(childrenEnumerator);
                    await ReevaluateIfNeededAsync(lifetime, pureProperties);
                }
            }
            else
                FillBlocks(amount, 100, myFlags);
        }

        public void BuildChildren()
        {
            // Unlike the async path, this replaces any existing list unconditionally.
            mySyncEvaluator.Locks.AssertMainThread();
            myChildren = new List<IDebugProperty>();
            DebugVisualizerSettingHelper helper = new DebugVisualizerSettingHelper(myBoundSettingsStore);
            HashSet<string> pureProperties = new HashSet<string>(helper.GetPureChildren(Parent.TraverseAcross(x => x.Parent).FirstOrDefault(x => x is DebugProperty2) as DebugProperty2));
            int amount = myStop - myStart;
            if (amount <= 200)
            {
                using (var childrenEnumerator = mySyncEvaluator.DebugBuiltChildrenLegacy(myWrapper.Property2, myFlags, myStart, amount))
                {
                    FillChildren(childrenEnumerator);
                    ReevaluateIfNeeded(pureProperties);
                }
            }
            else
                FillBlocks(amount, 100, myFlags);
        }

        private async Task ReevaluateIfNeededAsync(Lifetime lifetime, HashSet<string> pureProperties)
        {
            foreach (IDebugProperty child in myChildren)
            {
                if (child is DebugProperty2 property2 && property2.CanBeReevaluated && pureProperties.Contains(property2.GetName()))
                {
                    // Yielding before each re-evaluation lets other queued work run between
                    // successive evaluations.
                    await Task.Yield();
                    await property2.ReevaluateAsync(lifetime);
                }
            }
        }

        private void ReevaluateIfNeeded(HashSet<string> pureProperties)
        {
            foreach (IDebugProperty child in myChildren)
            {
                if (child is DebugProperty2 property2 && property2.CanBeReevaluated && pureProperties.Contains(property2.GetName()))
                {
                    child.Reevaluate();
                }
            }
        }

        private void FillChildren(IDebugBuiltChildren rawChildren)
        {
            mySyncEvaluator.Locks.AssertMainThread();
            if (rawChildren == null)
                return;
            for (int i = 0; i < rawChildren.Fetched; i++)
            {
                // The fetched results are indexed by absolute element position, while the child's
                // own index i is relative to this slice.
                DEBUG_PROPERTY_INFO info = rawChildren[myStart + i];
                var prop = new DebugProperty2(info.pProperty, info, i, this, null, myDebugExpressionContextHolder, myAllowImplicitFunctionEvaluation, myBoundSettingsStore);
                myChildren.Add(prop);
            }
        }

        private void FillBlocks(int count, int block, enum_DEBUGPROP_INFO_FLAGS flags)
        {
            // Ceiling division: a count of 250 with block 100 gives 2 + 1 = 3 blocks.
            int blockCount = count / block + (count % block != 0 ? 1 : 0);
            for (int i = 0; i < blockCount; i++)
            {
                int start = i * block + myStart;
                // For block 2 of count 250 with Start 0, start is 200 and end is min(250, 300) =
                // 250, so the last block is shorter; adding myStart keeps nested bounds absolute.
                int end = Math.Min(count, (i + 1) * block) + myStart;
                myChildren.Add(new DebugEnumerableProperty(myWrapper, flags, mySyncEvaluator, start, end, i, this, myDebugExpressionContextHolder,
                    myAllowImplicitFunctionEvaluation, myBoundSettingsStore));
            }
        }

        public bool Equals(IDebugProperty other)
        {
            // Reference equality: two wrappers over the same range are still different properties.
            return this == other;
        }

        protected override void DisposeUnmanagedResources()
        {
            // Children exist only after a build, so an unbuilt node has nothing to dispose.
            if (myChildren != null)
                foreach (IDebugProperty child in myChildren)
                    child.Dispose();
        }
    }
}
