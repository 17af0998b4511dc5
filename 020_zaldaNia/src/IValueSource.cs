/*
 * Settable integer Value paired with an IsApplicable check.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface IValueSource{ int Value { get; set; } bool IsApplicable (); }
}
