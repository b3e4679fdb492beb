/*
 * Unit tests for helpers that need no running site: converting timestamps to local time and back,
 * typing columns by name, picking the cells to set in merged ranges, and writing typed values into
 * cells of an in-memory NPOI workbook.
 */
using System;
using System.Collections.Generic;
using CydeDex.utility;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Xunit;

namespace CydeDex.utility.Tests
{
    public class HelperTests
    {
        [Fact]
        public void DateTimeHelper_ConvertsTimestampToChinaTimeAndBack()
        {
            // 1700000000 = 2023-11-14 22:13:20 UTC
            DateTime china = new DateTime(2023, 11, 15, 6, 13, 20);
            Assert.Equal(china, DateTimeHelper.GetDateTimeFromXml(1700000000L));
            // The string overload must give the same result as the long overload.
            Assert.Equal(china, DateTimeHelper.GetDateTimeFromXml("1700000000"));
            Assert.Equal(1700000000L, DateTimeHelper.GetWeixinDateTime(china));
        }

        [Fact]
        public void SetColType_PriceIsDecimalCountIsIntElseString()
        {
            Assert.Equal(typeof(decimal), ExcelHelper.SetColType("ProPrice"));
            // The mixed-case ProPrice and the lowercase procount together check that the name
            // match does not depend on letter case.
            Assert.Equal(typeof(int), ExcelHelper.SetColType("procount"));
            Assert.Equal(typeof(string), ExcelHelper.SetColType("proname"));
        }

        [Fact]
        public void IsSetCell_OnlyTopLeftOfMergedRangeIsSet()
        {
            var ranges = new List<CellRangeAddress> { new CellRangeAddress(1, 2, 0, 1) };
            Assert.True(ExcelHelper.IsSetCell(ranges, 1, 0));
            // Cell (2,1) lies inside rows 1–2 and columns 0–1 but is not the range's top-left
            // corner, so it is skipped. Row 3 lies outside the range, so it is set.
            Assert.False(ExcelHelper.IsSetCell(ranges, 2, 1));
            Assert.True(ExcelHelper.IsSetCell(ranges, 3, 0));
        }

        [Fact]
        public void SetCellValue_WritesByColumnType()
        {
            IRow row = new XSSFWorkbook().CreateSheet("s").CreateRow(0);
            ICell cell = row.CreateCell(0);
            ExcelHelper.SetCellValue("42", typeof(int), cell);
            Assert.Equal(CellType.Numeric, cell.CellType);
            Assert.Equal(42, cell.NumericCellValue);

            cell = row.CreateCell(1);
            ExcelHelper.SetCellValue("3.14159", typeof(decimal), cell);
            // Decimal columns are expected to round to two places, so 3.14159 is stored as 3.14.
            Assert.Equal(3.14, cell.NumericCellValue);

            cell = row.CreateCell(2);
            ExcelHelper.SetCellValue("True", typeof(bool), cell);
            Assert.Equal(CellType.Boolean, cell.CellType);
            Assert.True(cell.BooleanCellValue);

            cell = row.CreateCell(3);
            // A type with no branch of its own, such as DBNull, writes an empty string whatever
            // text is passed in.
            ExcelHelper.SetCellValue("x", typeof(DBNull), cell);
            Assert.Equal("", cell.StringCellValue);
        }
    }
}
