/*
 * Moves tabular data between Excel workbooks on the web server and .NET objects using NPOI. The
 * read path maps a virtual path through the current HttpContext and takes the first sheet. Its
 * first row becomes the column names and each later non-blank row becomes a DataRow, with one cell
 * converter per file format. UploadFile saves a posted .xlsx under a generated name and reports
 * the result as a "status|text" string. The Export overloads build an .xlsx in memory from a
 * DataTable or JSON arrays, passing every value through SetCellValue as text plus a target type,
 * then write it to disk and return its virtual path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.Util;
using System.IO;
using System.Web;
using Newtonsoft.Json.Linq;
namespace CydeDex.utility
{
    public class ExcelHelper
    {
        #region 获取Excel内容

        /// <summary>
        /// 读取Xlsx文档
        /// </summary>
        /// <param name="filePath"></param>
        public static DataTable ReadXlsxToDataTable(string filePath)
        {
            // Any path without ".xlsx" is handed to the binary-format reader; the match is
            // case-sensitive, so "a.XLSX" takes that route too.
            if (filePath.IndexOf(".xlsx") < 0)
                return ReadXlsToDataTable(filePath);
            DataTable dt = new DataTable();
            // filePath is a virtual path and MapPath needs a live request. This call sits outside
            // the try, so a missing context surfaces as its own exception rather than MyException.
            string path = HttpContext.Current.Server.MapPath(filePath);
            // Every failure inside is replaced by MyException with a fixed message, and the
            // original exception is not kept. This covers a missing file, a sheet with no header
            // row, and a repeated header name that DataColumnCollection rejects.
            try
            {
                using (FileStream m = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    XSSFWorkbook wk = new XSSFWorkbook(m);
                    ISheet sheet = wk.GetSheetAt(0);//获取第一个工作簿

                    // The header is the first physical row the sheet holds, which need not be row
                    // 0 if leading rows are absent.
                    IRow headerRow = sheet.GetRow(sheet.FirstRowNum);//设置标题


                    List<int> columns = new List<int>();
                    // LastCellNum is one past the last cell index, so a header spanning A to C
                    // yields three columns. An empty header cell at index 2 becomes "Columns2".
                    for (int i = 0; i < headerRow.LastCellNum; i++)
                    {
                        object colObj = GetValueTypeForXLSX(headerRow.GetCell(i) as XSSFCell);

                        if (colObj == null || colObj.ToString() == string.Empty)
                        {
                            dt.Columns.Add(new DataColumn("Columns" + i.ToString()));
                        }
                        else
                            dt.Columns.Add(new DataColumn(colObj.ToString()));
                        // columns records each index from 0 to LastCellNum - 1 in order, so a cell
                        // index is also the DataTable column ordinal used in dr[j].
                        columns.Add(i);
                    }

                    // Data rows run from the row after the header through LastRowNum inclusive.
                    for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                    {
                        DataRow dr = dt.NewRow();
                        bool hasValue = false;
                        foreach (int j in columns)
                        {
                            // A row absent from the sheet leaves every cell unset, so hasValue
                            // stays false and the row is dropped.
                            if (sheet.GetRow(i) == null) continue;
                            // The added columns have the default string type, so a numeric 3 is
                            // stored as "3" and a formula as its "=" text. Cells beyond the
                            // header's width are never read.
                            dr[j] = GetValueTypeForXLSX(sheet.GetRow(i).GetCell(j) as XSSFCell);
                            if (dr[j] != null && dr[j].ToString() != string.Empty)
                            {
                                hasValue = true;
                            }
                        }
                        // Only rows with at least one non-empty cell are kept, so blank lines
                        // inside the sheet vanish and later rows move up in the DataTable.
                        if (hasValue)
                        {
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            catch
            {
                throw new MyException("请检查导入模版是否正确");
            }
            return dt;
        }
        /// <summary>
        /// 读取xls文档
        /// </summary>
        /// <param name="file"></param>
        public static DataTable ReadXlsToDataTable(string file)
        {
            // Same header and row rules as the .xlsx reader, applied to the binary HSSF format;
            // here the MapPath call is inside the try.
            DataTable dt = new DataTable();

            try
            {
                string path = HttpContext.Current.Server.MapPath(file);
                using (FileStream m = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    HSSFWorkbook workbook = new HSSFWorkbook(m);
                    ISheet sheet = workbook.GetSheetAt(0);//获取第一个工作簿

                    IRow headerRow = sheet.GetRow(sheet.FirstRowNum);//设置标题


                    List<int> columns = new List<int>();
                    for (int i = 0; i < headerRow.LastCellNum; i++)
                    {
                        object colObj = GetValueTypeForXLS(headerRow.GetCell(i) as HSSFCell);

                        if (colObj == null || colObj.ToString() == string.Empty)
                        {
                            dt.Columns.Add(new DataColumn("Columns" + i.ToString()));
                        }
                        else
                            dt.Columns.Add(new DataColumn(colObj.ToString()));
                        columns.Add(i);
                    }

                    for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                    {
                        DataRow dr = dt.NewRow();
                        bool hasValue = false;
                        foreach (int j in columns)
                        {
                            if (sheet.GetRow(i) == null) continue;
                            dr[j] = GetValueTypeForXLS(sheet.GetRow(i).GetCell(j) as HSSFCell);
                            if (dr[j] != null && dr[j].ToString() != string.Empty)
                            {
                                hasValue = true;
                            }
                        }
                        if (hasValue)
                        {
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Unlike the .xlsx reader, this one logs the cause before replacing it with a
                // plain Exception carrying the same message. Callers catching MyException will not
                // catch this one.
                Log.Error(typeof(ExcelHelper), ee);
                throw new Exception("请检查导入模版是否正确");
            }
            return dt;
        }

        /// <summary>
        /// 单元格赋值07
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private static object GetValueTypeForXLSX(XSSFCell cell)
        {
            // Missing and blank cells give null. Numbers and date cells alike give a double, error
            // cells give their error code, and booleans and strings come back as themselves.
            if (cell == null)
                return null;
            switch (cell.CellType)
            {
                case CellType.Blank: //BLANK:   
                    return null;
                case CellType.Boolean: //BOOLEAN:   
                    return cell.BooleanCellValue;
                case CellType.Numeric: //NUMERIC:   
                    return cell.NumericCellValue;
                case CellType.String: //STRING:   
                    return cell.StringCellValue;
                case CellType.Error: //ERROR:   
                    return cell.ErrorCellValue;
                // Formulas come back as their text with a leading "=", not their computed result,
                // e.g. "=SUM(A1:A3)". Any type not listed above also takes this branch.
                case CellType.Formula: //FORMULA:   
                default:
                    return "=" + cell.CellFormula;
            }
        }

        /// <summary>
        /// 单元格赋值03
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private static object GetValueTypeForXLS(HSSFCell cell)
        {
            // Same mapping as GetValueTypeForXLSX, for cells of the binary format.
            if (cell == null)
                return null;
            switch (cell.CellType)
            {
                case CellType.Blank: //BLANK:   
                    return null;
                case CellType.Boolean: //BOOLEAN:   
                    return cell.BooleanCellValue;
                case CellType.Numeric: //NUMERIC:   
                    return cell.NumericCellValue;
                case CellType.String: //STRING:   
                    return cell.StringCellValue;
                case CellType.Error: //ERROR:   
                    return cell.ErrorCellValue;
                case CellType.Formula: //FORMULA:   
                default:
                    return "=" + cell.CellFormula;
            }
        }

        #endregion 

        #region 上传Excel文件
        /// <summary>
        /// 上传excle文件
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string UploadFile(HttpContext context)
        {
            // fileSavePath stays empty until a save is attempted, which lets the catch tell
            // whether there is a file to remove.
            string fileSavePath = string.Empty;
            string _statusInfo = string.Empty;
            try
            {
                // Only the first posted file is handled. With none posted, this index throws and
                // the catch reports failure.
                HttpPostedFile file = context.Request.Files[0];
                // 104857600 bytes is 100 × 1024 × 1024, so a file of exactly that size is
                // accepted.
                if (file.ContentLength > 104857600) //判断文件大小
                {
                    return "0|Excel文件不能超过100M。";
                }
                //取得上传文件的后缀
                string _fileExt = Path.GetExtension(file.FileName).ToLower();
                //判断文件格式是否允许上传
                if (CheckFileExt(_fileExt))
                {
                    // Stored name is 12 digits of minute-precision local time, a three-digit
                    // random suffix, then the lowercased extension.
                    string dateFileName = GetFileName() + _fileExt;
                    string _savePath = @"/u/Excel/";
                    //建立文件物理路径
                    string savePath = HttpContext.Current.Server.MapPath(_savePath);
                    // The folder is created on first use so SaveAs has somewhere to write on a
                    // fresh deployment.
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }
                    //上传时给文件换个文件名，命名规则：年月日时分+三位随机数
                    fileSavePath = savePath + dateFileName;
                    file.SaveAs(fileSavePath);
                    // Success returns "1|" plus the stored file name only, not its folder, which
                    // stays /u/Excel/.
                    _statusInfo = "1|" + dateFileName;
                }
                else
                {
                    _statusInfo = "0|上传文件格式不对！";
                }
            }
            catch
            {
                // Removes a file that was saved before the failure, so no partial upload remains
                // on disk.
                if (fileSavePath.Length > 0 && File.Exists(fileSavePath))
                {
                    File.Delete(fileSavePath);
                }
                _statusInfo = "0|上传文件失败！";
            }
            return _statusInfo;
        }

        /// <summary>
        /// 检查上传文件格式，防止攻击文件
        /// </summary>
        /// <param name="_fileExt"></param>
        /// <returns></returns>
        private static bool CheckFileExt(string _fileExt)
        {
            //取得后缀（扩展名）存储在数组里
            string[] _formatarr = { ".xlsx" };
            // Exact comparison against the allowed list, which holds only ".xlsx"; UploadFile
            // lowercases the extension first, so ".XLSX" passes.
            for (int i = 0; i < _formatarr.Length; i++)
            {
                //验证文件格式是否能上传
                if (_formatarr[i] == _fileExt)
                {
                    //文件格式允许上传
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 生成文件名
        /// </summary>
        /// <returns></returns>
        public static string GetFileName()
        {
            // Next(100, 999) excludes its upper bound, so the suffix ranges from 100 to 998 and
            // always has three digits.
            Random rnd1 = new Random();
            StringBuilder fileName = new StringBuilder();
            fileName.Append(System.DateTime.Now.ToString("yyyyMMddHHmm"));
            fileName.Append(rnd1.Next(100, 999).ToString());
            return fileName.ToString();
        }
        #endregion 

        #region 导出ExcelFile

        /// <summary>
        /// Writes drValue into newCell according to the column's CLR type name, parsing text back
        /// into numbers or booleans. Parse failures, including a null or empty drValue, give 0 or
        /// false. Alignment changes go to whatever style object the cell holds at that moment,
        /// which may be shared with other cells.
        /// </summary>
        public static void SetCellValue(string drValue, Type columnType, ICell newCell)
        {
            switch (columnType.ToString())
            {
                case "System.String":
                // DateTime values are written as the text passed in, not as Excel dates.
                case "System.DateTime":
                    newCell.CellStyle.Alignment = HorizontalAlignment.Center;
                    newCell.SetCellValue(drValue);
                    break;
                case "System.Boolean":
                    bool boolV = false;
                    bool.TryParse(drValue, out boolV);
                    newCell.SetCellValue(boolV);
                    break;
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.Byte":
                    long intV = 0;
                    // Byte and every integer width are parsed as long. "12.5" fails to parse and
                    // is written as 0.
                    long.TryParse(drValue, out intV);
                    newCell.SetCellValue(intV);
                    break;
                case "System.Decimal":
                case "System.Double":
                    double doubV = 0;
                    double.TryParse(drValue, out doubV);
                    // Example: "3.14159" is written as 3.14. Decimal columns reach this point as
                    // text and are parsed as double.
                    newCell.SetCellValue(Math.Round(doubV, 2));
                    newCell.CellStyle.Alignment = HorizontalAlignment.Right;
                    break;
                // DBNull and every unlisted type produce an empty text cell.
                case "System.DBNull":
                    newCell.SetCellValue("");
                    break;
                default:
                    newCell.SetCellValue("");
                    break;
            }
            newCell.CellStyle.VerticalAlignment = VerticalAlignment.Center;
        }
        /// <summary>
        /// 导出ExcelFile
        /// </summary>
        /// <param name="dt">导出的数据表</param>
        /// <param name="title">标题</param>
        /// <param name="hiddenIndex">需要隐藏的列下标，以逗号分隔</param>
        public static string Export(DataTable dt, string title = "", string hiddenIndex = "")
        {
            string filePath, fileName;
            // The file name is the date in yyyyMMdd form followed by Commons.RndNum(6). The
            // returned "/Excel/<name>.xlsx" matches the ~/Excel/ location written to.
            fileName = DateTime.Now.ToString("yyyyMMdd") + Commons.RndNum(6);
            filePath = System.Web.HttpContext.Current.Server.MapPath("~/Excel/" + fileName + ".xlsx");
            // With a null or empty table nothing is written, yet the same path is still returned.
            if (!string.IsNullOrEmpty(filePath) && dt != null && dt.Rows.Count > 0)
            {
                //创建工作簿                
                XSSFWorkbook xssfworkbook = new XSSFWorkbook();
                //创建工作表
                ISheet sheet = xssfworkbook.CreateSheet(dt.TableName);

                //创建标题      
                IRow row1 = sheet.CreateRow(0);

                // hiddenIndex is a comma-separated list of zero-based column indexes such as
                // "0,3". Any entry that is not an integer, including the empty piece after a
                // trailing comma, makes int.Parse throw.
                if (hiddenIndex.Length > 0)
                {
                    string[] indexArr = hiddenIndex.Split(',');
                    for (int i = 0; i < indexArr.Length; i++)
                    {
                        sheet.SetColumnHidden(int.Parse(indexArr[i]), true);
                    }

                }


                // Row 0 holds the column names; data row i goes to sheet row i + 1.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    ICell cell = row1.CreateCell(j);
                    cell.SetCellValue(dt.Columns[j].ColumnName);
                }
                // One shared text-format ("@") style for string columns, so a value like "0012" is
                // shown as entered rather than as a number.
                ICellStyle cellStyle = xssfworkbook.CreateCellStyle();
                IDataFormat dataFormat = xssfworkbook.CreateDataFormat();
                cellStyle.DataFormat = dataFormat.GetFormat("@");
                //循环赋值
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    IRow row2 = sheet.CreateRow(i + 1);
                    for (int n = 0; n < dt.Columns.Count; n++)
                    {
                        ICell cell = row2.CreateCell(n);
                        cell.CellStyle.Alignment = HorizontalAlignment.Center;
                        // Non-string columns keep the cell's default style.
                        if (dt.Columns[n].DataType.ToString() == "System.String")
                            cell.CellStyle = cellStyle;

                        // Each value is passed through ToString(). DBNull therefore becomes "" and
                        // then 0 in a numeric column, and a DateTime becomes its culture-formatted
                        // text.
                        SetCellValue(dt.Rows[i][n].ToString(), dt.Columns[n].DataType, cell);
                    }
                }
                //保存到文件
                using (MemoryStream ms = new MemoryStream())
                {
                    // The workbook is serialised to memory first and then copied to disk.
                    // FileMode.Create overwrites any existing file of the same name.
                    xssfworkbook.Write(ms);
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        byte[] data = ms.ToArray();

                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                    }
                    xssfworkbook = null;
                }
            }
            return "/Excel/" + fileName + ".xlsx";
        }
        #region 合位导出
        /// <summary>
        /// 根据列名获取数据类型
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static Type SetColType(string colName)
        {
            // Field names are matched case-insensitively. Price and profit names give decimal,
            // which SetCellValue rounds to two places. Count names give int, parsed as long. Any
            // other name is written as text. Example: "InPrice" gives decimal.
            switch (colName.ToLower())
            {
                case "proprice":
                case "inprice":
                case "outprice":
                case "snprice":
                case "enprice":
                case "profit":
                    return typeof(decimal);
                case "procount":
                case "proonborrow":
                case "proontran":
                case "iprocount":
                case "oprocount":
                case "sprocount":
                case "eprocount":
                case "eprocount_onborrow":
                case "eprocount_ontran":
                case "sprocount_onborrow":
                case "sprocount_ontran":
                    return typeof(int);
                default:
                    return typeof(string);
            }

        }
        /// <summary>
        /// 导出ExcelFile
        /// </summary>
        /// <param name="dataLst">导出的数据</param>
        /// <param name="columns">列设置，第一行为列标题，第二行为字段名</param>
        /// <param name="title">标题</param>
        public static string Export(JArray dataLst, string[,] columns, string title = "")
        {

            string filePath, fileName;
            // The name joins a fixed prefix, the title, the date and Commons.RndNum(6), so the
            // title appears in the file name unchanged.
            fileName = "智选云商" + title + DateTime.Now.ToString("yyyyMMdd") + Commons.RndNum(6);
            filePath = System.Web.HttpContext.Current.Server.MapPath("~/excel/" + fileName + ".xlsx");
            // dataLst must not be null. An empty array writes nothing but the path is still
            // returned.
            if (!string.IsNullOrEmpty(filePath) && dataLst.Count > 0)
            {
                //创建工作簿                
                XSSFWorkbook xssfworkbook = new XSSFWorkbook();
                //创建工作表
                ISheet sheet = xssfworkbook.CreateSheet("Sheet1");
                // columns is a 2 × N array, with headers in row 0 and field names in row 1, so
                // Length / 2 is N. A 2 × 5 array gives 5 columns.
                int colLen = columns.Length / 2;
                // The title is merged across columns 0 to colLen - 1 on row 0.
                if (title != "")
                {
                    //设置标题
                    SetExcelTitle(xssfworkbook, sheet, title, colLen - 1);
                }
                // Headers always go on row 1 and data starts at row 2, so without a title row 0
                // stays empty.
                IRow row1 = sheet.CreateRow(1);
                ICellStyle titleStyle = TitleStyle(xssfworkbook);
                // Both styles are created once per workbook and shared by every header or data
                // cell.
                ICellStyle dataStyle = DataStyle(xssfworkbook);

                for (int j = 0; j < colLen; j++)
                {
                    ICell cell = row1.CreateCell(j);
                    cell.SetCellValue(columns[0, j]);
                    cell.CellStyle = titleStyle;

                }
                //循环赋值
                for (int i = 0; i < dataLst.Count; i++)
                {
                    IRow row2 = sheet.CreateRow(i + 2);
                    for (int n = 0; n < colLen; n++)
                    {

                        ICell cell = row2.CreateCell(n);
                        cell.CellStyle.Alignment = HorizontalAlignment.Center;

                        // Value<string> reads the field named in row 1 of columns. A field absent
                        // from the item yields null, which a numeric column writes as 0.
                        SetCellValue(dataLst[i].Value<string>(columns[1, n]), SetColType(columns[1, n]), cell);
                        // dataStyle is assigned after SetCellValue, replacing the style whose
                        // alignment was just set, so data cells show dataStyle's own settings.
                        cell.CellStyle = dataStyle;
                    }
                }
                //保存到文件
                using (MemoryStream ms = new MemoryStream())
                {
                    xssfworkbook.Write(ms);
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        byte[] data = ms.ToArray();

                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                    }
                    xssfworkbook = null;
                }
            }
            return "/excel/" + fileName + ".xlsx";
        }

        #endregion


        /// <summary>
        /// Like the JArray export, but stacks several arrays into one sheet and can append a totals
        /// row.
        /// </summary>
        public static string Export(List<JArray> listData, string[,] columns, JObject total, string title = "")
        {
            string filePath, fileName;
            fileName = DateTime.Now.ToString("yyyyMMdd") + Commons.RndNum(6);
            filePath = System.Web.HttpContext.Current.Server.MapPath("~/Excel/" + fileName + ".xlsx");
            // total is read only when listData has entries, and in that case it must not be null.
            if (!string.IsNullOrEmpty(filePath) && listData.Count > 0)
            {
                //创建工作簿                
                XSSFWorkbook xssfworkbook = new XSSFWorkbook();
                //创建工作表
                ISheet sheet = xssfworkbook.CreateSheet("Sheet1");
                int colLen = columns.Length / 2;
                if (title != "")
                {
                    //设置标题
                    SetExcelTitle(xssfworkbook, sheet, title, colLen - 1);
                }
                IRow row1 = sheet.CreateRow(1);
                ICellStyle titleStyle = TitleStyle(xssfworkbook);
                ICellStyle dataStyle = DataStyle(xssfworkbook);

                for (int j = 0; j < colLen; j++)
                {
                    ICell cell = row1.CreateCell(j);
                    cell.SetCellValue(columns[0, j]);
                    cell.CellStyle = titleStyle;

                }
                //循环赋值
                int startIndex = 0;
                // startIndex counts the rows already written, so arrays of 3 and 2 items fill
                // sheet rows 2–4 and then 5–6.
                foreach (JArray dataLst in listData)
                {
                    for (int i = 0; i < dataLst.Count; i++)
                    {
                        IRow row2 = sheet.CreateRow(startIndex + i + 2);
                        for (int n = 0; n < colLen; n++)
                        {

                            ICell cell = row2.CreateCell(n);
                            // Here dataStyle is set before SetCellValue, so the alignment
                            // SetCellValue applies lands on the shared dataStyle. The last value
                            // written decides it for every data cell.
                            cell.CellStyle = dataStyle;
                            SetCellValue(dataLst[i].Value<string>(columns[1, n]), SetColType(columns[1, n]), cell);
                        }
                    }
                    startIndex += dataLst.Count;
                }
                // A totals row is added only when total has at least one property. It goes right
                // after the last data row, e.g. row 7 when the last data row is 6.
                if(total.Count>0)
                {
                    IRow row2 = sheet.CreateRow(sheet.LastRowNum+1);
                    ICell cell = row2.CreateCell(0);
                    // The label's type comes from SetColType applied to columns[0, 1], a header
                    // text rather than a field name. It is therefore written as text unless that
                    // header equals one of the mapped names.
                    SetCellValue("合计", SetColType(columns[0, 1]),cell);
                    cell.CellStyle = dataStyle;
                    // Column 0 holds the label, so totals are looked up in total by field name
                    // from column 1 onward. A field absent from total writes 0 in a numeric
                    // column.
                    for (int i =1;i< colLen; i++)
                    {
                        ICell cell1 = row2.CreateCell(i);
                        cell1.CellStyle = dataStyle;
                        SetCellValue(total.Value<string>(columns[1, i]), SetColType(columns[1, i]), cell1);
                    }
                }
                    //保存到文件
                    using (MemoryStream ms = new MemoryStream())
                {
                    xssfworkbook.Write(ms);
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        byte[] data = ms.ToArray();

                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                    }
                    xssfworkbook = null;
                }
            }
            return "/Excel/" + fileName + ".xlsx";

        }


        /// <summary>
        /// 导出ExcelFile
        /// </summary>
        /// <param name="dataLst">导出的数据</param>
        /// <param name="columns">列设置，每行为[列标题, 字段名]</param>
        /// <param name="title">标题</param>
        public static string Export1(JArray dataLst, string[,] columns, string title = "")
        {
            // row tracks the next free sheet row. A title takes row 0 and pushes the header to row
            // 1; without a title the header is row 0.
            int row = 0;
            string filePath, fileName;
            fileName = "智选云商" + title + DateTime.Now.ToString("yyyyMMdd") + Commons.RndNum(6);
            filePath = System.Web.HttpContext.Current.Server.MapPath("~/excel/" + fileName + ".xlsx");
            if (!string.IsNullOrEmpty(filePath) && dataLst.Count > 0)
            {
                //创建工作簿                
                XSSFWorkbook xssfworkbook = new XSSFWorkbook();
                //创建工作表
                ISheet sheet = xssfworkbook.CreateSheet("Sheet1");
                // Here columns is N × 2, one [header, field] pair per row, so Length / 2 is again
                // the column count.
                int colLen = columns.Length / 2;
                if (title != "")
                {
                    //设置标题
                    SetExcelTitle(xssfworkbook, sheet, title, colLen - 1);
                    row++;
                }
                IRow row1 = sheet.CreateRow(row);
                ICellStyle titleStyle = TitleStyle(xssfworkbook);
                ICellStyle dataStyle = DataStyle(xssfworkbook);

                for (int j = 0; j < colLen; j++)
                {
                    ICell cell = row1.CreateCell(j);
                    cell.SetCellValue(columns[j, 0]);
                    cell.CellStyle = titleStyle;
                }
                // Example: with a title and 3 items, headers sit on row 1 and data on rows 2–4.
                row++;
                //循环赋值
                for (int i = 0; i < dataLst.Count; i++)
                {
                    IRow row2 = sheet.CreateRow(i + row);
                    for (int n = 0; n < colLen; n++)
                    {

                        ICell cell = row2.CreateCell(n);
                        cell.CellStyle.Alignment = HorizontalAlignment.Center;
                        SetCellValue(dataLst[i].Value<string>(columns[n, 1]), SetColType(columns[n, 1]), cell);
                        cell.CellStyle = dataStyle;
                    }
                }
                //保存到文件
                using (MemoryStream ms = new MemoryStream())
                {
                    xssfworkbook.Write(ms);
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        byte[] data = ms.ToArray();

                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                    }
                    xssfworkbook = null;
                }
            }
            return "/excel/" + fileName + ".xlsx";
        }
        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="xssfworkbook"></param>
        /// <param name="sheet"></param>
        /// <param name="title"></param>
        /// <param name="colLength"></param>
        public static void SetExcelTitle(XSSFWorkbook xssfworkbook, ISheet sheet, string title, int colLength)
        {
            // An empty title writes nothing; otherwise row 0 gets the title in a 20-point centred
            // font.
            if (title != "")
            {
                IRow firstRow = sheet.CreateRow(0);
                ICell cell = firstRow.CreateCell(0);
                cell.SetCellValue(title);
                ICellStyle cellStyle = xssfworkbook.CreateCellStyle();
                cellStyle.Alignment = HorizontalAlignment.Center;
                IFont font = xssfworkbook.CreateFont();
                font.FontHeightInPoints = 20;
                font.FontName = "微软雅黑";
                cellStyle.SetFont(font);
                cell.CellStyle = cellStyle;

                // colLength is the last column index, inclusive. Callers pass colLen - 1, so 5
                // columns merge A1 to E1.
                sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, colLength));
            }
        }
        /// <summary>
        /// Each call adds a new style to the workbook, which is why the exports create it once and
        /// reuse it. It gives a grey solid fill, thin borders and centring both ways.
        /// </summary>
        public static ICellStyle TitleStyle(XSSFWorkbook xssfworkbook)
        {
            ICellStyle cellStyle = xssfworkbook.CreateCellStyle();
            cellStyle.Alignment = HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
            cellStyle.FillPattern = FillPattern.SolidForeground;
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            cellStyle.BottomBorderColor = IndexedColors.Green.Index;
            return cellStyle;
        }

        /// <summary>
        /// Thin borders and vertical centring only; horizontal alignment is left at the default.
        /// </summary>
        public static ICellStyle DataStyle(XSSFWorkbook xssfworkbook)
        {
            ICellStyle cellStyle = xssfworkbook.CreateCellStyle();
            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            cellStyle.BottomBorderColor = IndexedColors.Green.Index;
            return cellStyle;
        }
        /// <summary>
        /// 导出ExcelFile
        /// </summary>
        /// <param name="dt">导出的数据表</param>
        /// <param name="mergedArray">合并单元格设置，每项为"1,3,1,3" 首行，末行，首列，末列</param>
        public static string Export(DataTable dt, List<string> mergedArray)
        {
            // Each entry "firstRow,lastRow,firstCol,lastCol" is parsed before anything else, so a
            // malformed or short entry throws before any file work. Row numbers count the header
            // as row 0.
            List<CellRangeAddress> rangeArray = new List<CellRangeAddress>();
            foreach (string num in mergedArray)
            {
                string[] numArray = num.Split(',');
                rangeArray.Add(new CellRangeAddress(int.Parse(numArray[0]), int.Parse(numArray[1]), int.Parse(numArray[2]), int.Parse(numArray[3])));
            }
            string filePath, fileName;
            fileName = DateTime.Now.ToString("yyyyMMdd") + Commons.RndNum(6);
            filePath = System.Web.HttpContext.Current.Server.MapPath("~/Excel/" + fileName + ".xlsx");
            // With a null or empty table nothing is written, yet the path is still returned.
            if (!string.IsNullOrEmpty(filePath) && dt != null && dt.Rows.Count > 0)
            {
                //创建工作簿
                XSSFWorkbook xssfworkbook = new XSSFWorkbook();

                #region 合并单元格
                //创建工作表
                ISheet sheet = xssfworkbook.CreateSheet(dt.TableName);
                //创建标题           
                IRow row1 = sheet.CreateRow(0);
                // The header row is written in full, with no merge check.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    ICell cell = row1.CreateCell(j);
                    cell.SetCellValue(dt.Columns[j].ColumnName);
                }
                //循环赋值
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    IRow row2 = sheet.CreateRow(i + 1);
                    for (int n = 0; n < dt.Columns.Count; n++)
                    {
                        // Cells covered by a merge other than its top-left one are never created,
                        // so each merged range shows the value of its first cell.
                        if (IsSetCell(rangeArray, (i + 1), n))
                        {
                            ICell cell = row2.CreateCell(n);
                            cell.CellStyle.Alignment = HorizontalAlignment.Center;
                            SetCellValue(dt.Rows[i][n].ToString(), dt.Columns[n].DataType, cell);
                        }

                    }
                }
                //合并单元格
                foreach (CellRangeAddress range in rangeArray)
                {
                    // Regions are registered after the data, so the top-left cell already holds
                    // its value.
                    sheet.AddMergedRegion(range);
                }
                #endregion

                //保存到文件
                using (MemoryStream ms = new MemoryStream())
                {
                    xssfworkbook.Write(ms);
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        byte[] data = ms.ToArray();

                        fs.Write(data, 0, data.Length);
                        fs.Flush();
                    }
                    xssfworkbook = null;
                }
            }
            return "/Excel/" + fileName + ".xlsx";
        }

        /// <summary>
        /// Returns true for a cell that starts a range or lies outside every range, and false for
        /// any other cell inside a range. Ranges are checked in list order and the first match
        /// decides. The top-left test comes first because that cell is also inside its range.
        /// Example: with "1,2,0,0", cell (1,0) is written and (2,0) is skipped.
        /// </summary>
        public static bool IsSetCell(List<CellRangeAddress> rangeArray, int rowNum, int cellNum)
        {
            foreach (CellRangeAddress range in rangeArray)
            {
                if (range.FirstRow == rowNum && range.FirstColumn == cellNum) return true;
                if (range.FirstRow <= rowNum && range.LastRow >= rowNum && range.FirstColumn <= cellNum && range.LastColumn >= cellNum) return false;
            }

            return true;
        }

        #endregion

    }
}
