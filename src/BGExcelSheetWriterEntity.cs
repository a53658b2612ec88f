/*
 * Writes each table into its own sheet, in the layout BGExcelSheetReaderEntity reads. For each
 * table, Sheet in the base class either reuses the sheet the book info records (when merging) or
 * replaces it with a fresh one. Write then maps the header row, puts each entity into its recorded
 * or a new row, clears rows of deleted entities and can reorder rows to follow a source database.
 * The current sheet and row are base-class state that every Sheet and Row call moves, so cells
 * land wherever the latest call pointed.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    /// <summary>
    /// Writes a sheet per table: the "_id" column (when rows are matched by id) and a column per field, then one
    /// row per entity keyed by its id, merged into an existing sheet when the settings allow.
    /// </summary>
    public class BGExcelSheetWriterEntity : BGExcelSheetWriterA
    {
        private readonly BGRepo sourceRepo;
        private readonly BGMergeSettingsEntity settings;
        private readonly bool transferRowsOrder;
        private readonly BGSyncNameMapConfig nameMapConfig;
        private readonly BGSyncIdConfig idConfig;
        private readonly bool printWarnings;
        private readonly BGSyncAssetsConfig assetsConfig;

        // a null settings object means adding, updating and removing are all on
        private bool Adding => settings == null || settings.AddMissing;
        private bool Updating => settings == null || settings.UpdateMatching;
        private bool Removing => settings == null || settings.RemoveOrphaned;

        public BGExcelSheetWriterEntity(BGLogger logger, BGRepo sourceRepo, BGRepo repo, IWorkbook book, BGBookInfo bookInfo, BGMergeSettingsEntity settings, bool transferRowsOrder,
            BGSyncNameMapConfig nameMapConfig, BGSyncIdConfig idConfig, BGSyncRelationsResolver relationsResolver, bool printWarnings, BGSyncAssetsConfig assetsConfig) : base(logger, repo, book, bookInfo)
        {
            this.sourceRepo = sourceRepo;
            this.settings = settings;
            this.transferRowsOrder = transferRowsOrder;
            this.nameMapConfig = nameMapConfig ?? new BGSyncNameMapConfig();
            this.idConfig = idConfig ?? new BGSyncIdConfig();
            this.printWarnings = printWarnings;
            this.assetsConfig = assetsConfig;
        }

        public void Write()
        {
            if (assetsConfig != null) BGExcelImageHandler.BeforeExport(new BGExcelImageProcessorBeforeExportRequest(assetsConfig, bookInfo, book, repo, logger));

            repo.ForEachMeta(meta => logger.SubSection(() =>
            {
                // Merging is on with no settings or in Merge mode. The factory runs only after
                // Sheet has appended the new sheet, so NumberOfSheets - 1 is its index; for a book
                // then holding three sheets it is 2.
                Sheet(nameMapConfig.GetName(meta), settings == null || settings.Mode == BGMergeModeEnum.Merge, () => bookInfo.GetEntitySheet(meta.Id),
                    () => bookInfo.AddEntitySheet(new BGEntitySheetInfo(meta.Id, book.NumberOfSheets - 1)), info => Write(meta, info));
            }, "Writing ($) entity sheet", meta.Name));

            if (assetsConfig != null) BGExcelImageHandler.Export(new BGExcelImageProcessorExportRequest(assetsConfig, bookInfo, book, repo, logger), book is XSSFWorkbook);
        }

        private void Write(BGMetaEntity meta, BGEntitySheetInfo info)
        {
            Row(0, () =>
            {
                var idColumn = idConfig.GetMode(meta.Id, out _) == BGSyncIdConfig.IdConfigEnum.IdColumn;
                // Only the IdColumn mode gets an "_id" column; otherwise IndexId is -1 and the id
                // cell below writes nothing.
                info.IndexId = idColumn ? MapHeader("_id", info.IndexId) : -1;
                // A field keeps a known column, else takes the header cell with its mapped name,
                // else gets a new column at the end.
                meta.ForEachField(field => info.SetColumn(field.Id, MapHeader(nameMapConfig.GetName(field), info.GetColumn(field.Id))));
            });

            meta.ForEachEntity(entity =>
            {
                int rowIndex;
                // A recorded row is reused only when updating, and an unrecorded entity gets the
                // row after the last only when adding; in a fresh sheet holding just the header,
                // the first entity lands in row 1.
                if (!GetRowIndex(info, entity.Id, Adding, Updating, out rowIndex))
                {
                    logger.AppendWarning(printWarnings, "Entity $ of $ is kept out by the merge settings.", entity.Id, meta.Name);
                    return;
                }

                Row(rowIndex, () =>
                {
                    Cell(info.IndexId, entity.Id.ToString());
                    meta.ForEachField(field =>
                    {
                        var cell = WriteValue(field, entity, info.GetColumn(field.Id));
                        // A field without a column gets no cell, and then the processor isn't
                        // called.
                        if (cell != null && field is BGExcelCellWriteProcessor processor) processor.OnWrite(cell, field, entity);
                    });
                });
            });

            // Rows of ids whose entity is gone from repo are emptied, not shifted up.
            if (Removing) Remove(info, id => meta.GetEntity(id) == null);
            if (transferRowsOrder) TransferRowsOrder(meta, info);
            logger.AppendLine("$ entities are processed.", meta.CountEntities);
        }

        // int, float and bool as numbers, the rest as text; a float goes through its text so 1.1f is written as 1.1
        private ICell WriteValue(BGField field, BGEntity entity, int column)
        {
            // A bool is written as the number 1 or 0.
            if (field is BGFieldBool boolField) return Cell(column, boolField[entity]);
            if (field is BGFieldInt || field is BGFieldFloat) return Cell(column, double.Parse(field.GetString(entity), CultureInfo.InvariantCulture));
            return Cell(column, field.GetString(entity));
        }

        /// <summary>
        /// Puts the rows of the entities, top to bottom, in the order of the same table's entities in sourceRepo.
        /// Each row moves with all its cells.
        /// </summary>
        private void TransferRowsOrder(BGMetaEntity meta, BGEntitySheetInfo info)
        {
            var sourceMeta = sourceRepo?.GetMeta(meta.Id);
            if (sourceMeta == null) return;

            // Only source entities that already have a row take part, in the source order.
            var ids = new List<BGId>();
            sourceMeta.ForEachEntity(entity =>
            {
                if (info.GetRow(entity.Id) >= 0) ids.Add(entity.Id);
            });
            var rows = ids.ConvertAll(info.GetRow);
            // Numeric cells are kept as numbers and every other cell as its text, so no other cell
            // type survives the move.
            var values = rows.ConvertAll(index => sheet.GetRow(index).Cells.ToDictionary(cell => cell.ColumnIndex,
                cell => cell.CellType == CellType.Numeric ? (object) cell.NumericCellValue : cell.ToString()));

            Delete(rows);
            // The same row numbers are handed out again in ascending order: with A in row 1, B in
            // row 2 and source order B, A, rows [2, 1] become [1, 2], so B goes to row 1 and A to
            // row 2. values keeps the unsorted order, so values[i] stays with ids[i].
            rows.Sort();
            for (var i = 0; i < ids.Count; i++)
            {
                info.AddRow(ids[i], rows[i]);
                Row(rows[i], () =>
                {
                    foreach (var pair in values[i])
                    {
                        if (pair.Value is double number) Cell(pair.Key, number);
                        else Cell(pair.Key, (string) pair.Value);
                    }
                });
            }
        }
    }
}
