/*
 * Declares a settings key whose fields all use one flags enum. It checks that their declared
 * defaults read back correctly and that arbitrary values survive a write and read. The default
 * checks take four paths in turn: the whole key object from GetKey, per-entry GetValue against an
 * empty data context, GetDefaultValue with the store, and GetDefaultValue with a null store. Most
 * entries pair an enum-typed default with an integer-literal one, so any difference between the
 * two forms throws InvalidOperationException. AssertSetGet writes random integers cast to the enum
 * into V and reads each one back before the next write.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.TestFramework.Utils;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.Components.Settings
{
  [SettingsKey(typeof(TestSettingsRoot), "Enums test.")]
  public class TestSettingsKeyWithEnums
  {
    /// <summary>
    /// Flags makes One | Two a valid value of 3 that has no named member; VZeroOneTwo and V3 rely
    /// on that.
    /// </summary>
    [Flags]
    public enum TestEnumValues
    {
      Zero   = 0,
      One    = 0x01,
      Two    = 0x02
    }

    [SettingsEntry(TestEnumValues.Zero, "Test")]
    public TestEnumValues VZero;

    /// <summary>
    /// Same default as VZero, but given as the integer 0 rather than the enum member; the checks
    /// expect both to read as Zero.
    /// </summary>
    [SettingsEntry(0, "Test")]
    public TestEnumValues V0;

    [SettingsEntry(TestEnumValues.One, "Test")]
    public TestEnumValues VOne;

    /// <summary>
    /// Integer twin of VOne, expected to read back as One.
    /// </summary>
    [SettingsEntry(1, "Test")]
    public TestEnumValues V1;

    [SettingsEntry(TestEnumValues.One | TestEnumValues.Two, "Test")]
    public TestEnumValues VZeroOneTwo;

    /// <summary>
    /// 1 | 2 evaluates to 3 at compile time, the same bits as One | Two in VZeroOneTwo.
    /// </summary>
    [SettingsEntry(1 | 2, "Test")]
    public TestEnumValues V3;

    /// <summary>
    /// No default value is given; every check expects this entry to read as Zero.
    /// </summary>
    [SettingsEntry(null, "Test")]
    public TestEnumValues V;

    public static void AssertDefaults([NotNull] ISettingsStore store, [NotNull] ISettingsOptimization settingsOptimization)
    {
      IDataContext dataContext = store.DataContexts.Empty;

      // Reads all entries at once through the bound key object; the blocks after this one repeat
      // the same seven expectations entry by entry.
      TestSettingsKeyWithEnums key = store.GetKey<TestSettingsKeyWithEnums>(dataContext, settingsOptimization);
      if (key.VZero != TestEnumValues.Zero)
        throw new InvalidOperationException($"Diff");

      if (key.V0 != TestEnumValues.Zero)
        throw new InvalidOperationException($"Diff");

      if (key.VOne != TestEnumValues.One)
        throw new InvalidOperationException($"Diff");

      if (key.V1 != TestEnumValues.One)
        throw new InvalidOperationException($"Diff");

      if (key.VZeroOneTwo != (TestEnumValues.One | TestEnumValues.Two))
        throw new InvalidOperationException($"Diff");

      if (key.V3 != (TestEnumValues.One | TestEnumValues.Two))
        throw new InvalidOperationException($"Diff");

      if (key.V != TestEnumValues.Zero)
        throw new InvalidOperationException($"Diff");

      // The literal 0 converts implicitly to any enum type, so this compares against Zero.
      if (store.GetValue(dataContext, (TestSettingsKeyWithEnums k) => k.VZero) != 0)
        throw new InvalidOperationException($"Diff");

      if (store.GetValue(dataContext, (TestSettingsKeyWithEnums k) => k.V0) != 0)
        throw new InvalidOperationException($"Diff");

      if (store.GetValue(dataContext, (TestSettingsKeyWithEnums k) => k.VOne) != TestEnumValues.One)
        throw new InvalidOperationException($"Diff");

      if (store.GetValue(dataContext, (TestSettingsKeyWithEnums k) => k.V1) != TestEnumValues.One)
        throw new InvalidOperationException($"Diff");

      if (store.GetValue(dataContext, (TestSettingsKeyWithEnums k) => k.VZeroOneTwo) != (TestEnumValues.One | TestEnumValues.Two))
        throw new InvalidOperationException($"Diff");

      if (store.GetValue(dataContext, (TestSettingsKeyWithEnums k) => k.V3) != (TestEnumValues.One | TestEnumValues.Two))
        throw new InvalidOperationException($"Diff");

      if (store.GetValue(dataContext, (TestSettingsKeyWithEnums k) => k.V) != TestEnumValues.Zero)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithEnums k) => k.VZero) != 0)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithEnums k) => k.V0) != 0)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithEnums k) => k.VOne) != TestEnumValues.One)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithEnums k) => k.V1) != TestEnumValues.One)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithEnums k) => k.VZeroOneTwo) != (TestEnumValues.One | TestEnumValues.Two))
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithEnums k) => k.V3) != (TestEnumValues.One | TestEnumValues.Two))
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(store, (TestSettingsKeyWithEnums k) => k.V) != TestEnumValues.Zero)
        throw new InvalidOperationException($"Diff");

      // Repeats the default checks with no store, so each declared default must be obtainable from
      // the key declaration alone.
      if (SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithEnums k) => k.VZero) != 0)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithEnums k) => k.V0) != 0)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithEnums k) => k.VOne) != TestEnumValues.One)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithEnums k) => k.V1) != TestEnumValues.One)
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithEnums k) => k.VZeroOneTwo) != (TestEnumValues.One | TestEnumValues.Two))
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithEnums k) => k.V3) != (TestEnumValues.One | TestEnumValues.Two))
        throw new InvalidOperationException($"Diff");

      if (SettingsScalarEntry.GetDefaultValue(null, (TestSettingsKeyWithEnums k) => k.V) != TestEnumValues.Zero)
        throw new InvalidOperationException($"Diff");
    }

    public static void AssertSetGet([NotNull] ISettingsStore store)
    {
      new TestRandom()
        .Repeat(n =>
          {
            // n may be any integer, including bit patterns with no named member, such as 4. The
            // cast keeps its bits, and the check compares as int, so every value must survive the
            // store unchanged.
            store.SetValue(store.DataContexts.Empty, (TestSettingsKeyWithEnums k) => k.V, unchecked((TestEnumValues) n), null);
            if ((int) store.GetValue(store.DataContexts.Empty, (TestSettingsKeyWithEnums k) => k.V) != n)
              throw new InvalidOperationException($"Value mismatch.");
          });
    }
  }
}
