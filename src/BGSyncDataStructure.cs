/*
 * Holds the table structure read from a data source as a small tree: a list of table records, each
 * with a back reference to its structure, a name, its id column and its field records, and each
 * field record pointing back to its table with a name and a field type. Builders fill these
 * records in; nothing here checks or links them.
 */
using System;
using System.Collections.Generic;

namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// Table structure inferred from a data source: its tables and their fields.
    /// </summary>
    public class BGSyncDataStructure
    {
        public readonly List<BGSyncMetaData> metas = new List<BGSyncMetaData>();

        public class BGSyncMetaData
        {
            public readonly BGSyncDataStructure structure;
            public readonly string name;
            public readonly List<BGSyncFieldData> fields = new List<BGSyncFieldData>();

            // column of the ids, -1 when none
            public int idColumn = -1;

            public BGSyncMetaData(BGSyncDataStructure structure, string name)
            {
                this.structure = structure;
                this.name = name;
            }
        }

        public class BGSyncFieldData
        {
            public readonly BGSyncMetaData meta;
            public readonly string name;
            /// <summary>
            /// Stays null until set; in the structure test each column after the id column gets
            /// one, such as BGFieldInt or BGFieldString.
            /// </summary>
            public Type fieldType;

            public BGSyncFieldData(BGSyncMetaData meta, string name)
            {
                this.meta = meta;
                this.name = name;
            }
        }
    }
}
