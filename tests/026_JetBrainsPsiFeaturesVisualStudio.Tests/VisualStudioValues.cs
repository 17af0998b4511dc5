/*
 * Value implements Visual Studio's debugger property interfaces over a fixed array of children
 * named [0], [1], and so on. Children are read in one of two ways. EnumChildren returns an
 * enumerator over the whole array. GetChildPropertyProvider hands back the value itself as the
 * asynchronous provider, and each of its GetPropertiesAsync calls records the range and returns an
 * operation that calls the completion handler with that slice only when BeginExecute runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Tests
{
  /// <summary>A value of Visual Studio 2019's debugger: its children, read at once or through an asynchronous provider,
  /// which answers each request when the operation starts.</summary>
  public sealed class Value : IDebugProperty2, IDebugProperty157, IAsyncDebugPropertyInfoProvider
  {
    /// <summary>
    /// The ranges asked for through GetPropertiesAsync, in call order, each as (first index,
    /// count). The tests compare this list with the ranges they expect.
    /// </summary>
    public readonly List<(uint First, uint Count)> Requests = new List<(uint, uint)>();
    private readonly DEBUG_PROPERTY_INFO[] myChildren;

    public Value(int children) =>
      myChildren = Enumerable.Range(0, children).Select(i => new DEBUG_PROPERTY_INFO {bstrName = $"[{i}]", bstrType = "int", bstrValue = ""}).ToArray();

    public int GetPropertyInfo(enum_DEBUGPROP_INFO_FLAGS dwFields, uint dwRadix, uint dwTimeout, IDebugReference2[] rgpArgs, uint dwArgCount, DEBUG_PROPERTY_INFO[] pPropertyInfo)
    {
      // Describes the value itself as an int[] named items, flagged as expandable so that its
      // children can be asked for.
      pPropertyInfo[0] = new DEBUG_PROPERTY_INFO {bstrName = "items", bstrType = "int[]", bstrValue = "", pProperty = this, dwAttrib = enum_DBG_ATTRIB_FLAGS.DBG_ATTRIB_OBJ_IS_EXPANDABLE};
      return 0;
    }

    public int EnumChildren(enum_DEBUGPROP_INFO_FLAGS dwFields, uint dwRadix, ref Guid guidFilter, enum_DBG_ATTRIB_FLAGS dwAttribFilter, string pszNameFilter, uint dwTimeout, out IEnumDebugPropertyInfo2 ppEnum)
    {
      ppEnum = new Enumerator(myChildren);
      return 0;
    }

    public int GetChildPropertyProvider(uint dwFields, uint dwRadix, uint dwTimeout, out IAsyncDebugPropertyInfoProvider ppPropertiesProvider)
    {
      ppPropertiesProvider = this;
      return 0;
    }

    public int GetPropertiesAsync(uint firstIndex, uint Count, IAsyncDebugGetPropertiesCompletionHandler pCompletionHandler, out IAsyncDebugEngineOperation ppDebugOperation)
    {
      Requests.Add((firstIndex, Count));
      // Nothing is delivered until BeginExecute runs. For 250 children, the request (200, 50)
      // delivers [200] through [249].
      ppDebugOperation = new Operation(() => pCompletionHandler.OnComplete(0, Count, new List(myChildren.Skip((int) firstIndex).Take((int) Count).ToArray())));
      return 0;
    }

    private sealed class Operation : IAsyncDebugEngineOperation
    {
      private readonly Action myExecute;

      public Operation(Action execute) => myExecute = execute;

      public int BeginExecute()
      {
        myExecute();
        return 0;
      }

      /// <summary>
      /// Does nothing and reports success.
      /// </summary>
      public int Cancel() => 0;
    }

    private sealed class List : IListDebugPropertyInfo
    {
      private readonly DEBUG_PROPERTY_INFO[] myItems;

      public List(DEBUG_PROPERTY_INFO[] items) => myItems = items;

      public int Count => myItems.Length;

      public DEBUG_PROPERTY_INFO this[int index] => myItems[index];

      public int GetItems(int offset, int length, DEBUG_PROPERTY_INFO[] items, ref int fetched)
      {
        // Clamped at the end of the array: with 50 items, offset 40 and length 20 fetch 10.
        fetched = Math.Min(length, myItems.Length - offset);
        Array.Copy(myItems, offset, items, 0, fetched);
        return 0;
      }
    }

    private sealed class Enumerator : IEnumDebugPropertyInfo2
    {
      private readonly DEBUG_PROPERTY_INFO[] myItems;
      private int myNext;

      public Enumerator(DEBUG_PROPERTY_INFO[] items) => myItems = items;

      public int GetCount(out uint pcelt) { pcelt = (uint) myItems.Length; return 0; }
      /// <summary>
      /// Next fetches nothing once the position is at or past the end of the array.
      /// </summary>
      public int Skip(uint celt) { myNext += (int) celt; return 0; }
      public int Reset() { myNext = 0; return 0; }

      public int Next(uint celt, DEBUG_PROPERTY_INFO[] rgelt, out uint pceltFetched)
      {
        pceltFetched = 0;
        // Copies until celt items are fetched or the array runs out. pceltFetched reports how
        // many, and a short read still returns 0.
        while (pceltFetched < celt && myNext < myItems.Length)
          rgelt[pceltFetched++] = myItems[myNext++];
        return 0;
      }

      public int Clone(out IEnumDebugPropertyInfo2 ppEnum) => throw new NotImplementedException();
    }

    public int GetMemoryContext(out IDebugMemoryContext2 ppMemory) { ppMemory = null; return 1; }
    public int SetValueAsString(string pszValue, uint dwRadix, uint dwTimeout) => throw new NotImplementedException();
    public int SetValueAsReference(IDebugReference2[] rgpArgs, uint dwArgCount, IDebugReference2 pValue, uint dwTimeout) => throw new NotImplementedException();
    public int GetParent(out IDebugProperty2 ppParent) => throw new NotImplementedException();
    public int GetDerivedMostProperty(out IDebugProperty2 ppDerivedMost) => throw new NotImplementedException();
    public int GetMemoryBytes(out IDebugMemoryBytes2 ppMemoryBytes) => throw new NotImplementedException();
    public int GetSize(out uint pdwSize) => throw new NotImplementedException();
    public int GetReference(out IDebugReference2 ppReference) => throw new NotImplementedException();
    public int GetExtendedInfo(ref Guid guidExtendedInfo, out object pExtendedInfo) => throw new NotImplementedException();
  }
}
