// Stand-in for NetOffice's Excel workbook.
using System.Collections.Generic;

namespace NetOffice.ExcelApi
{
    public class Workbook
    {
        /// <summary>
        /// FullName is always null in this stub, unlike NetOffice, which gives the workbook's full
        /// path.
        /// </summary>
        public string FullName { get; }
        public IEnumerable<Worksheet> Sheets { get; } = new List<Worksheet>();

        public void Close(object saveChanges)
        {
        }
    }
}
