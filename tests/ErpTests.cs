// ERP data read from a two-sheet Excel workbook.
using System;
using System.Data;
using System.IO;
using System.Linq;
using FenroVel;
using Xunit;

public class ErpTests
{
    /// <summary>
    /// The workbook is read from the data folder beside the test assembly and has the sheets Models
    /// and Parts.
    /// </summary>
    private static readonly string Workbook = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "ERP.xls");

    [Fact]
    public void ReadExcelReturnsTheRowsOfASheet()
    {
        using (var erp = new ERPInterface(Workbook))
        {
            // In the SQL, a sheet is named in brackets with a trailing $.
            DataTable models = erp.ReadExcel("SELECT * FROM [Models$]");
            Assert.Equal(new[] { "DV-10", "DV-20", "PU-5" }, models.Rows.Cast<DataRow>().Select(r => (string)r["ModelCode"]));
            // Numeric cells come back as double, hence 350.0.
            Assert.Equal(350.0, models.Rows[1]["Pressure"]);
            DataTable parts = erp.ReadExcel("SELECT PartNumber FROM [Parts$] WHERE ModelCode = 'PU-5'");
            Assert.Equal("P-200", parts.Rows.Cast<DataRow>().Single()["PartNumber"]);
        }
    }

    [Fact]
    public void EmptySqlAMissingSheetAndAMissingWorkbookGiveNull()
    {
        using (var erp = new ERPInterface(Workbook))
        {
            // ReadExcel gives null instead of throwing for empty SQL, for a sheet that is not in
            // the workbook and for a workbook that is not there.
            Assert.Null(erp.ReadExcel(""));
            Assert.Null(erp.ReadExcel("SELECT * FROM [Orders$]"));
        }
        using (var missing = new ERPInterface(Workbook + ".missing"))
            Assert.Null(missing.ReadExcel("SELECT * FROM [Models$]"));
    }
}
