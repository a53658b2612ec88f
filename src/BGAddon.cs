using System;
using System.Collections.Generic;

namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// An add-on of the database, holding its config text.
    /// </summary>
    public class BGAddon
    {
        private string config;

        /// <summary>
        /// Makes an add-on of the named type (found with BGUtil.GetType) holding that config.
        /// </summary>
        public static BGAddon Create(string typeName, string config)
        {
            var addon = (BGAddon) Activator.CreateInstance(BGUtil.GetType(typeName));
            addon.config = config;
            return addon;
        }

        public string ConfigToString() => config;
    }

    /// <summary>
    /// The add-ons of a database, at most one of each type.
    /// </summary>
    public class BGAddons
    {
        private readonly List<BGAddon> addons = new List<BGAddon>();

        public int Count => addons.Count;

        /// <summary>
        /// Replaces an add-on of the same type.
        /// </summary>
        public void Add(BGAddon addon)
        {
            addons.RemoveAll(existing => existing.GetType() == addon.GetType());
            addons.Add(addon);
        }

        public bool Has(Type type) => addons.Exists(addon => addon.GetType() == type);

        public void ForEachAddon(Action<BGAddon> action) => addons.ForEach(action);
    }
}
