/*
 * Declares a cloneable label placement parameter that is tied to a model and checks whether it
 * supports a given label.
 */
using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface ILabelModelParameter : ICloneable {
    [NotNull]
    ILabelModel Model { get; }

    bool Supports([NotNull]ILabel label);
  }
}
