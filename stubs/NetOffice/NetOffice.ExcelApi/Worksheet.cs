// Stand-in for NetOffice's Excel worksheet.
using NetOffice.ExcelApi.Enums;

namespace NetOffice.ExcelApi
{
    public class Worksheet
    {
        public string Name { get; }

        public void SaveAs(string filename, XlFileFormat fileFormat)
        {
        }
    }
}
