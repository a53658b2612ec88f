/*
 * Provides the shared steps for writing one meta-level sheet. Write opens a logged subsection and
 * resolves the sheet through Provider and Factory. It then writes row 0 via HeaderRow and lets the
 * subclass fill the data through ValuesRows. Null merge settings turn on all three flags: Adding,
 * Updating and Removing.
 */
using NPOI.SS.UserModel;

namespace BansheeGz.BGDatabase.Editor
{
    public abstract class BGExcelSheetWriterMetaA<T> : BGExcelSheetWriterA where T : BGSheetInfoA
    {
        private readonly BGMergeSettingsMeta settings;
        protected abstract string SheetName { get; }
        protected abstract T Provider { get; }
        protected abstract T Factory { get; }


        protected abstract void HeaderRow(T info);
        protected abstract void ValuesRows(T info);

        /// <summary>
        /// With null settings every flag is true, so missing rows are added, matching rows updated
        /// and orphaned rows removed.
        /// </summary>
        protected bool Adding => settings == null || settings.AddMissing;
        protected bool Updating => settings == null || settings.UpdateMatching;
        protected bool Removing => settings == null || settings.RemoveOrphaned;

        protected BGExcelSheetWriterMetaA(BGLogger logger, BGRepo repo, IWorkbook book, BGBookInfo bookInfo, BGMergeSettingsMeta settings) : base(logger, repo, book, bookInfo)
        {
            this.settings = settings;
        }

        public void Write()
        {
            logger.SubSection(() =>
            {
                // The merge argument is true for null settings or Merge mode. Provider and Factory
                // are wrapped in lambdas, so they are evaluated only when Sheet calls them.
                Sheet(SheetName, settings == null || settings.Mode == BGMergeModeEnum.Merge, () => Provider, () => Factory, info =>
                {
                    // Header mapping must run before ValuesRows, because the value rows write to
                    // the column indexes that HeaderRow stores in info.
                    logger.SubSection(() => { Row(0, () => HeaderRow(info)); }, "Mapping for $ ", SheetName);
                    ValuesRows(info);
                });
            }, "Writing ($) meta sheet", SheetName);
        }
    }
}
