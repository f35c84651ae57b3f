// STAND-IN for the DevExpress grid exporter: the grid's visible columns and rows as a PDF, XLS (through NPOI),
// RTF or CSV download. Written for this site; not DevExpress's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;

namespace DevExpress.Web.ASPxGridView.Export;

public class ASPxGridViewExporter : Control
{
    public string GridViewID { get; set; }

    List<string[]> Table()
    {
        ASPxGridView grid = (ASPxGridView)NamingContainer.FindControl(GridViewID);
        List<GridViewDataColumn> columns = grid.VisibleColumns;
        List<string[]> table = new List<string[]> { columns.Select(c => c.Caption ?? c.FieldName).ToArray() };
        foreach (object row in grid.Rows())
            table.Add(columns.Select(c => ASPxGridView.Text(row, c.FieldName)).ToArray());
        return table;
    }

    void Send(byte[] content, string contentType, string extension)
    {
        HttpResponse response = HttpContext.Current.Response;
        response.Clear();
        response.ContentType = contentType;
        response.AddHeader("Content-Disposition", "attachment; filename=" + GridViewID + "." + extension);
        response.BinaryWrite(content);
        response.End();
    }

    public void WriteCsvToResponse()
    {
        StringBuilder csv = new StringBuilder();
        foreach (string[] row in Table())
            csv.AppendLine(string.Join(",", row.Select(v => v.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\"")));
        Send(Encoding.UTF8.GetBytes(csv.ToString()), "text/csv", "csv");
    }

    public void WriteRtfToResponse()
    {
        StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\fs18 ");
        foreach (string[] row in Table())
        {
            rtf.Append(@"\trowd");
            for (int i = 1; i <= row.Length; i++) rtf.Append(@"\cellx" + i * 1800);
            foreach (string v in row)
            {
                rtf.Append(@"\intbl ");
                foreach (char ch in v)
                    rtf.Append(ch == '\\' || ch == '{' || ch == '}' ? "\\" + ch : ch > 127 ? @"\u" + (int)ch + "?" : ch.ToString());
                rtf.Append(@"\cell ");
            }
            rtf.Append(@"\row ");
        }
        Send(Encoding.ASCII.GetBytes(rtf.Append('}').ToString()), "application/rtf", "rtf");
    }

    public void WriteXlsToResponse()
    {
        NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();
        NPOI.SS.UserModel.ISheet sheet = book.CreateSheet(GridViewID);
        List<string[]> table = Table();
        for (int r = 0; r < table.Count; r++)
        {
            NPOI.SS.UserModel.IRow row = sheet.CreateRow(r);
            // Each cell is written as a string, so numbers and dates lose their type. DevExpress's
            // exporter writes them as typed cells.
            for (int c = 0; c < table[r].Length; c++) row.CreateCell(c).SetCellValue(table[r][c]);
        }
        MemoryStream content = new MemoryStream();
        book.Write(content);
        Send(content.ToArray(), "application/vnd.ms-excel", "xls");
    }

    public void WritePdfToResponse()
    {
        // A landscape A4 page a 40 rows, Helvetica 8 pt, columns side by side.
        List<string[]> table = Table();
        // Each cell's text is placed at a fixed x taken from its column index, with no clipping or
        // wrapping, so long text runs into the next column. DevExpress's exporter lays the grid
        // out by its column widths.
        int pages = Math.Max(1, (table.Count + 39) / 40);
        List<string> objects = new List<string> { "<</Type/Catalog/Pages 2 0 R>>", null, "<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>" };
        List<string> kids = new List<string>();
        for (int p = 0; p < pages; p++)
        {
            StringBuilder text = new StringBuilder("BT /F1 8 Tf ");
            for (int r = p * 40; r < Math.Min(table.Count, p * 40 + 40); r++)
                for (int c = 0; c < table[r].Length; c++)
                    text.Append("1 0 0 1 " + (20 + c * 800 / table[r].Length) + " " + (560 - (r - p * 40) * 13) + " Tm ("
                        + table[r][c].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj ");
            text.Append("ET");
            objects.Add("<</Length " + Encoding.GetEncoding(28591).GetByteCount(text.ToString()) + ">>stream\n" + text + "\nendstream");
            objects.Add("<</Type/Page/Parent 2 0 R/MediaBox[0 0 842 595]/Resources<</Font<</F1 3 0 R>>>>/Contents " + objects.Count + " 0 R>>");
            kids.Add(objects.Count + " 0 R");
        }
        objects[1] = "<</Type/Pages/Kids[" + string.Join(" ", kids) + "]/Count " + pages + ">>";
        StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
        List<int> offsets = new List<int>();
        for (int i = 0; i < objects.Count; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append(i + 1 + " 0 obj\n" + objects[i] + "\nendobj\n");
        }
        int xref = pdf.Length;
        pdf.Append("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
        foreach (int offset in offsets) pdf.Append(offset.ToString("D10") + " 00000 n \n");
        pdf.Append("trailer\n<</Size " + (objects.Count + 1) + "/Root 1 0 R>>\nstartxref\n" + xref + "\n%%EOF");
        Send(Encoding.GetEncoding(28591).GetBytes(pdf.ToString()), "application/pdf", "pdf");
    }
}
