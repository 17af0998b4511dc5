// Stand-in for NetOffice's Excel workbooks: no office suite here, so opening fails.
using System;

namespace NetOffice.ExcelApi
{
    public class Workbooks
    {
        public Workbook Open(string filename, object updateLinks, object readOnly)
        {
            throw new NotSupportedException("No office suite is on this machine to open " + filename);
        }
    }
}
