/*
 * Holds the SQL text for five local tables as string constants: match messages, match players,
 * matches, direct messages and users. Each table gets its own nested Schema class with its
 * statements and a Column class listing the column names. Every statement binds values through
 * positional ? placeholders. Callers must therefore pass arguments in exactly the order the
 * placeholders appear in each string. Most tables are keyed by their psk column, while match
 * messages are updated by recipient and match instead.
 */
namespace CymeMex.Client.Database
{
    public static class DBSchema
    {
        public static class DBMatchMessageTable
        {
            public static class Schema
            {
                public const string TableName = "DBMatchMessage";
                public const string GetAll = "SELECT * FROM DBMatchMessage";
                /// <summary>
                /// Has no WHERE clause, so it empties the whole table; the DeleteAll strings of the
                /// other tables behave the same way.
                /// </summary>
                public const string DeleteAll = "DELETE FROM DBMatchMessage";

                /// <summary>
                /// The first argument is the recipient psk and the second is the match psk; the
                /// update below also finds a message row by this pair.
                /// </summary>
                public const string GetByUserAndMatch = @"SELECT * FROM DBMatchMessage WHERE topsk = ? AND matchpsk = ?";

                /// <summary>
                /// The five values map in order to psk, created, topsk, matchpsk, frompsk, so
                /// matchpsk is bound before frompsk here.
                /// </summary>
                public const string InsertNewPSK = @"INSERT INTO DBMatchMessage(
                    psk,created,
                    topsk,matchpsk,
					frompsk
                ) VALUES(
                    ?, ?, ?, ?, ?
                )";

                /// <summary>
                /// Finds the row by topsk and matchpsk, so psk itself is overwritten. Arguments go
                /// psk, created, frompsk, then topsk, matchpsk. If no row has that pair, nothing is
                /// changed and a caller needs the insert instead.
                /// </summary>
                public const string UpdateByUserAndMatch = "UPDATE DBMatchMessage SET psk=?,created=?,frompsk=? WHERE topsk= ? AND matchpsk= ?";


                public const string GetByPSK = @"SELECT * FROM DBMatchMessage WHERE psk = ?";
                public const string RemoveByPSK = @"DELETE FROM DBMatchMessage WHERE psk = ?";

                /// <summary>
                /// These are the names the statements spell out literally. Renaming a column means
                /// editing both these constants and every SQL string that uses it.
                /// </summary>
                public static class Column
                {
                    public const string PSK = "psk";
                    public const string Created = "created";
					
					public const string ToUserPsk = "topsk";
					public const string MatchPsk = "matchpsk";
					
					public const string FromUserPsk = "frompsk";
                }
            }
        }

        public static class DBMatchPlayerTable
        {
            public static class Schema
            {
                public const string TableName = "DBMatchPlayer";
                public const string GetAll = "SELECT * FROM DBMatchPlayer";
                public const string DeleteAll = "DELETE FROM DBMatchPlayer";

                public const string GetByPSK = @"SELECT * FROM DBMatchPlayer WHERE psk = ?";

                /// <summary>
                /// Arguments are the match psk first, then the user psk.
                /// </summary>
                public const string GetByMatchAndUserPSK = @"SELECT * FROM DBMatchPlayer WHERE matchpsk = ? AND userpsk = ?";

                public const string RemoveByPSK = @"DELETE FROM DBMatchPlayer WHERE psk = ?";

                /// <summary>
                /// The nine values in order are psk, created, playeraitype, playeraidifficulty,
                /// playercolor, userpsk, deckdata, displayname, matchpsk.
                /// </summary>
                public const string InsertNewPSK = @"INSERT INTO DBMatchPlayer(
                    psk,created,
                    playeraitype,playeraidifficulty,playercolor,
					userpsk,deckdata,displayname,
					matchpsk
                ) VALUES(
                    ?, ?, ?, ?, ?, ?, ?, ?, ?
                )";

                /// <summary>
                /// The SET order differs from InsertNewPSK: userpsk comes before playercolor,
                /// matchpsk comes before deckdata, and psk is bound last for the WHERE clause. An
                /// insert argument list cannot be reused unchanged.
                /// </summary>
                public const string UpdateByPSK = "UPDATE DBMatchPlayer SET created=?,playeraitype=?,playeraidifficulty=?,userpsk=?,playercolor=?,matchpsk=?,deckdata=?,displayname=? WHERE psk= ?";

                public static class Column
                {
                    public const string PSK = "psk";
                    public const string Created = "created";
					
					public const string PlayerAIType = "playeraitype";
					public const string PlayerAIDifficulty = "playeraidifficulty";


					public const string PlayerColor = "playercolor";
					public const string UserPsk = "userpsk";
					public const string DisplayName = "displayname";
					
					public const string MatchPsk = "matchpsk";
					public const string DeckData = "deckdata";
                }
            }
        }

        public static class DBMatchTable
        {
            public static class Schema
            {
                public const string TableName = "DBMatch";
                public const string GetAll = "SELECT * FROM DBMatch";
                public const string DeleteAll = "DELETE FROM DBMatch";

                public const string GetByPSK = @"SELECT * FROM DBMatch WHERE psk = ?";

                public const string RemoveByPSK = @"DELETE FROM DBMatch WHERE psk = ?";

                /// <summary>
                /// Sixteen columns take sixteen placeholders. A match stores up to six player
                /// slots, matchplayer1psk through matchplayer6psk.
                /// </summary>
                public const string InsertNewPSK = @"INSERT INTO DBMatch(
                    psk,
					created,ruleversion,
					numberplayers,creatoruserpsk,
					matchdata,matchplayer1psk,
					matchplayer2psk,matchplayer3psk,
					matchplayer4psk,matchplayer5psk,
					matchplayer6psk,ismatchonlylocal,
					winneruserpsk,matchstatus,scenename
                ) VALUES(
                    ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?
                )";

                /// <summary>
                /// Binds the same fifteen non-key values in the insert's order, then psk last for
                /// the WHERE clause.
                /// </summary>
                public const string UpdateByPSK = "UPDATE DBMatch SET created=?,ruleversion=?,numberplayers=?,creatoruserpsk=?,matchdata=?,matchplayer1psk=?,matchplayer2psk=?,matchplayer3psk=?,matchplayer4psk=?,matchplayer5psk=?,matchplayer6psk=?,ismatchonlylocal=?,winneruserpsk=?,matchstatus=?,scenename=? WHERE psk=?";

                public static class Column
                {
                    public const string PSK = "psk";
                    public const string Created = "created";
					
                    public const string RuleVersion = "ruleversion";
                    public const string NumberPlayers = "numberplayers";
					
					public const string CreatorUserPSK = "creatoruserpsk";
					public const string WinnerUserPSK = "winneruserpsk";
					
					public const string MatchData = "matchdata";
					public const string IsMatchOnlyLocal = "ismatchonlylocal";
					
					public const string MatchPlayer1PSK = "matchplayer1psk";
					public const string MatchPlayer2PSK = "matchplayer2psk";
					public const string MatchPlayer3PSK = "matchplayer3psk";
					public const string MatchPlayer4PSK = "matchplayer4psk";
					public const string MatchPlayer5PSK = "matchplayer5psk";
					public const string MatchPlayer6PSK = "matchplayer6psk";
					
					public const string MatchStatus = "matchstatus";
					public const string SceneName = "scenename";
                }
            }
        }
		
		public static class DBMessageTable
		{
			public static class Schema
			{
				public const string TableName = "DBMessage";
                public const string GetAll = "SELECT * FROM DBMessage";
                public const string DeleteAll = "DELETE FROM DBMessage";

				/// <summary>
				/// Deletes messages in one direction only: those sent to the first psk from the
				/// second. Messages going the other way stay.
				/// </summary>
				public const string DeleteAllToUserAndFromUserPSK = @"DELETE FROM DBMessage WHERE topsk = ? AND frompsk = ?";

				/// <summary>
				/// Like the query above, but only rows whose created value is strictly less than
				/// the third argument are deleted. A row created exactly at that value is kept.
				/// </summary>
				public const string DeleteAllToUserAndFromUserBeforeDate = @"DELETE FROM DBMessage WHERE topsk = ? AND frompsk = ? AND created < ?";
				
				public const string GetByPSK = @"SELECT * FROM DBMessage WHERE psk = ?";
				
				public const string GetAllToUserPSK = @"SELECT * FROM DBMessage WHERE topsk = ?";
				
				public const string GetAllToUserAndFromUserPSK = @"SELECT * FROM DBMessage WHERE topsk = ? AND frompsk = ?";
				
				/// <summary>
				/// Returns one row per distinct sender who has messaged the given recipient, and
				/// only the frompsk column.
				/// </summary>
				public const string GetAllFromUserPSKsToUser = @"SELECT DISTINCT frompsk FROM DBMessage WHERE topsk = ?";
				
				/// <summary>
				/// The mirror of the query above: each distinct recipient that the given sender has
				/// messaged.
				/// </summary>
				public const string GetAllToUserPSKsFromUser = @"SELECT DISTINCT topsk FROM DBMessage WHERE frompsk = ?";
				
				/// <summary>
				/// Bind the same user psk to both placeholders. It returns the psk of the newest
				/// message that user sent or received, going by created, or no row when there are
				/// none.
				/// </summary>
				public const string GetTopMessagePSKForUser = @"SELECT psk FROM DBMessage WHERE frompsk = ? OR topsk = ? ORDER BY created DESC LIMIT 1";
				
				public const string RemoveByPSK = @"DELETE FROM DBMessage WHERE psk = ?";


                /// <summary>
                /// The seven values in order are psk, created, topsk, frompsk, message, isread,
                /// messagetype.
                /// </summary>
                public const string InsertNewPSK = @"INSERT INTO DBMessage(
                    psk,created,
                    topsk,frompsk,
					message,isread,
					messagetype
                ) VALUES(
                    ?, ?, ?, ?, ?, ?, ?
                )";
				
								
                /// <summary>
                /// Same order as the insert, except that psk moves to the end for the WHERE clause.
                /// </summary>
                public const string UpdateByPSK = "UPDATE DBMessage SET created=?,topsk=?,frompsk=?,message=?,isread=?,messagetype=? WHERE psk= ?";

                public static class Column
                {
                    public const string PSK = "psk";
                    public const string Created = "created";
					
					public const string ToUserPsk = "topsk";
					public const string FromUserPsk = "frompsk";
					
					public const string Message = "message";
					public const string IsRead = "isread";
					public const string DMType = "messagetype";
				}
			}
		}

        public static class DBUserTable
        {
            public static class Schema
            {
                public const string TableName = "DBUser";
                public const string GetAll = "SELECT * FROM DBUser";
                public const string DeleteAll = "DELETE FROM DBUser";

                public const string GetByPSK = @"SELECT * FROM DBUser WHERE psk = ?";

                public const string RemoveByPSK = @"DELETE FROM DBUser WHERE psk = ?";

                public const string InsertNewPSK = @"INSERT INTO DBUser(
                    psk,created,
                    username
                ) VALUES(
					?, ?, ?
                )";

                /// <summary>
                /// Arguments are created, username, then psk.
                /// </summary>
                public const string UpdateByPSK = "UPDATE DBUser SET created=?,username=? WHERE psk= ?";

                public static class Column
                {
                    public const string PSK = "psk";
                    public const string Created = "created";

                    public const string Username = "username";
                }
            }
        }
    }
}
