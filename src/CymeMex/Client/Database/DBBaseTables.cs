namespace CymeMex.Client.Database
{
    /// <summary>
    /// The version-1 tables that the game's shipped database held: VersionUpgradeManager upgrades
    /// from this layout (DBMatch without scenename, DBMatchPlayer without playeraidifficulty and
    /// deckdata), so a new, empty database file is given these tables before anything else runs.
    /// Tables that already exist are left as they are.
    /// </summary>
    public static class DBBaseTables
    {
        public static readonly string[] Version1 =
        {
            "CREATE TABLE IF NOT EXISTS DBUser (psk TEXT PRIMARY KEY NOT NULL , created TIMESTAMP , username TEXT)",
            "CREATE TABLE IF NOT EXISTS DBMatch (psk TEXT PRIMARY KEY NOT NULL , created TIMESTAMP , ruleversion INTEGER , numberplayers INTEGER , matchstatus INTEGER , creatoruserpsk TEXT , matchplayer1psk TEXT , matchplayer2psk TEXT , matchplayer3psk TEXT , matchplayer4psk TEXT , matchplayer5psk TEXT , matchplayer6psk TEXT , winneruserpsk TEXT , matchdata BLOB , ismatchonlylocal BOOL)",
            "CREATE TABLE IF NOT EXISTS DBMatchPlayer (psk TEXT PRIMARY KEY NOT NULL , created TIMESTAMP , playeraitype INTEGER , playercolor INTEGER , userpsk TEXT , displayname TEXT , matchpsk TEXT)"
        };
    }
}
