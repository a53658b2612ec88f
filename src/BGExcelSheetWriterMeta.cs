/*
 * Writes the repository's meta definitions into a sheet named "_meta". The base class's Write gets
 * the existing sheet info from Provider, or from Factory when one must be created. It then maps
 * the header row and calls ValuesRows, which fills one row per meta, keyed by the meta's Id. Rows
 * are added or updated as the merge flags allow, and rows whose id no longer has a meta in the
 * repo are deleted. Factory records the new BGMetaSheetInfo on bookInfo, so Provider returns it on
 * later writes.
 */
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    public class BGExcelSheetWriterMeta : BGExcelSheetWriterMetaA<BGMetaSheetInfo>
    {
        protected override string SheetName
        {
            get { return "_meta"; }
        }

        protected override BGMetaSheetInfo Provider
        {
            get { return bookInfo.MetaSheet; }
        }

        protected override BGMetaSheetInfo Factory
        {
            get
            {
                // The sheet index is NumberOfSheets - 1, the last sheet in the workbook, so with 3
                // sheets the new info points at index 2.
                var info = new BGMetaSheetInfo(book.NumberOfSheets - 1);
                // Storing the info on bookInfo is what makes Provider return this same object
                // afterwards.
                bookInfo.MetaSheet = info;
                return info;
            }
        }

        public BGExcelSheetWriterMeta(BGLogger logger, BGRepo repo, IWorkbook book, BGBookInfo bookInfo, BGMergeSettingsMeta settings) : base(logger, repo, book, bookInfo, settings)
        {
        }

        protected override void HeaderRow(BGMetaSheetInfo info)
        {
            // Each fixed column name is passed with the index already held in info, and the
            // returned index replaces it, so the value rows below write into the mapped columns.
            info.IndexId = MapHeader("_id", info.IndexId);
            info.IndexName = MapHeader("_name", info.IndexName);
            info.IndexType = MapHeader("_type", info.IndexType);
            info.IndexSystem = MapHeader("_system", info.IndexSystem);
            info.IndexAddon = MapHeader("_addon", info.IndexAddon);
            info.IndexUniqueName = MapHeader("_uniqueName", info.IndexUniqueName);
            info.IndexEmptyName = MapHeader("_emptyName", info.IndexEmptyName);
            info.IndexSingleton = MapHeader("_singleton", info.IndexSingleton);
            info.IndexComment = MapHeader("_comment", info.IndexComment);
            info.IndexConfig = MapHeader("_config", info.IndexConfig);
        }

        protected override void ValuesRows(BGMetaSheetInfo info)
        {
            repo.ForEachMeta(meta =>
            {
                int rowIndex;
                // GetRowIndex gets the Adding and Updating flags and the meta Id. When it returns
                // false, this meta gets no row; otherwise rowIndex is where the meta's values go.
                if (GetRowIndex(info, meta.Id, Adding, Updating, out rowIndex))
                {
                    Row(rowIndex, () =>
                    {
                        Cell(info.IndexId, meta.Id.ToString());
                        Cell(info.IndexName, meta.Name);
                        // Records the runtime type's full name, so a subclass of meta is written
                        // under its own type, not a base type.
                        Cell(info.IndexType, meta.GetType().FullName);
                        Cell(info.IndexSystem, meta.System);
                        Cell(info.IndexAddon, meta.Addon);
                        Cell(info.IndexUniqueName, meta.UniqueName);
                        Cell(info.IndexEmptyName, meta.EmptyName);
                        Cell(info.IndexSingleton, meta.Singleton);
                        Cell(info.IndexComment, meta.Comment);
                        Cell(info.IndexConfig, meta.ConfigToString());
                    });
                }
            });
            
            // Orphan rows are deleted only when removing is enabled; the predicate selects ids for
            // which the repo has no meta.
            if (Removing) Remove(info, id => !repo.HasMeta(id));
            // The count is repo.CountMeta, all metas in the repo, even those skipped because
            // adding or updating was disabled.
            logger.AppendLine("$ metas are processed.", repo.CountMeta);
        }
    }
}
