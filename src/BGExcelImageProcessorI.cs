/*
 * Declares three void hooks, Export, Import and BeforeExport, each taking its own request type.
 */
namespace BansheeGz.BGDatabase.Editor
{
    public interface BGExcelImageProcessorI
    {
        void Export(BGExcelImageProcessorExportRequest request);

        void Import(BGExcelImageProcessorImportRequest request);

        void BeforeExport(BGExcelImageProcessorBeforeExportRequest request);
    }
}
