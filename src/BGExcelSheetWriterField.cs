/*
 * Exports every field of every meta in the repository to a sheet named "_field", with one row per
 * field keyed by field id. HeaderRow maps the column indexes and stores them on the sheet info.
 * ValuesRows then fills the cells for id, name, owning meta id, type name, flags, default value
 * and config. Which rows are created, rewritten or removed follows the Adding, Updating and
 * Removing settings.
 */
namespace BansheeGz.BGDatabase.Editor
{
    public class BGExcelSheetWriterField : BGExcelSheetWriterMetaA<BGFieldSheetInfo>
    {
        public BGExcelSheetWriterField(BGLogger logger, BGRepo repo, NPOI.SS.UserModel.IWorkbook book,
            BGBookInfo bookInfo, BGMergeSettingsMeta settings) : base(logger, repo, book, bookInfo, settings)
        {
        }

        protected override string SheetName => "_field";
        protected override BGFieldSheetInfo Provider => bookInfo.FieldSheet;

        /// <summary>
        /// Sheet info points at the last sheet index in the book and is saved on bookInfo, which is
        /// where Provider reads it back.
        /// </summary>
        protected override BGFieldSheetInfo Factory
        {
            get
            {
                BGFieldSheetInfo info = new BGFieldSheetInfo(book.NumberOfSheets - 1);
                bookInfo.FieldSheet = info;
                return info;
            }
        }

        protected override void HeaderRow(BGFieldSheetInfo info)
        {
            info.IndexId = MapHeader("_id", info.IndexId);
            info.IndexName = MapHeader("_name", info.IndexName);
            info.IndexMetaId = MapHeader("_metaId", info.IndexMetaId);
            info.IndexType = MapHeader("_type", info.IndexType);
            info.IndexSystem = MapHeader("_system", info.IndexSystem);
            info.IndexAddon = MapHeader("_addon", info.IndexAddon);
            info.IndexDefaultValue = MapHeader("_defaultValue", info.IndexDefaultValue);
            info.IndexRequired = MapHeader("_required", info.IndexRequired);
            info.IndexConfig = MapHeader("_config", info.IndexConfig);
        }

        protected override void ValuesRows(BGFieldSheetInfo info)
        {
            //add new fields
            int count = 0;
            repo.ForEachMeta(meta =>
            {
                // Counts every field of each meta, including fields that GetRowIndex skips, so the
                // logged total is the repository's field count rather than the number of rows
                // written.
                count += meta.CountFields;
                meta.ForEachField(field =>
                {
                    int rowIndex;
                    // GetRowIndex receives the Adding and Updating flags; a false result skips
                    // this field and writes no cells for it.
                    if (!GetRowIndex(info, field.Id, Adding, Updating, out rowIndex)) return;

                    Row(rowIndex, () =>
                    {
                        Cell(info.IndexId, field.Id.ToString());
                        Cell(info.IndexName, field.Name);
                        Cell(info.IndexMetaId, field.MetaId.ToString());
                        Cell(info.IndexType, field.GetType().FullName);
                        Cell(info.IndexSystem, field.System);
                        Cell(info.IndexAddon, field.Addon);
                        Cell(info.IndexDefaultValue, field.DefaultValue);
                        Cell(info.IndexRequired, field.Required);
                        Cell(info.IndexConfig, field.ConfigToString());
                    });
                });
            });

            //delete
            if (Removing)
            {
                // A row is removed when no meta in the repository has a field with the row's id.
                Remove(info, id => repo.FindMeta(meta => meta.HasField(id)) == null);
            }

            logger.AppendLine("$ fields are processed.", count);
        }
    }
}
