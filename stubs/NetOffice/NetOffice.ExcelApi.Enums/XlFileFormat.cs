// Stand-in for NetOffice's Excel file formats.
namespace NetOffice.ExcelApi.Enums
{
    public enum XlFileFormat
    {
        xlCSV = 6
    }
}
