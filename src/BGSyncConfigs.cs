using System.Collections.Generic;

namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// Per table, how rows are matched to entities. A table with no entry is matched by its "_id" column.
    /// </summary>
    public class BGSyncIdConfig
    {
        public enum IdConfigEnum
        {
            IdColumn,
            NoId,
            Index,
            Field
        }

        private readonly Dictionary<BGId, KeyValuePair<IdConfigEnum, BGId>> metaId2Config = new Dictionary<BGId, KeyValuePair<IdConfigEnum, BGId>>();

        /// <summary>
        /// fieldId names the key field (int or string) of the Field mode.
        /// </summary>
        public void Set(BGId metaId, IdConfigEnum mode, BGId fieldId = default(BGId))
        {
            metaId2Config[metaId] = new KeyValuePair<IdConfigEnum, BGId>(mode, fieldId);
        }

        public IdConfigEnum GetMode(BGId metaId, out BGId fieldId)
        {
            metaId2Config.TryGetValue(metaId, out var config);
            fieldId = config.Value;
            return config.Key;
        }
    }

    /// <summary>
    /// Per table or field, the sheet or column name to use instead of its own name.
    /// </summary>
    public class BGSyncNameMapConfig
    {
        private readonly Dictionary<BGId, string> id2Name = new Dictionary<BGId, string>();

        public void Set(BGObject target, string name)
        {
            id2Name[target.Id] = name;
        }

        public string GetName(BGObject target) => id2Name.TryGetValue(target.Id, out var name) ? name : target.Name;
    }

    /// <summary>
    /// No field type here refers to another table, so there is nothing to resolve; the writers take it.
    /// </summary>
    public class BGSyncRelationsResolver
    {
    }

    /// <summary>
    /// When given, images move through BGExcelImageHandler.
    /// </summary>
    public class BGSyncAssetsConfig
    {
    }
}
