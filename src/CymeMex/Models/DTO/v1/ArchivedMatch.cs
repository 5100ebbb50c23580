/*
 * Pairs an AuthoritativeMatch with a list of MatchAction records, serialized under the keys
 * "match" and "actions", so one object carries both the match state and its actions.
 */
using System.Collections.Generic;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.v1;

namespace CymeMex.Models.DTO.v1
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class ArchivedMatch : IDTO
    {
        [JsonProperty(PropertyName = "match")]
        private AuthoritativeMatch match;

        /// <summary>
        /// Unlike the match's player list, this list has no initializer and stays null until
        /// assigned.
        /// </summary>
        [JsonProperty(PropertyName = "actions")]
        private List<MatchAction> actions;

        public ArchivedMatch()
        {
        }

        public AuthoritativeMatch Match
        {
            get { return match; }
            set { match = value; }
        }

        public List<MatchAction> Actions
        {
            get { return actions; }
            set { actions = value; }
        }
        
        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
