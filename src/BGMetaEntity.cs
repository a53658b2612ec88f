using System;
using System.Collections.Generic;

namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// A table: its fields and its entities (rows).
    /// </summary>
    public class BGMetaEntity : BGObject
    {
        private readonly List<BGField> fields = new List<BGField>();
        private readonly List<BGEntity> entities = new List<BGEntity>();
        private string config;

        public bool System { get; set; }
        public string Addon { get; set; }
        public bool UniqueName { get; set; }
        public bool EmptyName { get; set; }
        public bool Singleton { get; set; }
        public string Comment { get; set; }

        public int CountFields => fields.Count;
        public int CountEntities => entities.Count;

        /// <summary>
        /// Makes a table and adds it to the repo.
        /// </summary>
        public BGMetaEntity(BGRepo repo, BGId id, string name) : base(id, name)
        {
            repo.AddMeta(this);
        }

        /// <summary>
        /// Makes a table of the named type (found with BGUtil.GetType) and adds it to the repo.
        /// </summary>
        public static BGMetaEntity Create(BGRepo repo, string typeName, BGId id, string name, string config, bool system, string addon, bool uniqueName, bool singleton, bool emptyName)
        {
            var meta = (BGMetaEntity) Activator.CreateInstance(BGUtil.GetType(typeName), repo, id, name);
            meta.config = config;
            meta.System = system;
            meta.Addon = addon;
            meta.UniqueName = uniqueName;
            meta.Singleton = singleton;
            meta.EmptyName = emptyName;
            return meta;
        }

        public string ConfigToString() => config;

        public BGField GetField(BGId id) => fields.Find(field => field.Id.Equals(id));

        public bool HasField(BGId id) => GetField(id) != null;

        public void ForEachField(Action<BGField> action) => fields.ForEach(action);

        internal void AddField(BGField field) => fields.Add(field);

        public BGEntity GetEntity(int index) => entities[index];

        /// <summary>
        /// The entity with that id, null when absent.
        /// </summary>
        public BGEntity GetEntity(BGId id) => FindEntity(entity => entity.Id.Equals(id));

        public BGEntity FindEntity(Predicate<BGEntity> predicate) => entities.Find(predicate);

        public void ForEachEntity(Action<BGEntity> action) => entities.ForEach(action);

        public BGEntity NewEntity(BGId id)
        {
            var entity = new BGEntity(this, id);
            entities.Add(entity);
            return entity;
        }

        public void DeleteEntities(Predicate<BGEntity> predicate) => entities.RemoveAll(predicate);
    }

    /// <summary>
    /// A row of a table; its values are held by the table's fields.
    /// </summary>
    public class BGEntity
    {
        public BGId Id { get; }
        public BGMetaEntity Meta { get; }

        internal BGEntity(BGMetaEntity meta, BGId id)
        {
            Meta = meta;
            Id = id;
        }
    }
}
