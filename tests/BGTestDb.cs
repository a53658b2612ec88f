/*
 * Builds a small in-memory database for Excel tests and creates writers and readers bound to it,
 * all sharing one logger whose text Log returns. Text and Set read and change cells of the "Items"
 * sheet, so a test can export, edit the book, import and then check the result. Describe turns a
 * repo's tables, fields and add-ons into one line each, so two repos can be compared as plain
 * strings.
 */
using System.Linq;
using System.Text;
using BansheeGz.BGDatabase;
using BansheeGz.BGDatabase.Editor;
using NPOI.SS.UserModel;
using Xunit;

// the structure readers share static header state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BGExcel.Tests
{
    /// <summary>
    /// Table "Items" with int, float, bool, string and name fields (columns 1-5 after "_id") and three entities:
    /// entity i holds i + 1, i + 0.5, i == 1, "s" + i and "e" + i.
    /// </summary>
    public class BGTestDb
    {
        public readonly BGLogger Logger = new BGLogger(true);
        public readonly BGRepo Repo = new BGRepo();
        public readonly BGMetaEntity Meta;
        public readonly BGFieldInt Int;
        public readonly BGFieldFloat Float;
        public readonly BGFieldBool Bool;
        public readonly BGFieldString String;

        public BGTestDb()
        {
            Meta = new BGMetaEntity(Repo, BGId.NewId, "Items");
            Int = new BGFieldInt(Meta, BGId.NewId, "int");
            Float = new BGFieldFloat(Meta, BGId.NewId, "float");
            Bool = new BGFieldBool(Meta, BGId.NewId, "bool");
            String = new BGFieldString(Meta, BGId.NewId, "string");
            var name = new BGFieldEntityName(Meta, BGId.NewId, "name");
            for (var i = 0; i < 3; i++)
            {
                var entity = Meta.NewEntity(BGId.NewId);
                Int[entity] = i + 1;
                Float[entity] = i + 0.5f;
                Bool[entity] = i == 1;
                String[entity] = "s" + i;
                name[entity] = "e" + i;
            }
        }

        public BGEntity this[int index] => Meta.GetEntity(index);

        public string Log => Logger.ToString();

        public BGExcelWriter Export(BGRepo repoMeta = null) => new BGExcelWriter(Logger, Repo, Repo, repoMeta, true, false);

        public BGExcelReader Import(IWorkbook book, BGMergeSettingsEntity settings = null, BGSyncIdConfig idConfig = null) =>
            new BGExcelReader(Logger, Repo, null, book, settings, null, idConfig);

        /// <summary>
        /// GetRow gives null for a row that was never created, and the null-conditional call then
        /// passes null to ReadAsString instead of throwing.
        /// </summary>
        public static string Text(IWorkbook book, int row, int column) =>
            BGExcelSheetReaderA.ReadAsString(book.GetSheet("Items").GetRow(row)?.GetCell(column));

        public static void Set(IWorkbook book, int row, int column, string value)
        {
            // An existing row is reused so its other cells are kept, and a missing row is created
            // first; the value is always written as a string cell.
            var sheet = book.GetSheet("Items");
            (sheet.GetRow(row) ?? sheet.CreateRow(row)).CreateCell(column).SetCellValue(value);
        }

        /// <summary>
        /// Every table, field and add-on of the repo with the values the structure sheets hold.
        /// </summary>
        public static string Describe(BGRepo repo)
        {
            var text = new StringBuilder();
            repo.ForEachMeta(meta =>
            {
                // Properties are joined with "|", so a change in any one of them changes the line;
                // a null property becomes an empty segment.
                text.AppendLine(string.Join("|", meta.Id, meta.Name, meta.GetType(), meta.System, meta.Addon, meta.UniqueName, meta.EmptyName, meta.Singleton, meta.ConfigToString()));
                meta.ForEachField(field => text.AppendLine(string.Join("|", field.Id, field.Name, field.MetaId, field.GetType(), field.System, field.Addon, field.DefaultValue, field.Required, field.ConfigToString())));
            });
            // Add-ons come after all tables, one line each with the type and its config.
            repo.Addons.ForEachAddon(addon => text.AppendLine(addon.GetType() + "|" + addon.ConfigToString()));
            return text.ToString();
        }
    }
}
