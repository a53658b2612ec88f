namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// Base of tables and fields: an id and a name.
    /// </summary>
    public abstract class BGObject
    {
        public BGId Id { get; }
        public string Name { get; set; }

        protected BGObject(BGId id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
