/*
 * Wraps a Visual Studio debugger property (or a stack frame's root property) as a tree node that
 * reports its name, type, value and attribute flags, and builds child nodes on demand. The static
 * factories query the COM property once to get its initial info, and they also create root nodes.
 * Instance methods then rebuild children through SyncEvaluator, re-evaluate the expression, or set
 * a new value. Almost every COM-touching method asserts the main thread, and the async variants
 * first yield to it. Children are owned by their parent: clearing, re-evaluating, setting a value
 * or disposing the parent disposes them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Options;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.UI.Interop;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// One node in the debugger value tree. It keeps two copies of the property info: the original
  /// one, fixed at construction and used for name, type and object-id data, and a current one that
  /// Reevaluate replaces and that drives value, children and error flags.
  /// </summary>
  public class DebugProperty2 : SafeDisposable, IDebugProperty, IEquatable<IDebugProperty>
  {
    /// <summary>
    /// Null for roots made by the static factories; otherwise the node whose BuildChildren created
    /// this one.
    /// </summary>
    [NotNull] private readonly IDebugProperty myParent;

    [NotNull] private readonly EvaluationExpressionInfo myExpression;

    /// <summary>
    /// Parser context used by Reevaluate and handed down to every child; when null, Reevaluate does
    /// nothing.
    /// </summary>
    [NotNull] private readonly SafeDebugExpressionContextHolder myDebugExpressionContextHolder;

    /// <summary>
    /// Passed to children unchanged. When false and the last child is named RAW_VIEW_NAME,
    /// BuildChildren adds DEBUGPROP_INFO_NOFUNCEVAL to its fields.
    /// </summary>
    private readonly bool myAllowImplicitFunctionEvaluation;

    private readonly IDebugMemoryContext2 myMemoryContext;

    [NotNull] private readonly DebugPropertyOrStackFrame myPropertyWrapper;

    /// <summary>
    /// Snapshot taken at construction and never replaced, so GetName and GetObjectId stay stable
    /// across Reevaluate.
    /// </summary>
    private readonly DEBUG_PROPERTY_INFO myOriginalDebugPropertyInfo;

    private readonly int myIndexInParent;

    private IDebugProperty2 myProperty => myPropertyWrapper.Property2;

    [CanBeNull] private IDebugStackFrame2 myStackFrame => myPropertyWrapper.StackFrame2;

    /// <summary>
    /// Null until BuildChildren runs and again after ClearChildren or a successful
    /// SetValueAsString; IsChildrenBuilt tests exactly this.
    /// </summary>
    [CanBeNull] private List<IDebugProperty> myChildren;

    /// <summary>
    /// Starts equal to the original info and is overwritten by Reevaluate; its pProperty, when set,
    /// is the COM object BuildChildren enumerates.
    /// </summary>
    private DEBUG_PROPERTY_INFO myDebugPropertyInfo;

    [NotNull] private readonly SyncEvaluator mySyncEvaluator;
    [NotNull] private readonly IContextBoundSettingsStore myBoundSettings;

    public const string RESULTS_VIEW_NAME = "Results View";
    private const string RAW_VIEW_NAME = "Raw View";

    public DebugProperty2(
      [NotNull] IDebugProperty2 property, DEBUG_PROPERTY_INFO originalDebugPropertyInfo, int indexInParent, [NotNull] IDebugProperty parent,
      [CanBeNull] EvaluationExpressionInfo expression, [CanBeNull] SafeDebugExpressionContextHolder debugExpressionContextHolder,
      bool allowImplicitFunctionEvaluation, IContextBoundSettingsStore boundSettings) : this(
      DebugPropertyOrStackFrame.CreateAsProperty(property), originalDebugPropertyInfo, indexInParent, parent, expression, debugExpressionContextHolder, allowImplicitFunctionEvaluation, boundSettings)
    {
    }

    /// <summary>
    /// Every constructor path ends here; it stores the arguments as given and resolves
    /// SyncEvaluator from the shell, so construction needs a running shell.
    /// </summary>
    public DebugProperty2([NotNull] DebugPropertyOrStackFrame property, DEBUG_PROPERTY_INFO originalDebugPropertyInfo, int indexInParent, [NotNull] IDebugProperty parent,
      [CanBeNull] EvaluationExpressionInfo expression, [CanBeNull] SafeDebugExpressionContextHolder debugExpressionContextHolder,
      bool allowImplicitFunctionEvaluation, IContextBoundSettingsStore boundSettings) : base(true)
    {
      myParent = parent;
      myExpression = expression;
      myDebugExpressionContextHolder = debugExpressionContextHolder;
      myAllowImplicitFunctionEvaluation = allowImplicitFunctionEvaluation;
      myPropertyWrapper = property;
      myOriginalDebugPropertyInfo = originalDebugPropertyInfo;
      myDebugPropertyInfo = originalDebugPropertyInfo;
      myIndexInParent = indexInParent;
      myBoundSettings = boundSettings;

      mySyncEvaluator = Shell.Instance.GetComponent<SyncEvaluator>();
    }

    [CanBeNull]
    public static DebugProperty2 CreateFromProperty([CanBeNull] IDebugProperty2 property, [CanBeNull] string overrideName, [CanBeNull] EvaluationExpressionInfo expression,
      [CanBeNull] SafeDebugExpressionContextHolder debugExpressionContextHolder, bool allowImplicitFunctionEvaluation, IContextBoundSettingsStore boundSettingsStore)
    {
      // Returns null instead of throwing for a null property, a failed HRESULT or an already
      // released COM object, so callers must null-check the result.
      if (property == null)
      {
        ourLogger.Info("CreateFromProperty failed: unable to create property from null IDebugProperty");
        return null;
      }
      Shell.Instance.Locks.AssertMainThread();
      var dwFields = enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_STANDARD | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE_AUTOEXPAND |
                     enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP;

      var debugPropertyInfo = new DEBUG_PROPERTY_INFO[1];
      try
      {
        // Fetches standard info plus autoexpanded value and the property pointer in decimal radix
        // with no arguments; only element 0 of the one-slot array is filled.
        HResults hResult = (HResults)property.GetPropertyInfo(dwFields, 10, EVALUATION_TIMEOUT, new IDebugReference2[0], 0, debugPropertyInfo);
        if (HResultsEx.Failed(hResult))
        {
          ourLogger.Info("CreateFromProperty failed");
          return null;
        }
      }
      catch (InvalidComObjectException)
      {
        ourLogger.Info("CreateFromProperty failed");
        return null;
      }

      ourLogger.Info("CreateFromProperty for {0}", debugPropertyInfo[0].bstrName);

      // Overriding the name changes only the stored info, so GetName returns the override while
      // the debugger keeps its own name.
      if(overrideName != null)
      {
        debugPropertyInfo[0].bstrName = overrideName;
      }

      // The result is a root: parent null, index 0.
      return new DebugProperty2(property, debugPropertyInfo[0], 0, null, expression, debugExpressionContextHolder, allowImplicitFunctionEvaluation, boundSettingsStore);
    }

    /// <summary>
    /// Delegates to CreateFromProperty, which asserts it runs on the main thread.
    /// </summary>
    public static Task<DebugProperty2> CreateFromPropertyAsync([CanBeNull] IDebugProperty2 property, [CanBeNull]string overrideName, [CanBeNull] EvaluationExpressionInfo expression, [CanBeNull] SafeDebugExpressionContextHolder debugExpressionContextHolder,
      bool allowImplicitFunctionEvaluation, IContextBoundSettingsStore settings) => TaskUtil.ExecuteWithDefaultScheduler(() => CreateFromProperty(property, overrideName, expression, debugExpressionContextHolder, allowImplicitFunctionEvaluation, settings));

    [CanBeNull]
    public static DebugProperty2 CreateFromStackFrame(Lifetime lifetime, [NotNull] IDebugStackFrame2 frame2, bool allowImplicitFunctionEvaluation, IContextBoundSettingsStore boundSettingsStore)
    {
      Shell.Instance.Locks.AssertMainThread();

      IDebugProperty2 property;
      try
      {
        HResults hResult = (HResults)frame2.GetDebugProperty(out property);
        if (HResultsEx.Failed(hResult))
        {
          ourLogger.Info("CreateFromStackFrame failed");
          return null;
        }
      }
      catch (InvalidComObjectException)
      {
        ourLogger.Info("CreateFromStackFrame failed");
        return null;
      }

      var debugPropertyInfo = new DEBUG_PROPERTY_INFO();

      string methodName;
      frame2.GetName(out methodName);
      // The frame root has no name or value from the debugger; only its type is set, as
      // "@FUNCTION:" followed by the frame's method name.
      debugPropertyInfo.bstrType = "@FUNCTION:" + methodName;

      ourLogger.Info("CreateFromStackFrame for {0}", methodName);

      SafeDebugExpressionContextHolder context;
      var createFromStackFrame = SafeDebugExpressionContextHolder.TryCreateFromStackFrame(frame2, out context);
      if (!createFromStackFrame)
      {
        // A failing Assertion leaves context unset, yet it is still registered with the lifetime
        // and stored below.
        Assertion.Fail("Can't create expression context.");
      }

      // The expression context is disposed when the lifetime ends, not when this node is disposed.
      lifetime.OnTermination(context);

      return new DebugProperty2(DebugPropertyOrStackFrame.CreateAsStackFrameRoot(property, frame2), debugPropertyInfo, 0, null, null, context, allowImplicitFunctionEvaluation, boundSettingsStore);
    }

    /// <summary>
    /// The lightly argument is passed straight through as allowImplicitFunctionEvaluation.
    /// </summary>
    public static Task<DebugProperty2> CreateFromStackFrameAsync(Lifetime lifetime, [NotNull] IDebugStackFrame2 frame2, bool lightly, IContextBoundSettingsStore boundSettingsStore) => TaskUtil.ExecuteWithDefaultScheduler(() => CreateFromStackFrame(lifetime, frame2, lightly, boundSettingsStore));

    [NotNull]
    public EvaluationExpressionInfo Expression => myExpression;

    public bool CanHaveObjectID
    {
      get
      {
        // Tests bit 4 of the original attributes, so a later Reevaluate does not change the
        // answer.
        return ((uint)myOriginalDebugPropertyInfo.dwAttrib & 4) != 0;
      }
    }

    public bool HasObjectID
    {
      get
      {
        return ((uint)myOriginalDebugPropertyInfo.dwAttrib & 2) != 0;
      }
    }

    public string GetValue() => myDebugPropertyInfo.bstrValue;

    /// <summary>
    /// Caps the value at MAXIMUM_VALUE_LENGTH characters: a 600-character value comes back as its
    /// first 500, while a 499-character one is returned whole.
    /// </summary>
    public string GetValueSafe()
    {
      string value = myDebugPropertyInfo.bstrValue;

      if (value.Length < MAXIMUM_VALUE_LENGTH) return value;

      return value.Substring(0, MAXIMUM_VALUE_LENGTH);
    }

    /// <summary>
    /// Does nothing when the wrapped property does not implement IDebugProperty3.
    /// </summary>
    public void MakeObjectID()
    {
      mySyncEvaluator.Locks.AssertMainThread();

      ourLogger.Info("CreateObjectID for {0}", myOriginalDebugPropertyInfo.bstrName);
      var property3 = myProperty as IDebugProperty3;
      if (property3 != null)
        property3.CreateObjectID();
    }

    public void DeleteObjectID()
    {
      mySyncEvaluator.Locks.AssertMainThread();

      ourLogger.Info("DestroyObjectID for {0}", myOriginalDebugPropertyInfo.bstrName);
      var property3 = myProperty as IDebugProperty3;
      if (property3 != null)
        property3.DestroyObjectID();
    }

    /// <summary>
    /// Reads the id from the last brace group of the original value; for "Foo {3}" the substring
    /// "{3}" is trimmed to "3" and 3 is returned. With no brace, or a non-integer such as "{abc}",
    /// it returns -1.
    /// </summary>
    public int GetObjectId()
    {
      string value = myOriginalDebugPropertyInfo.bstrValue;
      int objectId;
      int braceIndex = value.LastIndexOf("{", StringComparison.Ordinal);
      if (braceIndex >= 0 && int.TryParse(value.Substring(braceIndex).TrimStart('{').TrimEnd('}'), out objectId))
        return objectId;

      return -1;
    }

    /// <summary>
    /// Returns 0 when no memory context is available. Otherwise the first two characters of the
    /// address are dropped and the rest is parsed as hex, so "0x1A2B" gives 6699.
    /// </summary>
    public long GetPointer()
    {
      IDebugMemoryContext2 context;
      if (myProperty.GetMemoryContext(out context) != 0 || context == null)
        return 0L;
      var info = new CONTEXT_INFO[1];
      context.GetInfo(enum_CONTEXT_INFO_FIELDS.CIF_ADDRESS, info);
      return long.Parse(info[0].bstrAddress.Substring(2), NumberStyles.HexNumber);
    }

    public int IndexInParent => myIndexInParent;

    public bool HasChildren
    {
      get
      {
        // HasChildren and HasError read the current info, so they can change after Reevaluate.
        return ((uint)myDebugPropertyInfo.dwAttrib & 1) != 0;
      }
    }

    public bool HasError
    {
      get
      {
        return ((uint)myDebugPropertyInfo.dwAttrib & 32) != 0;
      }
    }

    public bool IsProperty
    {
      get
      {
        // True when the given bit is set on the current attributes, or when the node has an error,
        // since CanBeReevaluated equals HasError.
        return ((long)myDebugPropertyInfo.dwAttrib & 4398046511104L) != 0 || CanBeReevaluated;
      }
    }

    public bool CanBeReevaluated => HasError;

    public bool IsChildrenBuilt() => myChildren != null;

    /// <summary>
    /// False when IDebugProperty3 is missing or the count call fails, matching the empty result of
    /// GetCustomViewers in those cases.
    /// </summary>
    public bool HasCustomViewer
    {
      get
      {
        var property3 = myProperty as IDebugProperty3;
        if (property3 == null)
          return false;
        uint count;
        HResults hResult = (HResults)property3.GetCustomViewerCount(out count);
        if (HResultsEx.Failed(hResult))
          return false;
        return count != 0U;
      }
    }

    public IList<DEBUG_CUSTOM_VIEWER> GetCustomViewers()
    {
      var property3 = myProperty as IDebugProperty3;
      if (property3 == null)
        return EmptyList<DEBUG_CUSTOM_VIEWER>.InstanceList;
      uint count;
      HResults hResult = (HResults)property3.GetCustomViewerCount(out count);
      if (HResultsEx.Failed(hResult))
        return EmptyList<DEBUG_CUSTOM_VIEWER>.InstanceList;
      // The array has room for the reported count and is returned at that length; the fetched
      // count is not used to shorten it.
      DEBUG_CUSTOM_VIEWER[] customViewer = new DEBUG_CUSTOM_VIEWER[(int)count];
      uint pceltFetched;
      property3.GetCustomViewerList(0U, count, customViewer, out pceltFetched);
      return customViewer.AsList();
    }

    /// <summary>
    /// Requires BuildChildren to have run, since myChildren is null before that. Only children that
    /// are DebugProperty2 instances are searched, and the first name match wins.
    /// </summary>
    public DebugProperty2 LookupChild(string name) =>
      myChildren.OfType<DebugProperty2>().FirstOrDefault(child => child.GetName() == name);

    public string GetName() => myOriginalDebugPropertyInfo.bstrName;

    public string GetTypeName() => myOriginalDebugPropertyInfo.bstrType;

    /// <summary>
    /// Asks only for the full-name field. The HRESULT is not checked, so the result is whatever the
    /// debugger put into the array.
    /// </summary>
    public string EvaluateFullName()
    {
      mySyncEvaluator.Locks.AssertMainThread();

      ourLogger.Info("EvaluateFullName for {0}", myOriginalDebugPropertyInfo.bstrName);
      var debugPropertyInfo = new DEBUG_PROPERTY_INFO[1];
      myProperty.GetPropertyInfo(enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME, 10,
        EVALUATION_TIMEOUT, null, 0, debugPropertyInfo);

      ourLogger.Info("FullName={0}", debugPropertyInfo[0].bstrFullName);
      return debugPropertyInfo[0].bstrFullName;
    }

    public async Task ReevaluateAsync(Lifetime lifetime)
    {
      await mySyncEvaluator.Locks.Tasks.YieldToIfNeeded(lifetime, Scheduling.MainGuard);
      Reevaluate();
    }

    /// <summary>
    /// Parses the full name as an expression, evaluates it synchronously, then replaces the current
    /// info and drops the children so the next BuildChildren reflects the new value. The original
    /// info, and with it the name, is left unchanged.
    /// </summary>
    public void Reevaluate()
    {
      mySyncEvaluator.Locks.AssertMainThread();

      ourLogger.Info("Reevaluate for {0}", myOriginalDebugPropertyInfo.bstrName);
      if (myDebugExpressionContextHolder == null)
        return;
      IDebugExpression2 expression = null;
      try
      {
        // The parsed expression is released in the finally block, including on the early returns
        // that follow.
        if (HResultsEx.Failed((HResults)myDebugExpressionContextHolder.Instance.ParseText(EvaluateFullName(), enum_PARSEFLAGS.PARSE_EXPRESSION, 10, out expression, out _, out _)))
          return;
        IDebugProperty2 property2 = mySyncEvaluator.EvaluateSync_Safe(expression, enum_EVALFLAGS.EVAL_RETURNVALUE, EVALUATION_TIMEOUT);
        if (property2 == null)
          return;
        var fields = enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_STANDARD | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE_AUTOEXPAND |
                     enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP;
        var ppPropertyInfo = new DEBUG_PROPERTY_INFO[1];
        property2.GetPropertyInfo(fields, 10, EVALUATION_TIMEOUT, null, 0, ppPropertyInfo);
        myDebugPropertyInfo = ppPropertyInfo[0];
        ClearChildren();
        ourLogger.Info("Value={0}", myDebugPropertyInfo.bstrValue);
      }
      finally
      {
        if (expression != null)
          Marshal.ReleaseComObject(expression);
      }
    }

    public async Task BuildChildrenAsync(Lifetime lifetime)
    {
      await mySyncEvaluator.Locks.Tasks.YieldToIfNeeded(lifetime, Scheduling.MainGuard);
      BuildChildren();
    }

    public void BuildChildren() => BuildChildren(false);

    public void BuildChildren(bool protect) => BuildChildren(protect, true);

    /// <summary>
    /// Each call allocates a fresh list before counting, so even a property with zero children ends
    /// with an empty, non-null list and IsChildrenBuilt returns true.
    /// </summary>
    private void BuildChildren(bool protect, bool warn = true)
    {
      mySyncEvaluator.Locks.AssertMainThread();
      ourLogger.Info("BuildChildren for {0}", myOriginalDebugPropertyInfo.bstrName);

      var helper = new DebugVisualizerSettingHelper(myBoundSettings);

      // Names that the visualizer settings mark as pure; only children with these names and an
      // error are re-evaluated after building.
      var pureProperties = new HashSet<string>(helper.GetPureChildren(this));

      myChildren = new List<IDebugProperty>();

      var fields = enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_STANDARD | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE_AUTOEXPAND |
                   enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP;
      // After a Reevaluate, the pProperty from the new info is enumerated instead of the wrapped
      // one.
      var property2 = myDebugPropertyInfo.pProperty ?? myProperty;
      var count = 0;
      var lastChildren = new DEBUG_PROPERTY_INFO();
      mySyncEvaluator.CountChildrenAndGetLastLegacy(property2, out count, out lastChildren);

      if (count <= 0)
        return;

      // protect forces the no-function-evaluation flag regardless of the other settings.
      if (protect || (!myAllowImplicitFunctionEvaluation && lastChildren.bstrName == RAW_VIEW_NAME))
        fields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NOFUNCEVAL;

      ourLogger.Info("count={0}", count);

      // Up to 200 children are fetched in one call starting at index 0. Larger sets are split into
      // range nodes by FillBlocks, with no direct child entries.
      if (count <= 200)
      {
        using (VsDebugChildrenBuilt children = mySyncEvaluator.DebugBuiltChildrenLegacy(property2, fields, default(int), count))
        {
          // A null or failed fetch leaves the empty list in place.
          if (children == null || !children.IsSucceeded)
            return;
          FillChildren(count, children);
          ReevaluateChildrenIfNeeded(pureProperties);
        }
      }
      else
      {
        int rawChildrenCount;
        const int block1 = 100;

        FillBlocks(lastChildren, fields, count, block1, out rawChildrenCount);
        // The Raw View entry, which FillBlocks left out of its ranges, is appended after the range
        // nodes with rawChildrenCount as its index.
        if (lastChildren.bstrName == RAW_VIEW_NAME && myChildren.Count == rawChildrenCount)
        {
          var rawView = new DebugProperty2(lastChildren.pProperty, lastChildren, rawChildrenCount, this, null, myDebugExpressionContextHolder, myAllowImplicitFunctionEvaluation, myBoundSettings);
          ReevaluateIfNeeded(rawView, pureProperties);
          myChildren.Add(rawView);
        }
      }
    }

    /// <summary>
    /// Splits count children into range nodes. The range size is 100, or 10000 once count reaches
    /// 20000, and the number of nodes is rounded up. For 250 children this gives [0,100), [100,200)
    /// and [200,250); for 25000 it gives [0,10000), [10000,20000) and [20000,25000).
    /// </summary>
    private void FillBlocks(DEBUG_PROPERTY_INFO lastChildren, enum_DEBUGPROP_INFO_FLAGS flags, int count, int block1, out int rawChildrenCount)
    {
      if (lastChildren.bstrName == RAW_VIEW_NAME)
        --count; //unable to use old pseudo child

      int block2;
      if (count >= 2 * block1 * block1)
        block2 = block1 * block1;
      else
        block2 = block1;

      rawChildrenCount = count / block2 + (count % block2 != 0 ? 1 : 0);
      for (var i = 0; i < rawChildrenCount; i++)
      {
        var fromIndex = i * block2;
        var toIndex = Math.Min(count, (i + 1) * block2);
        myChildren.Add(new DebugEnumerableProperty(myPropertyWrapper, flags, mySyncEvaluator, fromIndex, toIndex, i, this, myDebugExpressionContextHolder, myAllowImplicitFunctionEvaluation, myBoundSettings));
      }
    }

    private async Task FillChildrenAsync(Lifetime lifetime, int count, [NotNull] IDebugBuiltChildren children)
    {
      await mySyncEvaluator.Locks.Tasks.YieldToIfNeeded(lifetime, Scheduling.MainGuard);
      FillChildren(count, children);
    }

    /// <summary>
    /// Index is the position in the fetched list, so a skipped entry leaves a gap in the children's
    /// IndexInParent values.
    /// </summary>
    private void FillChildren(int count, [NotNull] IDebugBuiltChildren children)
    {
      mySyncEvaluator.Locks.AssertMainThread();
      for (var index = 0; index < count; index++)
      {
        DEBUG_PROPERTY_INFO debugPropertyInfo = children[index];
        // Skips an entry whose full name is "Static members" when it has no value and bit 1 of its
        // attributes is clear.
        if (debugPropertyInfo.bstrFullName == "Static members" && debugPropertyInfo.bstrValue == "" &&
            ((uint)debugPropertyInfo.dwAttrib & 1) == 0)
          continue;
        var debugProperty = new DebugProperty2(debugPropertyInfo.pProperty, debugPropertyInfo, index, this, null, myDebugExpressionContextHolder, myAllowImplicitFunctionEvaluation, myBoundSettings);
        myChildren.Add(debugProperty);
      }
    }

    private void ReevaluateIfNeeded(DebugProperty2 debugProperty, HashSet<string> pureProperties)
    {
      mySyncEvaluator.Locks.AssertMainThread();
      if (debugProperty.CanBeReevaluated && pureProperties.Contains(debugProperty.GetName()))
        debugProperty.Reevaluate();
    }

    /// <summary>
    /// Unlike ReevaluateIfNeeded, this does not assert the main thread; ReevaluateAsync yields to
    /// it before evaluating.
    /// </summary>
    private async Task ReevaluateIfNeededAsync(Lifetime lifetime, DebugProperty2 debugProperty, HashSet<string> pureProperties)
    {
      if (debugProperty.CanBeReevaluated && pureProperties.Contains(debugProperty.GetName()))
        await debugProperty.ReevaluateAsync(lifetime);
    }

    private void ReevaluateChildrenIfNeeded(HashSet<string> pureProperties)
    {
      mySyncEvaluator.Locks.AssertMainThread();
      foreach (IDebugProperty debugProperty1 in myChildren)
      {
        var debugProperty2 = debugProperty1 as DebugProperty2;
        if (debugProperty2 != null)
          ReevaluateIfNeeded(debugProperty2, pureProperties);
      }
    }

    private async Task ReevaluateChildrenIfNeededAsync(Lifetime lifetime, HashSet<string> pureProperties)
    {
      foreach (IDebugProperty debugProperty1 in myChildren)
      {
        var debugProperty2 = debugProperty1 as DebugProperty2;
        if (debugProperty2 != null)
          await ReevaluateIfNeededAsync(lifetime, debugProperty2, pureProperties);
      }
    }


    public IList<IDebugProperty> GetChildren() => myChildren;

    public IDebugMemoryContext2 MemoryContext => myMemoryContext;

    public DEBUG_PROPERTY_INFO DebugPropertyInfo => myDebugPropertyInfo;

    public DEBUG_PROPERTY_INFO OriginalDebugPropertyInfo => myOriginalDebugPropertyInfo;

    public IDebugProperty Parent => myParent;

    /// <summary>
    /// Releases the wrapped COM property and then does the same cleanup as
    /// DisposeDontReleaseVsProperty.
    /// </summary>
    protected override void DisposeUnmanagedResources()
    {
      if (myProperty != null)
        Marshal.ReleaseComObject(myProperty);
      DisposeDontReleaseVsProperty();
    }

    /// <summary>
    /// Lets the caller keep the VS property alive while still disposing children and marking this
    /// node disposed.
    /// </summary>
    public void DisposeDontReleaseVsProperty()
    {
      if (myMemoryContext != null)
        Marshal.ReleaseComObject(myMemoryContext);

      ClearChildren();
      IsDisposed = true;
    }

    /// <summary>
    /// Disposes each child before dropping the list, so IsChildrenBuilt becomes false.
    /// </summary>
    private void ClearChildren()
    {
      if (myChildren != null)
      {
        foreach (IDebugProperty child in myChildren)
          child.Dispose();
      }
      myChildren = null;
    }

    public bool Equals(IDebugProperty o)
    {
      return false;
    }

    public bool CanSetValueAsString() => ((uint)myOriginalDebugPropertyInfo.dwAttrib & 16) == 0;

    /// <summary>
    /// Sends the text in radix 16 or 10. On success only the children are dropped; the stored value
    /// is not refreshed, so GetValue returns the old text until Reevaluate runs.
    /// </summary>
    public void SetValueAsString(string value, bool hexadecimal)
    {
      mySyncEvaluator.Locks.AssertMainThread();

      ourLogger.Info("SetValueAsString for {0}, value={1}", myOriginalDebugPropertyInfo.bstrName, value);
      var hResult = (HResults)myProperty.SetValueAsString(value, (uint)(hexadecimal ? 16 : 10), EVALUATION_TIMEOUT);
      if (HResultsEx.Succeeded(hResult))
      {
        if (myChildren != null)
        {
          foreach (IDebugProperty child in myChildren)
            child.Dispose();
        }
        myChildren = null;
      }
    }

    private static readonly ILogger ourLogger = Logger.GetLogger(typeof(DebugProperty2));
    /// <summary>
    /// Passed as the timeout to the GetPropertyInfo, evaluation and SetValueAsString calls in this
    /// class.
    /// </summary>
    public static readonly uint EVALUATION_TIMEOUT = 1000u;
    /// <summary>
    /// Character cap applied by GetValueSafe.
    /// </summary>
    public static readonly int MAXIMUM_VALUE_LENGTH = 500;
  }
}
