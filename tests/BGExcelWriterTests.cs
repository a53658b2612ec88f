/*
 * Checks exporting and merging into workbooks. It covers the sheets, headers, cells and book info
 * that a fresh export produces in both formats, and how a name map and an id mode reshape a sheet.
 * It also checks how each merge flag and the Transfer mode change an existing book, and that rows
 * follow a source repo's entity order, with optional warnings for entities left out.
 */
using System.Collections.Generic;
using System.Linq;
using BansheeGz.BGDatabase;
using BansheeGz.BGDatabase.Editor;
using NPOI.SS.UserModel;
using Xunit;

namespace BGExcel.Tests
{
    public class BGExcelWriterTests
    {
        /// <summary>
        /// A string field that collects every cell passed to OnWrite, so the test can see which
        /// cells the writer hands to it.
        /// </summary>
        private class ProcessedField : BGFieldString, BGExcelCellWriteProcessor
        {
            public readonly List<ICell> Cells = new List<ICell>();

            public ProcessedField(BGMetaEntity meta, BGId id, string name) : base(meta, id, name)
            {
            }

            public void OnWrite(ICell cell, BGField field, BGEntity entity) => Cells.Add(cell);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Export_WritesEntitySheetAndStructureSheets(bool useXml)
        {
            var db = new BGTestDb();
            // Made on db.Meta after the five test fields, so it becomes column 6, after _id and
            // those fields.
            var processed = new ProcessedField(db.Meta, BGId.NewId, "processed");
            db.Repo.Addons.Add(BGAddon.Create(typeof(BGAddon).FullName, "config"));

            // The theory runs once with xlsx (true) and once with xls; passing the repo as the
            // structure source adds _meta, _field and _addon after Items.
            var writer = new BGExcelWriter(db.Logger, db.Repo, db.Repo, db.Repo, useXml, false);

            var book = writer.Book;
            Assert.Equal(new[] {"Items", "_meta", "_field", "_addon"}, Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetName));
            Assert.Equal(new[] {"_id", "int", "float", "bool", "string", "name", "processed"}, book.GetSheetAt(0).GetRow(0).Cells.Select(cell => cell.StringCellValue));
            // Row 2 is entity 1: its int 2, float 1.5 and bool are numeric cells, and the bool is
            // stored as 1.
            var row = book.GetSheetAt(0).GetRow(2);
            Assert.Equal(db[1].Id.ToString(), row.GetCell(0).StringCellValue);
            Assert.Equal(new[] {2, 1.5, 1}, row.Cells.Skip(1).Take(3).Select(cell => cell.NumericCellValue));
            Assert.Equal(new[] {"s1", "e1"}, row.Cells.Skip(4).Take(2).Select(cell => cell.StringCellValue));
            // OnWrite got three cells, one per entity, all in column 6.
            Assert.Equal(new[] {6, 6, 6}, processed.Cells.Select(cell => cell.ColumnIndex));
            Assert.Equal(db.Meta.Id.ToString(), book.GetSheet("_meta").GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal(typeof(BGAddon).FullName, book.GetSheet("_addon").GetRow(1).GetCell(0).StringCellValue);
            var info = writer.BookInfo.GetEntitySheet(db.Meta.Id);
            // Items is sheet 0 with _id at column 0; float is column 2, and entity 2 is at row 3.
            Assert.Equal(new[] {0, 0, 2, 3}, new[] {info.SheetIndex, info.IndexId, info.GetColumn(db.Float.Id), info.GetRow(db[2].Id)});
            // The add-on row plus 2 gives 3, so the add-on sits at row 1 of _addon, where its type
            // name was read above.
            Assert.Equal(new[] {1, 2, 3}, new[] {writer.BookInfo.MetaSheet.SheetIndex, writer.BookInfo.FieldSheet.SheetIndex, writer.BookInfo.AddonSheet.GetAddonRow(typeof(BGAddon).FullName) + 2});

            // a table not matched by "_id" gets no "_id" column; the name map renames its sheet and a column
            var idConfig = new BGSyncIdConfig();
            idConfig.Set(db.Meta.Id, BGSyncIdConfig.IdConfigEnum.NoId);
            var nameMap = new BGSyncNameMapConfig();
            nameMap.Set(db.Meta, "Renamed");
            nameMap.Set(db.Int, "count");
            // NoId leaves out the _id column, so the renamed int header count takes column 0.
            var mapped = new BGExcelWriter(db.Logger, db.Repo, db.Repo, null, useXml, false, nameMap, idConfig).Book.GetSheet("Renamed");
            Assert.Equal("count", mapped.GetRow(0).GetCell(0).StringCellValue);
        }

        [Fact]
        public void Merge_AddsUpdatesRemovesOrRebuildsAsSettingsSay()
        {
            var db = new BGTestDb();
            // The first export fixes the rows: the header at row 0, then entities 0 to 2 at rows 1
            // to 3.
            var first = db.Export();
            var book = first.Book;
            // After export the database gains an entity with int 9, entity 0 becomes 100 and
            // entity 1 is deleted, so db[1] now gives the entity that was at index 2.
            var added = db.Meta.NewEntity(BGId.NewId);
            db.Int[added] = 9;
            db.Int[db[0]] = 100;
            var removed = db[1].Id;
            db.Meta.DeleteEntities(entity => entity.Id.Equals(removed));
            // Every merge writes into the same book, each time with the book info returned by the
            // step before.
            BGExcelWriter Merge(BGMergeSettingsEntity settings, BGBookInfo info) =>
                new BGExcelWriter(db.Logger, db.Repo, db.Repo, null, settings, null, book, info, false);

            var adding = Merge(new BGMergeSettingsEntity {AddMissing = true}, first.BookInfo);
            // AddMissing alone: row 1 keeps int 1, row 3 still holds the entity now at db[1], and
            // the new entity is appended at row 4 with 9.
            Assert.Equal(new[] {"1", db[1].Id.ToString(), "9"}, new[] {BGTestDb.Text(book, 1, 1), BGTestDb.Text(book, 3, 0), BGTestDb.Text(book, 4, 1)});
            Assert.Equal(removed.ToString(), BGTestDb.Text(book, 2, 0));
            // The info passed in is left unchanged; the added row is not recorded there.
            Assert.Equal(-1, first.BookInfo.GetEntitySheet(db.Meta.Id).GetRow(added.Id));

            var updating = Merge(new BGMergeSettingsEntity {UpdateMatching = true}, adding.BookInfo);
            // UpdateMatching writes 100 into row 1 but leaves the deleted entity's row in place.
            Assert.Equal("100", BGTestDb.Text(book, 1, 1));
            Assert.NotNull(book.GetSheet("Items").GetRow(2));

            var removing = Merge(new BGMergeSettingsEntity {RemoveOrphaned = true}, updating.BookInfo);
            // RemoveOrphaned removes row 2, whose id the database no longer holds, and drops that
            // id from the book info.
            Assert.Null(book.GetSheet("Items").GetRow(2));
            Assert.Equal(-1, removing.BookInfo.GetEntitySheet(db.Meta.Id).GetRow(removed));

            // the other mode rebuilds the sheet: a cell that the database does not hold is gone
            BGTestDb.Set(book, 1, 9, "extra");
            Merge(new BGMergeSettingsEntity {AddMissing = true, Mode = BGMergeModeEnum.Transfer}, removing.BookInfo);
            // Transfer rewrites the sheet as the three entities in database order: the extra cell
            // is gone, the added entity moves up to row 3 and row 4 is empty.
            Assert.Equal(new[] {null, "9", null}, new[] {BGTestDb.Text(book, 1, 9), BGTestDb.Text(book, 3, 1), BGTestDb.Text(book, 4, 1)});
        }

        [Fact]
        public void Export_TransfersRowsOrderAndWarnsOfEntitiesKeptOut()
        {
            var db = new BGTestDb();
            var source = new BGRepo();
            // A second repo with the same table id holds the entities in reverse order; the book
            // takes row order from it and values from db.Repo.
            var sourceMeta = new BGMetaEntity(source, db.Meta.Id, "Items");
            for (var i = 2; i >= 0; i--) sourceMeta.NewEntity(db[i].Id);

            var writer = new BGExcelWriter(db.Logger, source, db.Repo, null, true, true);

            // Row 1 gets entity 2 and row 3 gets entity 0, each with its values from db.Repo.
            Assert.Equal(new[] {db[2].Id.ToString(), "3", "s2"}, new[] {0, 1, 4}.Select(column => BGTestDb.Text(writer.Book, 1, column)));
            Assert.Equal(new[] {db[0].Id.ToString(), "1", "s0"}, new[] {0, 1, 4}.Select(column => BGTestDb.Text(writer.Book, 3, column)));
            Assert.Equal(1, writer.BookInfo.GetEntitySheet(db.Meta.Id).GetRow(db[2].Id));

            // This entity is created after the export, so the book has no row for it.
            var added = db.Meta.NewEntity(BGId.NewId);
            var settings = new BGMergeSettingsEntity {UpdateMatching = true};
            // UpdateMatching alone does not add it, and by default no warning names it.
            new BGExcelWriter(db.Logger, db.Repo, db.Repo, null, settings, null, writer.Book, writer.BookInfo, false);
            Assert.DoesNotContain(added.Id.ToString(), db.Log);
            // With printWarnings set, the writer logs a warning naming the entity it left out.
            new BGExcelWriter(db.Logger, db.Repo, db.Repo, null, settings, null, writer.Book, writer.BookInfo, false, printWarnings: true);
            Assert.Contains("Warning: Entity " + added.Id, db.Log);
        }
    }
}
