namespace BansheeGz.BGDatabase
{
    public enum BGMergeModeEnum
    {
        // keep the sheet and merge rows into it
        Merge,

        // rebuild the sheet from the database
        Transfer
    }

    /// <summary>
    /// What a merge may do to the rows of the structure sheets.
    /// </summary>
    public class BGMergeSettingsMeta
    {
        public bool AddMissing { get; set; }
        public bool UpdateMatching { get; set; }
        public bool RemoveOrphaned { get; set; }
        public BGMergeModeEnum Mode { get; set; }
    }

    /// <summary>
    /// The same settings, for entity sheets.
    /// </summary>
    public class BGMergeSettingsEntity : BGMergeSettingsMeta
    {
    }
}
