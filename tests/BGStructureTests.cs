/*
 * Round-trips structure sheets and infers structure from raw workbook bytes. The first test writes
 * two tables, five fields split between them and an add-on, reads them back through the three
 * sheet readers in table, field and add-on order, and compares the descriptions. It then checks a
 * field row with an empty id and a _field sheet missing a header. The second test builds an xlsx
 * in memory and checks the field type inferred for each column.
 */
using System;
using System.IO;
using System.Linq;
using BansheeGz.BGDatabase;
using BansheeGz.BGDatabase.Editor;
using NPOI.XSSF.UserModel;
using Xunit;

namespace BGExcel.Tests
{
    public class BGStructureTests
    {
        [Fact]
        public void StructureSheets_ReadBackTablesFieldsAndAddons()
        {
            var repo = new BGRepo();
            // first sets config, system, addon, uniqueName and emptyName; second sets only
            // singleton, with null config and addon, so both set and unset values must survive the
            // round trip.
            var first = BGMetaEntity.Create(repo, typeof(BGMetaEntity).FullName, BGId.NewId, "First", "config1", true, "addon", true, false, true);
            var second = BGMetaEntity.Create(repo, typeof(BGMetaEntity).FullName, BGId.NewId, "Second", null, false, null, false, true, false);
            var types = new[] {typeof(BGFieldInt), typeof(BGFieldFloat), typeof(BGFieldBool), typeof(BGFieldString), typeof(BGFieldEntityName)};
            for (var i = 0; i < types.Length; i++)
            {
                // Even i go to first and odd i to second; the two boolean arguments are true for
                // one field each (i 1 and i 2).
                BGField.Create(i % 2 == 0 ? first : second, types[i].FullName, BGId.NewId, "f" + i, "config" + i, i == 1, "addon" + i, "default" + i, i == 2);
            }

            repo.Addons.Add(BGAddon.Create(typeof(BGAddon).FullName, "addon config"));
            var logger = new BGLogger(true);
            var book = new BGExcelWriter(logger, repo, repo, repo, true, false).Book;

            var read = new BGRepo();
            var info = new BGBookInfo();
            // Each reader returns true when its sheet was read into the new repo.
            Assert.True(BGExcelSheetReaderMeta.ReadMetas(book, info, read, logger));
            Assert.True(BGExcelSheetReaderField.ReadFields(book, info, read, logger));
            Assert.True(BGExcelSheetReaderAddon.ReadAddons(book, info, read, logger));
            Assert.Equal(BGTestDb.Describe(repo), BGTestDb.Describe(read));

            // a field row with an empty id is skipped with a warning, the rows after it are still read
            var fields = book.GetSheet("_field");
            // Row 1 of _field is the first field; clearing its id cell drops only that field.
            fields.GetRow(1).GetCell(0).SetCellValue("");
            read = new BGRepo();
            info = new BGBookInfo();
            BGExcelSheetReaderMeta.ReadMetas(book, info, read, logger);
            Assert.True(BGExcelSheetReaderField.ReadFields(book, info, read, logger));
            Assert.Contains("Can not read field's id at row 1: error: empty id", logger.ToString());
            // The count is summed over both tables: 5 - 1 = 4.
            Assert.Equal(types.Length - 1, read.GetMeta(first.Id).CountFields + read.GetMeta(second.Id).CountFields);

            // a "_field" sheet without one of its headers is refused
            var header = book.GetSheet("_field").GetRow(0);
            // Removing the _required header makes the reader return false and log which header is
            // absent.
            header.RemoveCell(header.Cells.First(cell => cell.StringCellValue == "_required"));
            Assert.False(BGExcelSheetReaderField.ReadFields(book, info, new BGRepo(), logger));
            Assert.Contains("No (_required) cell in headers row", logger.ToString());
        }

        [Fact]
        public void Extract_InfersTablesFromWorkbookBytes()
        {
            var book = new XSSFWorkbook();
            var sheet = book.CreateSheet("Table");
            // A header row and two data rows; the last header, empty, has no data cells under it.
            var rows = new[]
            {
                new object[] {"_id", "name", "flag", "count", "ratio", "text", "empty"},
                new object[] {"a", "first", 0d, 1d, 0.5d, "x"},
                new object[] {"b", "second", 1d, 2d, 3d, "5"}
            };
            for (var i = 0; i < rows.Length; i++)
            {
                var row = sheet.CreateRow(i);
                for (var j = 0; j < rows[i].Length; j++)
                {
                    // Doubles become numeric cells and everything else string cells, so inference
                    // sees both cell kinds.
                    if (rows[i][j] is double number) row.CreateCell(j).SetCellValue(number);
                    else row.CreateCell(j).SetCellValue((string) rows[i][j]);
                }
            }

            var stream = new MemoryStream();
            book.Write(stream);
            var provider = new BGExcelDataStructureProviderDelegate();

            // Extract takes the workbook bytes, with useXml true for xlsx.
            var meta = provider.Extract(new BGExcelDataStructureProviderContext {content = stream.ToArray(), useXml = true}).metas.Single();

            Assert.Equal(0, meta.idColumn);
            // _id at column 0 is the id column; then name gives BGFieldEntityName, 0 and 1 give
            // bool, 1 and 2 give int, 0.5 and 3 give float, x and "5" give string, and the empty
            // column also comes out as string.
            Assert.Equal(new[] {typeof(BGFieldEntityName), typeof(BGFieldBool), typeof(BGFieldInt), typeof(BGFieldFloat), typeof(BGFieldString), typeof(BGFieldString)},
                meta.fields.Select(field => field.fieldType));
            // A context with no content is refused with an exception.
            var error = Assert.Throws<Exception>(() => provider.Extract(new BGExcelDataStructureProviderContext()));
            Assert.Contains("content is empty", error.Message);
        }
    }
}
