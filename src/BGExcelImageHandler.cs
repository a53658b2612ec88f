/*
 * Routes image transfer for workbook export and import to a processor class that is looked up by
 * type name at runtime and created on first use, so the only compile-time dependency here is the
 * BGExcelImageProcessorI interface. Each entry point first checks that the workbook uses the
 * XML-based xlsx format. It then runs the processor call inside a named logger section.
 * BeforeExport is the step that removes images, and Export is the step that creates them. The
 * three request classes carry the repo, workbook, book info, assets config and logger into those
 * calls.
 */
using System;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
	public static class BGExcelImageHandler
	{
		private const string TypeName = "BansheeGz.BGDatabase.Editor.BGExcelImageProcessor";
		private static BGExcelImageProcessorI processor;
		/// <summary>
		/// The first successful lookup is cached in the static field and reused afterwards. A
		/// lookup that fails throws on every access, and the type is searched for again on the next
		/// access.
		/// </summary>
		private static BGExcelImageProcessorI Processor
		{
			get
			{
			    if (processor != null) return processor;
				var type = BGUtil.GetType(TypeName);
				if(type==null) throw new Exception("Can not find required type "+TypeName+". Probably Excel.Images plugin is not installed."+ 
												   "Refer to docs at page https://vendor.example/docs/excel-images for proper setup");
				// Activator.CreateInstance needs the type to have a public parameterless
				// constructor, and the cast throws unless the type implements
				// BGExcelImageProcessorI.
				processor=(BGExcelImageProcessorI)Activator.CreateInstance(type);
				return processor;
			}
		}

		public static void Export(BGExcelImageProcessorExportRequest request, bool useXml)
		{
			// The format check runs before Processor is touched, so a non-xlsx call fails here
			// even when the processor type is missing.
			if(!useXml) throw new Exception("Only xlsx files are currently supported for images transfer");
			request.logger.Section("Creating images", () => Processor.Export(request));
		}

		public static void Import(BGExcelImageProcessorImportRequest request, bool useXml)
		{
			if(!useXml) throw new Exception("Only xlsx files are currently supported for images transfer");
			request.logger.Section("Images processing", () => Processor.Import(request));
		}

		public static void BeforeExport(BGExcelImageProcessorBeforeExportRequest request)
		{
			// Here the format is judged from the workbook's runtime type rather than from a flag;
			// only an XSSFWorkbook passes.
			if(!(request.workbook is XSSFWorkbook)) throw new Exception("Only xlsx files are currently supported for images transfer");
			request.logger.Section("Removing images", () => Processor.BeforeExport(request));
		}
	}

	/// <summary>
	/// The workbook field here is named workbook, while the export and import requests name the
	/// same kind of value book.
	/// </summary>
	public class BGExcelImageProcessorBeforeExportRequest
	{
		public readonly BGSyncAssetsConfig assetsConfig;
		public readonly BGBookInfo bookInfo;
		public readonly BGRepo repo;
		public readonly IWorkbook workbook;
		public readonly BGLogger logger;

		public BGExcelImageProcessorBeforeExportRequest(BGSyncAssetsConfig assetsConfig, BGBookInfo bookInfo, IWorkbook workbook, BGRepo repo, BGLogger logger)
		{
			this.assetsConfig = assetsConfig;
			this.bookInfo = bookInfo;
			this.workbook = workbook;
			this.repo = repo;
			this.logger = logger;
		}
	}

	public class BGExcelImageProcessorExportRequest
	{
		public readonly BGSyncAssetsConfig assetsConfig;
		public readonly BGRepo repo;
		public readonly IWorkbook book;
		public readonly BGBookInfo bookInfo;
		public readonly BGLogger logger;

		public BGExcelImageProcessorExportRequest(BGSyncAssetsConfig assetsConfig, BGBookInfo bookInfo, IWorkbook book, BGRepo repo, BGLogger logger)
		{
			this.assetsConfig = assetsConfig;
			this.bookInfo = bookInfo;
			this.book = book;
			this.repo = repo;
			this.logger = logger;
		}
	}
	/// <summary>
	/// Unlike the export request, this one also carries the BGExcelReader used during import.
	/// </summary>
	public class BGExcelImageProcessorImportRequest
	{
		public readonly BGSyncAssetsConfig assetsConfig;
		public readonly BGRepo repo;
		public readonly IWorkbook book;
		public readonly BGBookInfo bookInfo;
		public readonly BGExcelReader reader;
		public readonly BGLogger logger;

		public BGExcelImageProcessorImportRequest(BGSyncAssetsConfig assetsConfig, BGBookInfo bookInfo, IWorkbook book, BGExcelReader reader, BGRepo repo, BGLogger logger)
		{
			this.assetsConfig = assetsConfig;
			this.book = book;
			this.reader = reader;
			this.repo = repo;
			this.logger = logger;
			this.bookInfo = bookInfo;
		}
	}
}
