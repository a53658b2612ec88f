/*
 * Reads the "_meta" sheet and creates one meta entity per data row in the repo, through the same
 * Read helper that the field reader uses. No owner lookup comes before creation. The field reader
 * attaches fields to metas it finds in the repo, so this sheet has to be read before the field
 * sheet.
 */
using BansheeGz.BGDatabase;
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
	public class BGExcelSheetReaderMeta : BGExcelSheetReaderMetaA
	{
		public static bool ReadMetas(IWorkbook book, BGBookInfo info, BGRepo repo, BGLogger logger)
		{
			return Read(book, logger, "_meta", BGRepoConstants.MetaConstants.Fields,
				sheet => info.MetaSheet=new BGMetaSheetInfo(book.GetSheetIndex(sheet)),
				sheetInfo =>
				{
					sheetInfo.IndexId = GetIndex("_id");
					sheetInfo.IndexName = GetIndex("_name");
					sheetInfo.IndexType = GetIndex("_type");
					sheetInfo.IndexSystem = GetIndex("_system");
					sheetInfo.IndexAddon = GetIndex("_addon");
					sheetInfo.IndexUniqueName = GetIndex("_uniqueName");
					sheetInfo.IndexEmptyName = GetIndex("_emptyName");
					sheetInfo.IndexSingleton = GetIndex("_singleton");
					sheetInfo.IndexComment = GetIndex("_comment");
					sheetInfo.IndexConfig = GetIndex("_config");
				},
				row =>
				{
					BGId id;
					// A row with an empty or unparsable id is logged and skipped, and it is not
					// added to info.MetaSheet.
					if(!GetId(row, "_id", out id, s => logger.AppendWarning ("Can not read meta's id at row $: error: $",row .RowNum,s))) return;
					
					info.MetaSheet.AddRow(id, row.RowNum);
					BGMetaEntity.Create(repo,
						Get(row, "_type"),
						id,
						Get(row, "_name"),
						Get(row, "_config"),
						GetBool(row, "_system"),
						Get(row, "_addon"),
						GetBool(row, "_uniqueName"),
						GetBool(row, "_singleton"),
						GetBool(row, "_emptyName"));
				});
		}
	}
}
