/*
 * Exports the repository's addons to a sheet named "_addon", with one row per addon keyed by the
 * addon's full type name and columns for type and config. The sheet info comes from Provider, or
 * from Factory when a new one is needed. HeaderRow maps the column indexes before ValuesRows
 * writes the rows. The Adding, Updating and Removing settings decide which rows are created,
 * rewritten or deleted.
 */
using System;
using System.Collections.Generic;

namespace BansheeGz.BGDatabase.Editor
{
    public class BGExcelSheetWriterAddon : BGExcelSheetWriterMetaA<BGAddonSheetInfo>
    {
        protected override string SheetName => "_addon";
        protected override BGAddonSheetInfo Provider => bookInfo.AddonSheet;

        /// <summary>
        /// Builds sheet info tied to the book's last sheet index and stores it on bookInfo, which
        /// is where Provider reads it back.
        /// </summary>
        protected override BGAddonSheetInfo Factory
        {
            get
            {
                BGAddonSheetInfo info = new BGAddonSheetInfo(book.NumberOfSheets - 1);
                bookInfo.AddonSheet = info;
                return info;
            }
        }

        public BGExcelSheetWriterAddon(BGLogger logger, BGRepo repo, NPOI.SS.UserModel.IWorkbook book, BGBookInfo bookInfo,
            BGMergeSettingsMeta settings) : base(logger, repo, book, bookInfo, settings)
        {
        }

        protected override void HeaderRow(BGAddonSheetInfo info)
        {
            info.IndexType = MapHeader("_type", info.IndexType);
            info.IndexConfig = MapHeader("_config", info.IndexConfig);
        }

        protected override void ValuesRows(BGAddonSheetInfo info)
        {
            //add new addons
            repo.Addons.ForEachAddon(addon =>
            {
                // A result of -1 means the sheet has no row for this addon type yet, so the row is
                // created only when Adding is on.
                int rowIndex = info.GetAddonRow(addon.GetType().FullName);

                if (rowIndex == -1)
                {
                    if (!Adding) return;
                    rowIndex = NewRow;
                    info.AddAddon(addon.GetType().FullName, rowIndex);
                }
                else
                {
                    // An existing row is left untouched unless Updating is on.
                    if (!Updating) return;
                }

                Row(rowIndex, () =>
                {
                    Cell(info.IndexType, addon.GetType().FullName);
                    Cell(info.IndexConfig, addon.ConfigToString());
                });
            });

            //delete
            if (Removing)
            {
                List<int> rowsToRemove = new List<int>();
                info.ForEachAddon((type, rowIndex) =>
                {
                    Type t = BGUtil.GetType(type);
                    // A row is deleted when its stored type name no longer resolves to a type, or
                    // when the type resolves but the repository has no such addon.
                    if (t != null && repo.Addons.Has(t)) return;
                    rowsToRemove.Add(rowIndex);
                });
                Delete(rowsToRemove);
            }

            logger.AppendLine("$ addons are processed.", repo.Addons.Count);
        }
    }
}
