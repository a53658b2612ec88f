/*
 * Builds a spreadsheet workbook from database repositories while the writer is being constructed.
 * Both constructors store their inputs and then call Write, so a finished writer already holds the
 * filled book, read back through Book and BookInfo. Write runs inside one logger section. It first
 * writes entity sheets from sourceRepo and repo, then, only when repoMeta is given, meta, field
 * and addon sheets in that order. Every sheet writer shares the same book and bookInfo instances.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace BansheeGz.BGDatabase.Editor{
	public class BGExcelWriter{
		//logger
		private readonly BGLogger logger;

		//current DB
		private readonly BGRepo repo;

		//next DB
		private readonly BGRepo sourceRepo;

		//Meta DB
		private readonly BGRepo repoMeta;

		//xls(x) book
		private readonly IWorkbook book;

		//book info
		private readonly BGBookInfo bookInfo;

		//entity settings
		private readonly BGMergeSettingsEntity entitySettings;

		//meta settings
		private readonly BGMergeSettingsMeta metaSettings;
		
		//transfer rows order
		private readonly bool transferRowsOrder;

		//name map config
		private readonly BGSyncNameMapConfig nameMapConfig;

		//id config
		private readonly BGSyncIdConfig idConfig;

		//relations resolver
		private readonly BGSyncRelationsResolver relationsResolver;

		//print warnings
		private readonly bool printWarnings;

		//sync assets config
		private readonly BGSyncAssetsConfig assetsConfig;

		//generated book
		public IWorkbook Book{
			get { return book; }
		}

		//generated book info
		public BGBookInfo BookInfo{
			get { return bookInfo; }
		}

		/// <summary>
		/// Creates a new empty workbook: XSSF when useXml is true, otherwise HSSF; entitySettings
		/// and metaSettings are left null by this constructor.
		/// </summary>
		public BGExcelWriter(BGLogger logger, BGRepo sourceRepo, BGRepo repo, BGRepo repoMeta, bool useXml, bool transferRowsOrder, BGSyncNameMapConfig nameMapConfig = null, BGSyncIdConfig idConfig = null, BGSyncRelationsResolver relationsResolver = null, bool printWarnings = false, BGSyncAssetsConfig assetsConfig = null){
			this.logger = logger;
			this.repo = repo;
			this.sourceRepo = sourceRepo;
			this.repoMeta = repoMeta;
			book = useXml ? (IWorkbook) new XSSFWorkbook() : new HSSFWorkbook();
			this.transferRowsOrder = transferRowsOrder;
			this.nameMapConfig = nameMapConfig;
			this.idConfig = idConfig;
			this.relationsResolver = relationsResolver;
			this.printWarnings = printWarnings;

			bookInfo = new BGBookInfo();
			this.assetsConfig = assetsConfig;
			
			// Write must stay last, after every field is assigned, because the sheet writers it
			// creates read those fields.
			Write();
		}

		/// <summary>
		/// Writes into a workbook supplied by the caller, with explicit entity and meta merge
		/// settings, instead of creating a new one.
		/// </summary>
		public BGExcelWriter(BGLogger logger, BGRepo sourceRepo, BGRepo repo, BGRepo repoMeta, BGMergeSettingsEntity entitySettings, BGMergeSettingsMeta metaSettings, IWorkbook book, BGBookInfo bookInfo, bool transferRowsOrder, BGSyncNameMapConfig nameMapConfig = null, BGSyncIdConfig idConfig = null, BGSyncRelationsResolver relationsResolver = null, bool printWarnings = false, BGSyncAssetsConfig assetsConfig = null){
			this.logger = logger;
			this.repo = repo;
			this.sourceRepo = sourceRepo;
			this.repoMeta = repoMeta;
			this.entitySettings = entitySettings;
			this.metaSettings = metaSettings;
			this.transferRowsOrder = transferRowsOrder;
			this.book = book;
			this.nameMapConfig = nameMapConfig;
			this.idConfig = idConfig;
			this.relationsResolver = relationsResolver;
			this.printWarnings = printWarnings;

			// The writer fills the object returned by bookInfo.Clone() rather than the argument
			// itself, and BookInfo exposes that result; a null bookInfo throws here.
			this.bookInfo = (BGBookInfo) bookInfo.Clone();
			this.assetsConfig = assetsConfig;

			Write();
		}

		private void Write(){
			logger.Section("Writing xls file", () => {
				//write entities
				new BGExcelSheetWriterEntity(logger, sourceRepo, repo, book, bookInfo, entitySettings, transferRowsOrder, nameMapConfig, idConfig, relationsResolver, printWarnings, assetsConfig).Write();
				
				//write meta
				if (repoMeta != null){
					// Runs only after the entity sheets are written; with a null repoMeta the book
					// gets entity sheets alone.
					new BGExcelSheetWriterMeta(logger, repoMeta, book, bookInfo, metaSettings).Write();
					new BGExcelSheetWriterField(logger, repoMeta, book, bookInfo, metaSettings).Write();
					new BGExcelSheetWriterAddon(logger, repoMeta, book, bookInfo, metaSettings).Write();
				}
			});
		}
	}
}
