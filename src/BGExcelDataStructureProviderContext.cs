namespace BansheeGz.BGDatabase.Editor
{
    /// <summary>
    /// Input of BGExcelDataStructureProviderDelegate.Extract: the workbook's bytes and their format.
    /// </summary>
    public class BGExcelDataStructureProviderContext
    {
        public byte[] content;

        // true for .xlsx, false for .xls
        public bool useXml;

        public BGLogger logger;
    }
}
