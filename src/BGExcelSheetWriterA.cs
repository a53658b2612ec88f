using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    /// <summary>
    /// Base of the sheet writers: picks the sheet, then writes rows and cells into it. Rows below a deleted one are
    /// not shifted, so the row numbers an info records stay right.
    /// </summary>
    public abstract class BGExcelSheetWriterA
    {
        protected readonly BGLogger logger;
        protected readonly BGRepo repo;
        protected readonly IWorkbook book;
        protected readonly BGBookInfo bookInfo;

        // the sheet and the row being written
        protected ISheet sheet;
        private IRow row;

        protected BGExcelSheetWriterA(BGLogger logger, BGRepo repo, IWorkbook book, BGBookInfo bookInfo)
        {
            this.logger = logger;
            this.repo = repo;
            this.book = book;
            this.bookInfo = bookInfo;
        }

        /// <summary>
        /// The row after the last one.
        /// </summary>
        protected int NewRow => sheet.LastRowNum + 1;

        /// <summary>
        /// With merge and an info from provider, the existing sheet is used. Otherwise a sheet of that name is
        /// removed and a new one appended; only then factory makes its info.
        /// </summary>
        protected void Sheet<T>(string name, bool merge, Func<T> provider, Func<T> factory, Action<T> action) where T : BGSheetInfoA
        {
            var info = merge ? provider() : null;
            sheet = info == null ? null : book.GetSheet(name);
            if (sheet == null)
            {
                var index = book.GetSheetIndex(name);
                if (index >= 0) book.RemoveSheetAt(index);
                sheet = book.CreateSheet(name);
                info = factory();
            }

            action(info);
        }

        protected void Row(int index, Action action)
        {
            row = sheet.GetRow(index) ?? sheet.CreateRow(index);
            action();
        }

        /// <summary>
        /// The Cell methods write into the current row and return the cell; column -1 writes nothing and gives null.
        /// </summary>
        protected ICell Cell(int column, string value) => Cell(column, cell => cell.SetCellValue(value));

        protected ICell Cell(int column, bool value) => Cell(column, value ? 1 : 0);

        protected ICell Cell(int column, double value) => Cell(column, cell => cell.SetCellValue(value));

        private ICell Cell(int column, Action<ICell> setValue)
        {
            if (column < 0) return null;
            var cell = row.GetCell(column) ?? row.CreateCell(column);
            setValue(cell);
            return cell;
        }

        /// <summary>
        /// A known column stays; else the header cell with that text is found; else a new column gets the header.
        /// </summary>
        protected int MapHeader(string header, int column)
        {
            if (column >= 0) return column;
            foreach (var cell in row.Cells)
            {
                if (cell.CellType == CellType.String && header.Equals(cell.StringCellValue)) return cell.ColumnIndex;
            }

            column = Math.Max(row.LastCellNum, (short) 0);
            Cell(column, header);
            return column;
        }

        /// <summary>
        /// The id's row when updating, a new row (recorded in info) when adding, false otherwise.
        /// </summary>
        protected bool GetRowIndex(BGSheetInfoA info, BGId id, bool adding, bool updating, out int rowIndex)
        {
            rowIndex = info.GetRow(id);
            if (rowIndex >= 0) return updating;
            if (!adding) return false;
            rowIndex = NewRow;
            info.AddRow(id, rowIndex);
            return true;
        }

        /// <summary>
        /// Drops the rows of the ids that the predicate matches, from the sheet and the info.
        /// </summary>
        protected void Remove(BGSheetInfoA info, Predicate<BGId> predicate)
        {
            var ids = info.FindIds(predicate);
            Delete(ids.ConvertAll(info.GetRow));
            ids.ForEach(info.RemoveRow);
        }

        /// <summary>
        /// Empties the rows.
        /// </summary>
        protected void Delete(List<int> rows)
        {
            foreach (var index in rows)
            {
                var toDelete = sheet.GetRow(index);
                if (toDelete != null) sheet.RemoveRow(toDelete);
            }
        }
    }
}
