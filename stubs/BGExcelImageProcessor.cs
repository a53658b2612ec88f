// Plain stand-in for the optional images plug-in, which BGExcelImageHandler looks up by this full name. It moves
// no images: it logs, into the request's logger, what each call was given. The example and the tests compile it;
// the library never does.
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    public class BGExcelImageProcessor : BGExcelImageProcessorI
    {
        public void BeforeExport(BGExcelImageProcessorBeforeExportRequest request) => Log(request.logger, "BeforeExport", request.workbook, request.repo);

        public void Export(BGExcelImageProcessorExportRequest request) => Log(request.logger, "Export", request.book, request.repo);

        public void Import(BGExcelImageProcessorImportRequest request) => Log(request.logger, "Import", request.book, request.repo);

        private static void Log(BGLogger logger, string call, IWorkbook book, BGRepo repo)
        {
            logger.AppendLine("Images stand-in: $ was given $ sheets and $ tables.", call, book.NumberOfSheets, repo.CountMeta);
        }
    }
}
