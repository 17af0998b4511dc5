/*
 * Typed data-context keys, one per export format, under which each report presenter registers
 * itself in GetDataRules. Each key's type parameter is that format's presenter interface, and each
 * name string matches the rule name that presenter passes. This lets consumers fetch a single
 * format's presenter from a data context.
 */
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Interactive.Presentation.Reporting.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.Reporting
{
  internal static class ReportingWorkspaceDataConstants
  {
    public static readonly DataConstant<IXmlReportBuilderPresenter> XmlReportBuilderPresenter = new DataConstant<IXmlReportBuilderPresenter>("XmlReportBuilderPresenter");
    public static readonly DataConstant<IDetailedXmlReportBuilderPresenter> DetaildXmlReportBuilderPresenter = new DataConstant<IDetailedXmlReportBuilderPresenter>("DetailedXmlReportBuilderPresenter");
    public static readonly DataConstant<IHtmlReportBuilderPresenter> HtmlReportBuilderPresenter = new DataConstant<IHtmlReportBuilderPresenter>("HtmlReportBuilderPresenter");
    public static readonly DataConstant<INDependReportBuilderPresenter> NDependReportBuilderPresenter = new DataConstant<INDependReportBuilderPresenter>("NDependReportBuilderPresenter");
    public static readonly DataConstant<IJsonReportBuilderPresenter> JsonReportBuilderPresenter = new DataConstant<IJsonReportBuilderPresenter>("JsonReportBuilderPresenter");
  }
}
