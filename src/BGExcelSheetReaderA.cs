using System;
using System.Globalization;
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    /// <summary>
    /// Shared helpers of the sheet readers. Row 0 is the header; data starts at row 1.
    /// </summary>
    public abstract class BGExcelSheetReaderA
    {
        /// <summary>
        /// Calls the action with each cell the row holds and its column; missing cells are skipped.
        /// </summary>
        public static void ForEachCell(IRow row, Action<int, ICell> action)
        {
            foreach (var cell in row.Cells) action(cell.ColumnIndex, cell);
        }

        /// <summary>
        /// Calls the action with each row below the header, skipping missing rows, and returns how many it visited.
        /// </summary>
        public static int ForEachRowNoHeader(ISheet sheet, Action<IRow> action)
        {
            var count = 0;
            for (var i = 1; i <= sheet.LastRowNum; i++)
            {
                var row = sheet.GetRow(i);
                if (row == null) continue;
                action(row);
                count++;
            }

            return count;
        }

        /// <summary>
        /// Text as it is, a number in invariant culture (1 gives "1", 2.5 gives "2.5"), null for a blank or missing cell.
        /// </summary>
        public static string ReadAsString(ICell cell)
        {
            if (cell == null) return null;
            switch (cell.CellType)
            {
                case CellType.String: return cell.StringCellValue;
                case CellType.Numeric: return cell.NumericCellValue.ToString(CultureInfo.InvariantCulture);
                case CellType.Blank: return null;
                default: return cell.ToString();
            }
        }

        /// <summary>
        /// Calls the action only when the cell holds non-empty text.
        /// </summary>
        public void ReadNotNull(IRow row, int column, Action<string> action)
        {
            var value = ReadAsString(row.GetCell(column));
            if (!string.IsNullOrEmpty(value)) action(value);
        }
    }
}
