/*
 * Wraps a user's permission list, serialized under the JSON key userpermissions.
 */
using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class UserPermissions : IDTO
	{
		[JsonProperty(PropertyName = "userpermissions")]
		private DTOList<UserPermission> userPermissions;

		public UserPermissions()
		{
			// Starts with an empty list, so Privileges is non-null on a new instance until it is
			// reassigned.
			this.Privileges = new DTOList<UserPermission>();
		}

		public DTOList<UserPermission> Privileges
		{
			get { return this.userPermissions; }
			set { this.userPermissions = value; }
		}

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
