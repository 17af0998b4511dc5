/*
 * Declares a settings key of nullable bool and int entries and checks their defaults and their
 * write and read behaviour. AssertDefaults reads each declared default twice, first with the store
 * and then with a null store, and throws InvalidOperationException on the first mismatch.
 * AssertSetGet writes random non-null values into B and N and reads each one back at once. It then
 * writes true into B and resets it to confirm the entry returns to its null default.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Settings;
using JetBrains.Threading;
using JetBrains.TestFramework.Utils;
using NUnit.Framework;

namespace JetBrains.TestFramework.Components.Settings
{
  /// <summary>
  /// Settings key for nullable scalars; the defaults of 'true', 'false', 0 and 1 that
  /// AssertDefaults expects are declared on the entry attributes of these fields.
  /// </summary>
  [SettingsKey(typeof(TestSettingsRoot), "Nullables")]
  public class TestSettingsKeyWithNullables
  {
    /// <summary>
    /// Null default: the checks expect B and N to read as null until a value is written.
    /// </summary>
    [SettingsEntry(null, "B")]
    public bool? B;
    [SettingsEntry(true, "BTrue")]
    public bool? BTrue;
    [SettingsEntry(false, "BFalse")]
    public bool? BFalse;
    [SettingsEntry(null, "N")]
    public int? N;
    /// <summary>
    /// 0 here is a real default, distinct from the null of N, and the checks tell the two apart.
    /// </summary>
    [SettingsEntry(0, "N0")]
    public int? N0;
    [SettingsEntry(1, "N1")]
    public int? N1;


    public static void AssertDefaults(ISettingsStore store)
    {
      {
        bool? value = SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithNullables k) => k.B);
        if (value != null)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        bool? value = SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithNullables k) => k.BTrue);
        if (value != true)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        bool? value = SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithNullables k) => k.BFalse);
        if (value != false)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        int? value = SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithNullables k) => k.N);
        if (value != null)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        int? value = SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithNullables k) => k.N0);
        if (value != 0)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        int? value = SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithNullables k) => k.N1);
        if (value != 1)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        // The same six checks with no store, so the defaults must come from the key declaration
        // alone.
        bool? value = SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithNullables k) => k.B);
        if (value != null)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        bool? value = SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithNullables k) => k.BTrue);
        if (value != true)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        bool? value = SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithNullables k) => k.BFalse);
        if (value != false)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        int? value = SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithNullables k) => k.N);
        if (value != null)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        int? value = SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithNullables k) => k.N0);
        if (value != 0)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }

      {
        int? value = SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithNullables k) => k.N1);
        if (value != 1)
          throw new InvalidOperationException($"Defvalue mismatch.");
      }
    }

    public static void AssertSetGet(ISettingsStore store)
    {
      TestRandom random = new TestRandom();

      // Values come from TestRandom and may include null, which the loop skips; the null state is
      // tested only through ResetValue at the end.
      IEnumerable<bool?> bvalues = random.GetRandomValues<bool?>(TestLimits.RandomTryIterations);
      foreach (bool? value in bvalues)
      {
        if (value == null)
          continue;

        // The type arguments are given explicitly with object as the value type, so the bool? is
        // passed as object; the int loop below lets them be inferred.
        store.SetValue<TestSettingsKeyWithNullables, object>(store.DataContexts.Empty, k => k.B, value);
        bool? r = store.GetValue(store.DataContexts.Empty, (TestSettingsKeyWithNullables k) => k.B);
        // The comparison is lifted: a stored null would differ from any non-null value and fail
        // here.
        if (r != value)
          throw new InvalidOperationException($"Value mismatch.");
      }

      IEnumerable<int?> ivalues = random.GetRandomValues<int?>(TestLimits.RandomTryIterations);
      foreach (int? value in ivalues)
      {
        if (value == null)
          continue;

        store.SetValue(store.DataContexts.Empty, (TestSettingsKeyWithNullables k) => k.N, value);
        int? r = store.GetValue(store.DataContexts.Empty, (TestSettingsKeyWithNullables k) => k.N);
        if (r != value)
          throw new InvalidOperationException($"Value mismatch.");
      }

      // Writes a known non-null value first, since the loop may have skipped every value and left
      // B at its null default; null after the reset then can only come from the reset itself.
      store.SetValue<TestSettingsKeyWithNullables, object>(store.DataContexts.Empty, k => k.B, true);
      bool? value2 = store.GetValue(store.DataContexts.Empty, (TestSettingsKeyWithNullables k) => k.B);
      if (value2 != true)
        throw new InvalidOperationException($"Value mismatch. True expected.");

      // ResetValue is expected to drop the written value, so B reads its declared null default
      // again.
      store.ResetValue(store.DataContexts.Empty, (TestSettingsKeyWithNullables k) => k.B);
      value2 = store.GetValue(store.DataContexts.Empty, (TestSettingsKeyWithNullables k) => k.B);
      if (value2 != null)
        throw new InvalidOperationException($"Value mismatch. Null expected.");
    }
  }
}
