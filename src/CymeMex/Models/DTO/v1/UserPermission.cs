/*
 * Pairs one privilege with an enabled flag for serialization.
 */
using System;

using CymeMex.Models.JsonCompat;

namespace CymeMex.Models.DTO.v1
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class UserPermission : IDTO
	{
		[JsonProperty(PropertyName = "privilege")]
		private PrivilegeType privilegeType;
		[JsonProperty(PropertyName = "isenabled")]
		private Boolean isEnabled;

		public UserPermission()
		{ }

		/// <summary>
		/// Getter-only and derived from the enum's ToString, so it always matches Privilege and
		/// gives readers the privilege's name beside its value.
		/// </summary>
		[JsonProperty(PropertyName = "privilegename")]
		public String PrivilegeName
		{
			get { return this.privilegeType.ToString(); }
		}

		public PrivilegeType Privilege
		{
			get { return this.privilegeType; }
			set { this.privilegeType = value; }
		}

		public Boolean IsEnabled
		{
			get { return this.isEnabled; }
			set { this.isEnabled = value; }
		}

        public string ModelType 
		{
                get { return this.GetType().Name; }
    	 }
	}
}
