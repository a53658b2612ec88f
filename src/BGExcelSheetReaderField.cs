/*
 * Reads the "_field" sheet and recreates each listed field on its owning meta in the repo, using
 * the shared Read helper from BGExcelSheetReaderMetaA. That helper finds the sheet, maps header
 * names to columns, then calls three lambdas in order: one records the sheet index in
 * info.FieldSheet, one stores each header's column index, and one builds a field for each data
 * row. Every row's metaId is looked up in the repo, so metas must already exist there before this
 * runs.
 */
using BansheeGz.BGDatabase;
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
	public class BGExcelSheetReaderField : BGExcelSheetReaderMetaA
	{
		/// <summary>
		/// Returns true only when the sheet was found and its header row held every expected key;
		/// rows skipped with warnings do not change the result.
		/// </summary>
		public static bool ReadFields(IWorkbook book, BGBookInfo info, BGRepo repo, BGLogger logger)
		{
			return Read(book, logger, "_field", BGRepoConstants.FieldConstants.Fields,
				sheet => info.FieldSheet=new BGFieldSheetInfo(book.GetSheetIndex(sheet)),
				sheetInfo =>
				{
					sheetInfo.IndexId = GetIndex("_id");
					sheetInfo.IndexName = GetIndex("_name");
					sheetInfo.IndexMetaId= GetIndex("_metaId");
					sheetInfo.IndexType = GetIndex("_type");
					sheetInfo.IndexSystem = GetIndex("_system");
					sheetInfo.IndexAddon = GetIndex("_addon");
					sheetInfo.IndexDefaultValue = GetIndex("_defaultValue");
					sheetInfo.IndexRequired = GetIndex("_required");
					// GetIndex gives -1 for an absent header, but Read rejects the sheet right
					// after this callback if any key is missing, so a -1 only remains in the sheet
					// info of a failed read.
					sheetInfo.IndexConfig = GetIndex("_config");
				},
				row =>
				{
					BGId metaId;
					if(!GetId(row, "_metaId", out metaId, s => logger.AppendWarning("Can not read field's metaId at row $: error: $", row.RowNum, s))) return;

                    var meta = repo.GetMeta(metaId);
					if(logger.AppendWarning(meta==null, "There is no meta with id $", metaId)) return;
						
					// A row whose field id is empty or cannot be parsed is skipped with a warning too.
					BGId fId;
					if(!GetId(row, "_id", out fId, s => logger.AppendWarning("Can not read field's id at row $: error: $", row.RowNum, s))) return;
					// The row is registered against the field id before BGField.Create runs.
					info.FieldSheet.AddRow(fId, row.RowNum);
					// The boolean columns read as true only when the cell text is exactly "1"; any
					// other text, such as "true", gives false.
					BGField.Create(meta,
						Get(row, "_type"),
						fId,
						Get(row, "_name"),
						Get(row, "_config"),
						GetBool(row, "_system"),
						Get(row, "_addon"), 
						Get(row, "_defaultValue"), 
						GetBool(row, "_required")
					);
				});
		}
	}
}
