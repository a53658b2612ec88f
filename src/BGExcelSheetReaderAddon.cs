/*
 * Reads the "_addon" sheet into the repo: the shared Read helper gets the sheet name, the expected
 * field names and three callbacks, which record the sheet's index in the book info, locate the
 * "_type" and "_config" columns, and handle each row.
 */
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    public class BGExcelSheetReaderAddon : BGExcelSheetReaderMetaA
    {
        public static bool ReadAddons(IWorkbook book, BGBookInfo info, BGRepo repo, BGLogger logger)
        {
            return Read
            (
                book,
                logger,
                "_addon",
                BGRepoConstants.AddonConstants.Fields,
                sheet => info.AddonSheet = new BGAddonSheetInfo(book.GetSheetIndex(sheet)),
                sheetInfo =>
                {
                    sheetInfo.IndexType = GetIndex("_type");
                    sheetInfo.IndexConfig = GetIndex("_config");
                },
                row =>
                {
                    var type = Get(row, "_type");
                    // Rows without a type are skipped with a warning; AppendWarning receives the
                    // empty-type test and its result decides the return.
                    if (logger.AppendWarning(string.IsNullOrEmpty(type), "Null addon type at row $. Row is skipped.", row.RowNum)) return;

                    // Uses info.AddonSheet, which the sheet callback above assigns.
                    info.AddonSheet.AddAddon(type, row.RowNum);
                    repo.Addons.Add(BGAddon.Create(type, Get(row, "_config")));
                }
            );
        }
    }
}
