/*
 * Factory that builds a WPF cell template element for one cell data type, scoped to the lifetime
 * it is given.
 */
using System;
using System.Windows;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Views.Interface
{
  public interface ICoverageTreeCellTemplateFactory
  {
    Type CellDataType { get; }

    UIElement CreateCellTemplate(Lifetime lifetime);
  }
}
