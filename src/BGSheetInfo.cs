using System;
using System.Collections.Generic;
using System.Linq;

namespace BansheeGz.BGDatabase.Editor
{
    #region base

    /// <summary>
    /// What a sheet holds: its index in the book, the column of each value (-1 when absent) and the row of each id.
    /// </summary>
    public abstract class BGSheetInfoA
    {
        public readonly int SheetIndex;
        public int IndexId = -1;
        private Dictionary<BGId, int> id2Row = new Dictionary<BGId, int>();

        protected BGSheetInfoA(int sheetIndex)
        {
            SheetIndex = sheetIndex;
        }

        public void AddRow(BGId id, int row) => id2Row[id] = row;

        /// <summary>
        /// The row of the id, -1 when absent.
        /// </summary>
        public int GetRow(BGId id) => id2Row.TryGetValue(id, out var row) ? row : -1;

        public void RemoveRow(BGId id) => id2Row.Remove(id);

        public List<BGId> FindIds(Predicate<BGId> predicate) => id2Row.Keys.Where(id => predicate(id)).ToList();

        /// <summary>
        /// A deep copy, which changes apart from this info.
        /// </summary>
        public virtual BGSheetInfoA Clone()
        {
            var clone = (BGSheetInfoA) MemberwiseClone();
            clone.id2Row = new Dictionary<BGId, int>(id2Row);
            return clone;
        }
    }

    #endregion

    #region structure sheets

    public class BGMetaSheetInfo : BGSheetInfoA
    {
        public int IndexName = -1;
        public int IndexType = -1;
        public int IndexSystem = -1;
        public int IndexAddon = -1;
        public int IndexUniqueName = -1;
        public int IndexEmptyName = -1;
        public int IndexSingleton = -1;
        public int IndexComment = -1;
        public int IndexConfig = -1;

        public BGMetaSheetInfo(int sheetIndex) : base(sheetIndex)
        {
        }
    }

    public class BGFieldSheetInfo : BGSheetInfoA
    {
        public int IndexName = -1;
        public int IndexMetaId = -1;
        public int IndexType = -1;
        public int IndexSystem = -1;
        public int IndexAddon = -1;
        public int IndexDefaultValue = -1;
        public int IndexRequired = -1;
        public int IndexConfig = -1;

        public BGFieldSheetInfo(int sheetIndex) : base(sheetIndex)
        {
        }
    }

    /// <summary>
    /// Rows of the "_addon" sheet are keyed by the add-on's type name.
    /// </summary>
    public class BGAddonSheetInfo : BGSheetInfoA
    {
        public int IndexType = -1;
        public int IndexConfig = -1;
        private Dictionary<string, int> type2Row = new Dictionary<string, int>();

        public BGAddonSheetInfo(int sheetIndex) : base(sheetIndex)
        {
        }

        public void AddAddon(string type, int row) => type2Row[type] = row;

        /// <summary>
        /// The row of the add-on type, -1 when absent.
        /// </summary>
        public int GetAddonRow(string type) => type2Row.TryGetValue(type, out var row) ? row : -1;

        public void ForEachAddon(Action<string, int> action)
        {
            foreach (var pair in type2Row) action(pair.Key, pair.Value);
        }

        public override BGSheetInfoA Clone()
        {
            var clone = (BGAddonSheetInfo) base.Clone();
            clone.type2Row = new Dictionary<string, int>(type2Row);
            return clone;
        }
    }

    #endregion

    #region entity sheet

    /// <summary>
    /// A table's sheet: the table's id and the column of each of its fields.
    /// </summary>
    public class BGEntitySheetInfo : BGSheetInfoA
    {
        public readonly BGId MetaId;
        private Dictionary<BGId, int> fieldId2Column = new Dictionary<BGId, int>();

        public BGEntitySheetInfo(BGId metaId, int sheetIndex) : base(sheetIndex)
        {
            MetaId = metaId;
        }

        public void SetColumn(BGId fieldId, int column) => fieldId2Column[fieldId] = column;

        /// <summary>
        /// The field's column, -1 when absent.
        /// </summary>
        public int GetColumn(BGId fieldId) => fieldId2Column.TryGetValue(fieldId, out var column) ? column : -1;

        public override BGSheetInfoA Clone()
        {
            var clone = (BGEntitySheetInfo) base.Clone();
            clone.fieldId2Column = new Dictionary<BGId, int>(fieldId2Column);
            return clone;
        }
    }

    #endregion
}
