/*
 * Resolves types by name and holds the header names of the structure sheets. GetType scans
 * assemblies in the order the app domain lists them and returns the first match, so a full name
 * found in two assemblies resolves to the first one listed; BGMetaEntity.Create passes its result
 * to Activator.CreateInstance.
 */
using System;

namespace BansheeGz.BGDatabase
{
    public static class BGUtil
    {
        /// <summary>
        /// Searches every loaded assembly for the type; null when none holds it.
        /// </summary>
        public static Type GetType(string fullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(fullName);
                if (type != null) return type;
            }

            return null;
        }

        /// <summary>
        /// Gives the short name without a namespace, which GetType cannot take back, because
        /// Assembly.GetType needs the full name.
        /// </summary>
        public static string GetTypeName(Type type) => type.Name;
    }

    /// <summary>
    /// The header names of the structure sheets.
    /// </summary>
    public static class BGRepoConstants
    {
        public static class MetaConstants
        {
            public static readonly string[] Fields = {"_id", "_name", "_type", "_system", "_addon", "_uniqueName", "_emptyName", "_singleton", "_comment", "_config"};
        }

        public static class FieldConstants
        {
            public static readonly string[] Fields = {"_id", "_name", "_metaId", "_type", "_system", "_addon", "_defaultValue", "_required", "_config"};
        }

        public static class AddonConstants
        {
            /// <summary>
            /// Add-on rows have no _id column; BGAddonSheetInfo keys them by their _type value
            /// instead.
            /// </summary>
            public static readonly string[] Fields = {"_type", "_config"};
        }
    }
}
