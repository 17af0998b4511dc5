namespace JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface
{
  /// <summary>
  /// The presenter that exports the coverage report of its format; the export action finds it in
  /// the data context by its own constant.
  /// </summary>
  public interface IDetailedXmlReportBuilderPresenter : IReportBuilderPresenter
  {
  }
}
