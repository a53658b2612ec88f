using System;
using System.Collections.Generic;
using System.Globalization;

namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// A field of a table. Its value for an entity moves to and from cells as text.
    /// </summary>
    public abstract class BGField : BGObject
    {
        private string config;

        public BGMetaEntity Owner { get; }
        public BGId MetaId => Owner.Id;
        public bool System { get; set; }
        public string Addon { get; set; }
        public string DefaultValue { get; set; }
        public bool Required { get; set; }

        /// <summary>
        /// The type of the values the field holds.
        /// </summary>
        public abstract Type FieldType { get; }

        /// <summary>
        /// Makes a field and adds it to the table.
        /// </summary>
        protected BGField(BGMetaEntity meta, BGId id, string name) : base(id, name)
        {
            Owner = meta;
            meta.AddField(this);
        }

        /// <summary>
        /// Makes a field of the named type (found with BGUtil.GetType) on that table.
        /// </summary>
        public static BGField Create(BGMetaEntity meta, string typeName, BGId id, string name, string config, bool system, string addon, string defaultValue, bool required)
        {
            var field = (BGField) Activator.CreateInstance(BGUtil.GetType(typeName), meta, id, name);
            field.config = config;
            field.System = system;
            field.Addon = addon;
            field.DefaultValue = defaultValue;
            field.Required = required;
            return field;
        }

        public string ConfigToString() => config;

        public abstract string GetString(BGEntity entity);

        /// <summary>
        /// Sets the entity's value from text; throws when the field can't take the text.
        /// </summary>
        public abstract void SetString(BGEntity entity, string value);
    }

    /// <summary>
    /// A field holding a value of type T per entity.
    /// </summary>
    public abstract class BGField<T> : BGField
    {
        private readonly Dictionary<BGId, T> values = new Dictionary<BGId, T>();

        protected BGField(BGMetaEntity meta, BGId id, string name) : base(meta, id, name)
        {
        }

        public override Type FieldType => typeof(T);

        public T this[BGEntity entity]
        {
            get => values.TryGetValue(entity.Id, out var value) ? value : default(T);
            set => values[entity.Id] = value;
        }

        /// <summary>
        /// An entity of the table holding that value, else null.
        /// </summary>
        public BGEntity GetEntityByValue(T value) => Owner.FindEntity(entity => EqualityComparer<T>.Default.Equals(this[entity], value));

        public override string GetString(BGEntity entity) => ValueToString(this[entity]);

        public override void SetString(BGEntity entity, string value) => this[entity] = ValueFromString(value);

        protected abstract string ValueToString(T value);
        protected abstract T ValueFromString(string value);
    }

    public class BGFieldInt : BGField<int>
    {
        public BGFieldInt(BGMetaEntity meta, BGId id, string name) : base(meta, id, name)
        {
        }

        protected override string ValueToString(int value) => value.ToString(CultureInfo.InvariantCulture);
        protected override int ValueFromString(string value) => int.Parse(value, CultureInfo.InvariantCulture);
    }

    public class BGFieldFloat : BGField<float>
    {
        public BGFieldFloat(BGMetaEntity meta, BGId id, string name) : base(meta, id, name)
        {
        }

        protected override string ValueToString(float value) => value.ToString(CultureInfo.InvariantCulture);
        protected override float ValueFromString(string value) => float.Parse(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Text "1" is true, anything else false.
    /// </summary>
    public class BGFieldBool : BGField<bool>
    {
        public BGFieldBool(BGMetaEntity meta, BGId id, string name) : base(meta, id, name)
        {
        }

        protected override string ValueToString(bool value) => value ? "1" : "0";
        protected override bool ValueFromString(string value) => "1".Equals(value);
    }

    public class BGFieldString : BGField<string>
    {
        public BGFieldString(BGMetaEntity meta, BGId id, string name) : base(meta, id, name)
        {
        }

        protected override string ValueToString(string value) => value;
        protected override string ValueFromString(string value) => value;
    }

    /// <summary>
    /// The entity's name.
    /// </summary>
    public class BGFieldEntityName : BGFieldString
    {
        public BGFieldEntityName(BGMetaEntity meta, BGId id, string name) : base(meta, id, name)
        {
        }
    }
}
