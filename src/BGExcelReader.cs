using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    /// <summary>
    /// The counterpart of BGExcelWriter: the constructor reads a workbook into a database.
    /// </summary>
    public class BGExcelReader
    {
        //read book info, which a merge by BGExcelWriter takes
        public BGBookInfo BookInfo { get; } = new BGBookInfo();

        /// <summary>
        /// With repoMeta, the structure sheets are read into it first. Then every table's sheet is read into repo,
        /// then images when an assets config is given. Null settings mean adding, updating and removing.
        /// </summary>
        public BGExcelReader(BGLogger logger, BGRepo repo, BGRepo repoMeta, IWorkbook book, BGMergeSettingsEntity settings = null, BGSyncNameMapConfig nameMapConfig = null,
            BGSyncIdConfig idConfig = null, BGSyncAssetsConfig assetsConfig = null)
        {
            logger.Section("Reading xls file", () =>
            {
                //read meta
                if (repoMeta != null)
                {
                    BGExcelSheetReaderMeta.ReadMetas(book, BookInfo, repoMeta, logger);
                    BGExcelSheetReaderField.ReadFields(book, BookInfo, repoMeta, logger);
                    BGExcelSheetReaderAddon.ReadAddons(book, BookInfo, repoMeta, logger);
                }

                //read entities
                repo.ForEachMeta(meta => new BGExcelSheetReaderEntity(logger, meta, book, BookInfo, settings, nameMapConfig, idConfig).Read());

                //read images
                if (assetsConfig != null) BGExcelImageHandler.Import(new BGExcelImageProcessorImportRequest(assetsConfig, BookInfo, book, this, repo, logger), book is XSSFWorkbook);
            });
        }
    }
}
