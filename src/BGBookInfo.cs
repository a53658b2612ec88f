using System;
using System.Collections.Generic;
using System.Linq;

namespace BansheeGz.BGDatabase.Editor
{
    /// <summary>
    /// What a workbook holds: the info of its structure sheets and of each table's sheet.
    /// </summary>
    public class BGBookInfo : ICloneable
    {
        private Dictionary<BGId, BGEntitySheetInfo> metaId2Sheet = new Dictionary<BGId, BGEntitySheetInfo>();

        public BGMetaSheetInfo MetaSheet { get; set; }
        public BGFieldSheetInfo FieldSheet { get; set; }
        public BGAddonSheetInfo AddonSheet { get; set; }

        /// <summary>
        /// The sheet info of the table, null when absent.
        /// </summary>
        public BGEntitySheetInfo GetEntitySheet(BGId metaId) => metaId2Sheet.TryGetValue(metaId, out var info) ? info : null;

        public BGEntitySheetInfo AddEntitySheet(BGEntitySheetInfo info) => metaId2Sheet[info.MetaId] = info;

        /// <summary>
        /// A deep copy: changing it leaves this info as it was.
        /// </summary>
        public object Clone()
        {
            var clone = (BGBookInfo) MemberwiseClone();
            clone.MetaSheet = (BGMetaSheetInfo) MetaSheet?.Clone();
            clone.FieldSheet = (BGFieldSheetInfo) FieldSheet?.Clone();
            clone.AddonSheet = (BGAddonSheetInfo) AddonSheet?.Clone();
            clone.metaId2Sheet = metaId2Sheet.ToDictionary(pair => pair.Key, pair => (BGEntitySheetInfo) pair.Value.Clone());
            return clone;
        }
    }
}
