using System;
using System.Collections.Generic;

namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// The database: its tables and add-ons.
    /// </summary>
    public class BGRepo
    {
        private readonly List<BGMetaEntity> metas = new List<BGMetaEntity>();

        public BGAddons Addons { get; } = new BGAddons();

        public int CountMeta => metas.Count;

        /// <summary>
        /// The table with that id, null when absent.
        /// </summary>
        public BGMetaEntity GetMeta(BGId id) => FindMeta(meta => meta.Id.Equals(id));

        public BGMetaEntity FindMeta(Predicate<BGMetaEntity> predicate) => metas.Find(predicate);

        public bool HasMeta(BGId id) => GetMeta(id) != null;

        public void ForEachMeta(Action<BGMetaEntity> action) => metas.ForEach(action);

        internal void AddMeta(BGMetaEntity meta) => metas.Add(meta);
    }
}
