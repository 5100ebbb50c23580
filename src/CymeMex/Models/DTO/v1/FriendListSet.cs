/*
 * Splits a user's contacts into four lists (approved, invited, blocked and pending), each a plain
 * List of User serialized under its own key. The constructor creates none of them, so each list is
 * null until it is assigned or filled by deserialization, and callers must check for null before
 * iterating.
 */
using System.Collections.Generic;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class FriendListSet: IDTO
	{
		[JsonProperty(PropertyName="approved")] private List<User> approved;
		[JsonProperty(PropertyName="invited")] private List<User> invited;
		[JsonProperty(PropertyName="blocked")] private List<User> blocked;
		[JsonProperty(PropertyName="pending")] private List<User> pending;



		public FriendListSet ()
		{
		}

		public List<User> Approved {
			get{ return approved; }
			set{ approved = value; }
		}
		
		public List<User> Invited {
			get{ return invited; }
			set{ invited = value; }
		}
		
		
		public List<User> Blocked {
			get{ return blocked; }
			set{ blocked = value; }
		}
		
		public List<User> Pending {
			get{ return pending; }
			set{ pending = value; }
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}
}
