// Stand-in for the host program's report (financial statement) of a model.
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public class Report : IReport
    {
        public string Title { get; set; }
        public IList<ReportLine> ReportLines { get; } = new List<ReportLine>();

        public void AddLine(ReportLine line)
        {
            ReportLines.Add(line);
        }
    }
}
