// Stand-in for the host program's report (financial statement) of a model.
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public interface IReport
    {
        string Title { get; set; }
        IList<ReportLine> ReportLines { get; }
        void AddLine(ReportLine line);
    }
}
