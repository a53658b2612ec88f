/*
 * Checks that image handling, switched on by a BGSyncAssetsConfig, is refused for the xls format
 * and, for xlsx, reaches the images plug-in before export, on export and on import.
 */
using System;
using BansheeGz.BGDatabase;
using BansheeGz.BGDatabase.Editor;
using Xunit;

namespace BGExcel.Tests
{
    public class BGExcelImageHandlerTests
    {
        [Fact]
        public void Images_RefuseXlsAndReachThePlugInForXlsx()
        {
            var db = new BGTestDb();
            var assets = new BGSyncAssetsConfig();

            var error = Assert.Throws<Exception>(() => new BGExcelWriter(db.Logger, db.Repo, db.Repo, null, false, false, assetsConfig: assets));
            Assert.Contains("Only xlsx", error.Message);

            var book = new BGExcelWriter(db.Logger, db.Repo, db.Repo, null, true, false, assetsConfig: assets).Book;
            new BGExcelReader(db.Logger, db.Repo, null, book, assetsConfig: assets);
            // BeforeExport sees 0 sheets, so it runs before any sheet is made; Export and Import
            // see only Items, because no structure repo was passed.
            Assert.Contains("BeforeExport was given 0 sheets and 1 tables", db.Log);
            Assert.Contains("Export was given 1 sheets and 1 tables", db.Log);
            Assert.Contains("Import was given 1 sheets and 1 tables", db.Log);
        }
    }
}
