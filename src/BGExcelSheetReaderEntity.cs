/*
 * Reads one table's sheet into the database; BGExcelReader makes one instance per table after the
 * structure sheets are read. The header row gives the columns of "_id" and of each field, and
 * these and each row's number go into an entity sheet info in the shared book info. Each row's id
 * comes from the resolver the id config picks, and the merge settings decide whether the row adds,
 * updates or is skipped; entities that no row matched are deleted afterwards when removing is on.
 */
using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    /// <summary>
    /// Reads one table's sheet: maps the header to the "_id" and field columns, then each row to the entity that the
    /// table's id resolver gives, under the merge settings. Rows and columns are recorded in the book info.
    /// </summary>
    public class BGExcelSheetReaderEntity : BGExcelSheetReaderA
    {
        private readonly BGLogger logger;
        private readonly BGMetaEntity meta;
        private readonly IWorkbook book;
        private readonly BGBookInfo bookInfo;
        private readonly BGMergeSettingsEntity settings;
        private readonly BGSyncNameMapConfig nameMapConfig;
        private readonly BGExcelIdResolverA resolver;

        // a null settings object means adding, updating and removing are all on
        private bool Adding => settings == null || settings.AddMissing;
        private bool Updating => settings == null || settings.UpdateMatching;
        private bool Removing => settings == null || settings.RemoveOrphaned;

        public BGExcelSheetReaderEntity(BGLogger logger, BGMetaEntity meta, IWorkbook book, BGBookInfo bookInfo, BGMergeSettingsEntity settings, BGSyncNameMapConfig nameMapConfig, BGSyncIdConfig idConfig)
        {
            this.logger = logger;
            this.meta = meta;
            this.book = book;
            this.bookInfo = bookInfo;
            this.settings = settings;
            this.nameMapConfig = nameMapConfig ?? new BGSyncNameMapConfig();
            // Resolver reads meta and logger, so those fields must be set before it runs; a
            // missing id config counts as the default one.
            resolver = Resolver(idConfig ?? new BGSyncIdConfig());
        }

        public void Read()
        {
            var sheet = book.GetSheet(nameMapConfig.GetName(meta));
            // One null check covers both cases, since a missing sheet makes sheet?.GetRow(0) null
            // too.
            if (logger.AppendWarning(sheet?.GetRow(0) == null, "Table $ is skipped: it has no sheet or no header row.", meta.Name)) return;

            var info = bookInfo.AddEntitySheet(new BGEntitySheetInfo(meta.Id, book.GetSheetIndex(sheet)));
            var name2Column = new Dictionary<string, int>();
            // A blank header cell maps under the empty text, and when two header cells hold the
            // same text the one visited later wins.
            ForEachCell(sheet.GetRow(0), (column, cell) => name2Column[ReadAsString(cell) ?? ""] = column);
            info.IndexId = name2Column.TryGetValue("_id", out var idColumn) ? idColumn : -1;
            meta.ForEachField(field =>
            {
                if (name2Column.TryGetValue(nameMapConfig.GetName(field), out var column)) info.SetColumn(field.Id, column);
            });
            // a key field's resolver reads its ids from the field's column
            if (resolver is BGExcelIdFieldResolverI fieldResolver) info.IndexId = info.GetColumn(fieldResolver.Field.Id);

            var matched = new HashSet<BGId>();
            var rows = ForEachRowNoHeader(sheet, row =>
            {
                var id = resolver.ResolveId(this, info, row);
                // An empty id is never looked up, so such a row always counts as a new entity.
                var entity = id.IsEmpty ? null : meta.GetEntity(id);
                var adding = entity == null;
                if (adding && !Adding) return;
                // A new entity keeps the row's id when it has one and gets a fresh id otherwise.
                if (adding) entity = meta.NewEntity(id.IsEmpty ? BGId.NewId : id);

                matched.Add(entity.Id);
                info.AddRow(entity.Id, row.RowNum);
                if (adding || Updating) meta.ForEachField(field => ReadValue(row, info.GetColumn(field.Id), field, entity));
            });

            // Example with no settings: a table holding A and B, read against rows for A and C,
            // updates A, adds C and deletes B.
            if (Removing) meta.DeleteEntities(entity => !matched.Contains(entity.Id));
            // The count includes rows the merge settings skipped.
            logger.AppendLine("$ rows of $ are read.", rows, meta.Name);
        }

        private void ReadValue(IRow row, int column, BGField field, BGEntity entity)
        {
            if (column < 0) return;
            // An empty or blank cell leaves the current value; text the field can't parse, such as
            // "abc" for an int, is logged with its zero-based row and column, and the row's other
            // cells are still read.
            ReadNotNull(row, column, value =>
            {
                try
                {
                    field.SetString(entity, value);
                }
                catch (Exception)
                {
                    logger.AppendError(meta, "Can not parse $ as $ at row $, column $", value, field.Name, row.RowNum, column);
                }
            });
        }

        private BGExcelIdResolverA Resolver(BGSyncIdConfig idConfig)
        {
            switch (idConfig.GetMode(meta.Id, out var fieldId))
            {
                case BGSyncIdConfig.IdConfigEnum.NoId:
                    return new BGExcelIdResolverNoId(logger);
                case BGSyncIdConfig.IdConfigEnum.Index:
                    return new BGExcelIdResolverIndex(logger, meta);
                case BGSyncIdConfig.IdConfigEnum.Field:
                    var field = meta.GetField(fieldId);
                    if (field is BGFieldInt intField) return new BGExcelIdResolverFieldInt(logger, intField);
                    // A key field that is not a BGFieldInt is taken as a BGFieldString.
                    return new BGExcelIdResolverFieldString(logger, (BGFieldString) field);
                default:
                    return new BGExcelIdResolverId(logger);
            }
        }
    }
}
