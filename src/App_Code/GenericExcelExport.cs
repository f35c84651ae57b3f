/*
 * Builds a one-sheet workbook with NPOI from a DataTable, with headings, column names, data rows
 * and footers in order. It saves the workbook as a file in the given folder and then writes that
 * file to the current response as a download, which ends the request.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using NPOI.SS.UserModel;

namespace BusinessLogicLayer
{
    public class GenericExcelExport
    {
        /// <summary>
        /// Writes the heading lines, the column names and the table's rows (then the footer lines) as an Excel
        /// file ("2007": .xlsx, else .xls) into the folder, and sends it to the browser. Widths are in pixels.
        /// </summary>
        public void ExportToExcel(string[] types, string[] widths, string[] aligns, DataTable table, string folder, string excelVersion, string fileName, string[] headings, string[] footers)
        {
            IWorkbook book = excelVersion == "2007" ? (IWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook() : new NPOI.HSSF.UserModel.HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            int r = 0;
            // Every row comes from the one counter r, so with two headings the column names sit on
            // row 2 and the first data row on row 3.
            foreach (string heading in headings ?? new string[0])
                sheet.CreateRow(r++).CreateCell(0).SetCellValue(heading);
            IRow header = sheet.CreateRow(r++);
            for (int c = 0; c < table.Columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
                int width;
                // Pixels become characters as width/5 + 8, capped at 255, times 256 because NPOI
                // counts 1/256 of a character: "100" gives 28 (7168), "1500" caps at 255. A
                // missing or non-numeric entry keeps the default width.
                if (widths != null && c < widths.Length && int.TryParse(widths[c], out width)) sheet.SetColumnWidth(c, Math.Min(255, width / 5 + 8) * 256);
            }
            foreach (DataRow row in table.Rows)
            {
                IRow line = sheet.CreateRow(r++);
                // Each value is written as text, so numbers and dates reach Excel as strings.
                for (int c = 0; c < table.Columns.Count; c++) line.CreateCell(c).SetCellValue(row[c].ToString());
            }
            foreach (string footer in footers ?? new string[0])
                sheet.CreateRow(r++).CreateCell(0).SetCellValue(footer);
            string file = Path.Combine(folder, fileName + (excelVersion == "2007" ? ".xlsx" : ".xls"));
            using (FileStream stream = File.Create(file)) book.Write(stream);
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = excelVersion == "2007" ? "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" : "application/vnd.ms-excel";
            response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(file));
            response.WriteFile(file);
            // Response.End stops the request here, so code after a call to this method does not
            // run.
            response.End();
        }
    }
}
