/*
 * Exercises import from a workbook into the test database: which rows are applied under default
 * and explicit merge settings, rebuilding an empty repo from structure sheets, matching rows to
 * entities under each id mode, and logging cells that do not parse. Each case exports the test
 * database, edits cells of the Items sheet, then imports the book back.
 */
using System;
using BansheeGz.BGDatabase;
using BansheeGz.BGDatabase.Editor;
using NPOI.SS.UserModel;
using Xunit;

namespace BGExcel.Tests
{
    public class BGExcelReaderTests
    {
        // entity 0's int edited to 50, entity 1's row removed, a row with no id added
        private static BGTestDb Edited(out IWorkbook book)
        {
            var db = new BGTestDb();
            book = db.Export().Book;
            // Row 1 is entity 0 and column 1 the int field, since the header sits at row 0 and _id
            // at column 0.
            book.GetSheet("Items").GetRow(1).GetCell(1).SetCellValue(50);
            // With row 2 gone, entity 1 has no row, so an import that removes orphans deletes it.
            book.GetSheet("Items").RemoveRow(book.GetSheet("Items").GetRow(2));
            // Row 4 lies past the three entity rows, and column 4 is the string field; its _id
            // cell is left empty.
            BGTestDb.Set(book, 4, 4, "new");
            return db;
        }

        [Fact]
        public void Import_AppliesRowsUnderSettingsAndStructure()
        {
            var db = Edited(out var book);
            // The id is read now, because once entity 1 is deleted, db[1] gives the next entity;
            // that is why the next check finds s2 there.
            var removed = db[1].Id;
            // With no settings given, the import updates entity 0, deletes entity 1 and adds the
            // new row, leaving three entities: 50, s2 and new.
            db.Import(book);
            Assert.Equal(new[] {"50", "s2", "new"}, new[] {db.Int.GetString(db[0]), db.String[db[1]], db.String[db[2]]});
            Assert.Equal(3, db.Meta.CountEntities);
            Assert.Null(db.Meta.GetEntity(removed));

            var kept = Edited(out book);
            // A new BGMergeSettingsEntity has every flag false, so nothing is applied: entity 0
            // keeps 1 and entity 1 keeps s1.
            kept.Import(book, new BGMergeSettingsEntity());
            Assert.Equal(new[] {"1", "s1", "s2"}, new[] {kept.Int.GetString(kept[0]), kept.String[kept[1]], kept.String[kept[2]]});

            // with a database for the structure, one empty repo takes tables, fields, add-ons and values
            var full = new BGTestDb();
            // An add-on is added so the _addon sheet has a row to read back.
            full.Repo.Addons.Add(BGAddon.Create(typeof(BGAddon).FullName, "config"));
            // Export is given the repo for the structure, so the book also holds the structure
            // sheets the reader needs to build tables and fields.
            book = full.Export(full.Repo).Book;
            var repo = new BGRepo();
            var reader = new BGExcelReader(full.Logger, repo, repo, book);
            Assert.Equal(BGTestDb.Describe(full.Repo), BGTestDb.Describe(repo));
            var entity = repo.GetMeta(full.Meta.Id).GetEntity(2);
            var values = entity.Id.ToString();
            repo.GetMeta(full.Meta.Id).ForEachField(field => values += " " + field.GetString(entity));
            // Entity 2 holds int 3, float 2.5, bool 0 (false), string s2 and name e2, in field
            // order.
            Assert.Equal(full[2].Id + " 3 2.5 0 s2 e2", values);
            // Entity 2 sits at row 3: its index plus one for the header row.
            Assert.Equal(3, reader.BookInfo.GetEntitySheet(full.Meta.Id).GetRow(entity.Id));

            // its book info is what a merge takes: rows are updated in place
            full.Int[full[2]] = 30;
            // A merging writer given the reader's book info, with only UpdateMatching set, writes
            // 30 into row 3 and adds no row 4.
            new BGExcelWriter(full.Logger, full.Repo, full.Repo, null, new BGMergeSettingsEntity {UpdateMatching = true}, null, book, reader.BookInfo, false);
            Assert.Equal(new[] {"30", null}, new[] {BGTestDb.Text(book, 3, 1), BGTestDb.Text(book, 4, 1)});
        }

        // rows edited as given (an empty "_id" cell drops the row's id), then imported with adding and updating
        private static BGTestDb Import(BGSyncIdConfig.IdConfigEnum mode, Func<BGTestDb, BGField> key, out int indexId, params (int row, int column, string value)[] edits)
        {
            var db = new BGTestDb();
            var book = db.Export().Book;
            // Each edit is (row, column, value); an empty value in column 0 clears that row's _id.
            foreach (var edit in edits) BGTestDb.Set(book, edit.row, edit.column, edit.value);
            var idConfig = new BGSyncIdConfig();
            // key is null for modes without a key field; those modes get BGId.Empty.
            idConfig.Set(db.Meta.Id, mode, key?.Invoke(db).Id ?? BGId.Empty);
            // Returns the id column the book info found, so callers can see which column the key
            // mode used.
            indexId = db.Import(book, new BGMergeSettingsEntity {AddMissing = true, UpdateMatching = true}, idConfig).BookInfo.GetEntitySheet(db.Meta.Id).IndexId;
            return db;
        }

        [Fact]
        public void Import_MatchesRowsThroughTheConfiguredResolver()
        {
            // NoId ignores _id, so the three rows are added beside the three existing entities,
            // giving 6.
            var noId = Import(BGSyncIdConfig.IdConfigEnum.NoId, null, out _);
            Assert.Equal(6, noId.Meta.CountEntities);

            // Index matches row n to entity n-1 whatever its _id: row 1's cleared id still updates
            // entity 0 to first, and row 4 adds a fourth entity holding fourth.
            var index = Import(BGSyncIdConfig.IdConfigEnum.Index, null, out _, (1, 0, ""), (1, 4, "first"), (4, 4, "fourth"));
            Assert.Equal(new[] {"first", "fourth"}, new[] {index.String[index[0]], index.String[index[3]]});
            Assert.Equal(4, index.Meta.CountEntities);

            // With the int field as key, row 3's cleared _id does not matter: its int 3 finds
            // entity 2, whose string becomes changed; no entity is added and the key column is 1.
            var byInt = Import(BGSyncIdConfig.IdConfigEnum.Field, db => db.Int, out var intColumn, (3, 0, ""), (3, 4, "changed"));
            Assert.Equal(new[] {"3", "changed", "1"}, new[] {byInt.Meta.CountEntities.ToString(), byInt.String[byInt[2]], intColumn.ToString()});

            // With the string field as key, row 2's s1 finds entity 1, whose int becomes 20; the
            // count stays 3 and the key column is 4.
            var byString = Import(BGSyncIdConfig.IdConfigEnum.Field, db => db.String, out var stringColumn, (2, 0, ""), (2, 1, "20"));
            Assert.Equal(new[] {3, 20, 4}, new[] {byString.Meta.CountEntities, byString.Int[byString[1]], stringColumn});
        }

        [Fact]
        public void Import_LogsCellsThatDoNotParse()
        {
            // abc in the int column fails to parse; the error names the sheet and row, and entity
            // 0 keeps its int 1.
            var db = Import(BGSyncIdConfig.IdConfigEnum.IdColumn, null, out _, (1, 1, "abc"));
            Assert.Contains("Error [Items]: Can not parse abc as int at row 1", db.Log);
            Assert.Equal(1, db.Int[db[0]]);

            // a key that does not parse as int leaves its row a new entity
            var byInt = Import(BGSyncIdConfig.IdConfigEnum.Field, keyDb => keyDb.Int, out _, (1, 1, "1.5"));
            Assert.Contains("Error [Items]: Index assignment failure: can not parse 1.5 as Int32", byInt.Log);
            // 4 is the three exported entities plus that row.
            Assert.Equal(4, byInt.Meta.CountEntities);
        }
    }
}
