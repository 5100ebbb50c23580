/*
 * Describes one target user by identifier, username and email. The serialized keys match the field
 * names, and TargetUserServiceIdentifier reads and writes the targetUserId field.
 */
using CymeMex.Models;
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization.OptIn)]
	public class FriendList : IDTO
	{
		[JsonProperty(PropertyName="targetUserId")] private string targetUserId;
		[JsonProperty(PropertyName="targetUserUsername")] private string targetUserUsername;
		[JsonProperty(PropertyName="targetUserEmail")] private string targetUserEmail;


		public FriendList ()
		{
		}

		public string TargetUserServiceIdentifier{ 
			get { 	return targetUserId; }
			set{	targetUserId = value;}
		}

		public string TargetUserUsername{ 
			get { 	return targetUserUsername; }
			set{	targetUserUsername = value;}
		}

		public string TargetUserEmail{ 
			get { 	return targetUserEmail; }
			set{	targetUserEmail = value;}
		}

		public string ModelType {
			get { return GetType ().Name; }
		}
		
	}

}
