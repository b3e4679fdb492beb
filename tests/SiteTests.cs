/*
 * Integration tests that reach each ExcelHelper feature through HTTP calls to a running example
 * site, whose address comes from EXAMPLE_URL. Form posts choose a job and pass JSON rows, columns
 * or ranges. Export jobs answer with a link, which Sheet downloads and opens as xlsx. Upload
 * answers with a status prefix and a name, and that name is read back through the read job. Bytes
 * builds the same small sheet in xlsx or xls, so reading either format must produce Expected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CydeDex.utility.Tests
{
    /// <summary>
    /// 每个 ExcelHelper 功能经示例站点（example/serve 启动）的 HTTP 调用测试
    /// </summary>
    public class SiteTests
    {
        static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// The throw sits in a static initializer, so the first use of the class fails when the
        /// variable is missing, and no test posts to an empty address.
        /// </summary>
        static readonly string url = Environment.GetEnvironmentVariable("EXAMPLE_URL")
            ?? throw new InvalidOperationException("EXAMPLE_URL is not set: run the tests through example/serve");

        static string Post(params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // Arguments come in name, value pairs. An odd count would index past the end, and a
            // repeated name keeps its last value.
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            // .Result blocks until the call finishes. The body is returned whatever the status
            // code, so tests compare the site's text directly.
            return client.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        static string Upload(string fileName, byte[] data)
        {
            var content = new MultipartFormDataContent();
            // The part is named file and carries the given file name. The book.txt case shows that
            // the extension decides whether the upload is accepted.
            content.Add(new ByteArrayContent(data), "file", fileName);
            return client.PostAsync(url + "?job=upload", content).Result.Content.ReadAsStringAsync().Result;
        }

        static HttpResponseMessage Get(string link)
        {
            // Links are resolved against the base address, so root paths such as /u/Excel/name
            // work as well as relative ones.
            return client.GetAsync(new Uri(new Uri(url), link)).Result;
        }

        static ISheet Sheet(string link)
        {
            HttpResponseMessage response = Get(link);
            Assert.True(response.IsSuccessStatusCode, link + ": " + response.StatusCode);
            // Every export is parsed as xlsx, and only its first sheet is checked.
            return new XSSFWorkbook(response.Content.ReadAsStreamAsync().Result).GetSheetAt(0);
        }

        static byte[] Bytes(IWorkbook workbook)
        {
            ISheet sheet = workbook.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("name");
            header.CreateCell(2).SetCellValue("price");
            IRow row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue("pen");
            row.CreateCell(1).SetCellValue("blue");
            row.CreateCell(2).SetCellValue(1.5);
            // This row's only cell holds an empty string, and the reader is expected to drop such
            // a row.
            sheet.CreateRow(2).CreateCell(0).SetCellValue("");
            sheet.CreateRow(3).CreateCell(0).SetCellValue("ink");
            var ms = new MemoryStream();
            workbook.Write(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Column 1 has no header and comes back as Columns1. The numeric price is read as the
        /// string 1.5. Cells missing from the last row appear as null.
        /// </summary>
        const string Expected = "[{\"name\":\"pen\",\"Columns1\":\"blue\",\"price\":\"1.5\"},{\"name\":\"ink\",\"Columns1\":null,\"price\":null}]";

        [Fact]
        public void Upload_SavesXlsxUnderDateNameAndRefusesOtherFormats()
        {
            string result = Upload("book.xlsx", Bytes(new XSSFWorkbook()));
            // The answer is 1| followed by fifteen digits and .xlsx. Substring(2) strips the
            // status prefix to leave the stored file name.
            Assert.Matches(@"^1\|\d{15}\.xlsx$", result);
            Assert.True(Get("/u/Excel/" + result.Substring(2)).IsSuccessStatusCode);

            Assert.Equal("0|上传文件格式不对！", Upload("book.txt", new byte[] { 1 }));
        }

        [Fact]
        public void ReadXlsx_NamesColumnsAndSkipsEmptyRows()
        {
            string name = Upload("book.xlsx", Bytes(new XSSFWorkbook())).Substring(2);
            Assert.Equal(Expected, Post("job", "read", "path", "/u/Excel/" + name));

            // Bytes that are not a workbook still upload under an xlsx name, and reading them must
            // return the template-check message instead of throwing.
            name = Upload("text.xlsx", new byte[] { 65, 66 }).Substring(2);
            Assert.Equal("请检查导入模版是否正确", Post("job", "read", "path", "/u/Excel/" + name));
        }

        [Fact]
        public void ReadXls_FallsBackToHssf()
        {
            // The xls file is written directly into the site folder from EXAMPLE_SITE, bypassing
            // Upload. The GUID name keeps repeated runs from colliding.
            string site = Environment.GetEnvironmentVariable("EXAMPLE_SITE");
            string name = Guid.NewGuid().ToString("N") + ".xls";
            Directory.CreateDirectory(Path.Combine(site, "u", "Excel"));
            File.WriteAllBytes(Path.Combine(site, "u", "Excel", name), Bytes(new HSSFWorkbook()));
            Assert.Equal(Expected, Post("job", "read", "path", "/u/Excel/" + name));
        }

        [Fact]
        public void Export_WritesValuesByColumnTypeAndHidesColumns()
        {
            // The rows cover a string, an int, a count beyond Int32 range, a decimal and a bool.
            // hidden=1 is expected to hide column 1, which is count.
            string link = Post("job", "export", "sheet", "Goods", "hidden", "1",
                "rows", "[{\"name\":\"pen\",\"count\":2,\"price\":1.256,\"ok\":true},{\"name\":\"ink\",\"count\":3000000000,\"price\":0,\"ok\":false}]");
            ISheet sheet = Sheet(link);
            Assert.Equal("Goods", sheet.SheetName);
            Assert.Equal("count", sheet.GetRow(0).GetCell(1).StringCellValue);
            IRow row = sheet.GetRow(1);
            Assert.Equal("pen", row.GetCell(0).StringCellValue);
            Assert.Equal(2, row.GetCell(1).NumericCellValue);
            // 1.256 is expected to round to two places, giving 1.26.
            Assert.Equal(1.26, row.GetCell(2).NumericCellValue);
            Assert.True(row.GetCell(3).BooleanCellValue);
            // 3000000000 exceeds Int32.MaxValue, yet it must come back exact.
            Assert.Equal(3000000000, sheet.GetRow(2).GetCell(1).NumericCellValue);
            Assert.True(sheet.IsColumnHidden(1));
            Assert.False(sheet.IsColumnHidden(0));
        }

        [Fact]
        public void MergedExport_MergesRangeAndKeepsTopLeftValueOnly()
        {
            // The range string is first row, last row, first column, last column, so 1,2,0,0
            // covers A2:A3.
            ISheet sheet = Sheet(Post("job", "merged", "ranges", "[\"1,2,0,0\"]",
                "rows", "[{\"a\":\"x\",\"b\":\"y\"},{\"a\":\"z\",\"b\":\"w\"}]"));
            CellRangeAddress range = sheet.GetMergedRegion(0);
            Assert.Equal("A2:A3", range.FormatAsString());
            Assert.Equal("x", sheet.GetRow(1).GetCell(0).StringCellValue);
            // Inside a merge only the top-left cell is written, so the cell below it is never
            // created. Column b lies outside the range and keeps its own value.
            Assert.Null(sheet.GetRow(2).GetCell(0));
            Assert.Equal("w", sheet.GetRow(2).GetCell(1).StringCellValue);
        }

        const string Rows = "[{\"proname\":\"pen\",\"proprice\":\"9.5\"}]";

        [Fact]
        public void JsonExport_WritesTitleHeadersAndTypedValues()
        {
            ISheet sheet = Sheet(Post("job", "json", "title", "Goods", "rows", Rows,
                "columns", "[[\"名称\",\"价格\"],[\"proname\",\"proprice\"]]"));
            Assert.Equal("Goods", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("A1:B1", sheet.GetMergedRegion(0).FormatAsString());
            Assert.Equal("价格", sheet.GetRow(1).GetCell(1).StringCellValue);
            Assert.Equal("pen", sheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Equal(9.5, sheet.GetRow(2).GetCell(1).NumericCellValue);
        }

        [Fact]
        public void ListExport_WritesEveryArrayThenTotal()
        {
            // lists is an array of row arrays written one after another, so rows 2 to 4 come from
            // both arrays in order. The total row follows, with a fixed label in column 0 and the
            // total object's values under the matching fields.
            ISheet sheet = Sheet(Post("job", "list", "title", "Goods",
                "lists", "[" + Rows + ",[{\"proname\":\"ink\",\"proprice\":\"2\"},{\"proname\":\"cap\",\"proprice\":\"1\"}]]",
                "total", "{\"proprice\":\"12.5\"}",
                "columns", "[[\"名称\",\"价格\"],[\"proname\",\"proprice\"]]"));
            Assert.Equal("pen", sheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Equal("ink", sheet.GetRow(3).GetCell(0).StringCellValue);
            Assert.Equal("cap", sheet.GetRow(4).GetCell(0).StringCellValue);
            Assert.Equal("合计", sheet.GetRow(5).GetCell(0).StringCellValue);
            Assert.Equal(12.5, sheet.GetRow(5).GetCell(1).NumericCellValue);
            // LastRowNum 5 confirms that nothing is written after the total row.
            Assert.Equal(5, sheet.LastRowNum);
        }

        [Fact]
        public void RowWiseExport_LinkNamesTheWrittenFile()
        {
            // Here columns lists one label and field pair per column instead of two parallel
            // arrays, yet the labels and typed values land in the same places as in the json job.
            ISheet sheet = Sheet(Post("job", "rowwise", "title", "Goods", "rows", Rows,
                "columns", "[[\"名称\",\"proname\"],[\"价格\",\"proprice\"]]"));
            Assert.Equal("价格", sheet.GetRow(1).GetCell(1).StringCellValue);
            Assert.Equal(9.5, sheet.GetRow(2).GetCell(1).NumericCellValue);
        }
    }
}
