/*
 * Checks whether a dotted device version lies between an OrtusVersion's minimum and optional
 * maximum by comparing integer components from left to right.
 */
using System;
using System.Linq;

namespace CymeMex.Models.DTO.v1
{
	public static class OrtusVersionExtensions
	{

		/// <summary>
		/// Determines if the version is in range 
		/// </summary>
		/// <param name='version'>
		/// Current version.
		/// </param>
		/// <param name='deviceVersion'>
		/// Device version.
		/// </param>
		public static bool Includes ( this OrtusVersion version, String deviceVersion )
		{
			string[] minparts = version.MinVersion.Split(new char[]{'.'});
			// A null maximum yields no parts, so the upper-bound check is skipped.
			string[] maxparts = version.MaxVersion == null ? new string[0] : version.MaxVersion.Split(new char[]{'.'});

            // MinVersion is split before this check, so it must be non-null.
            if(deviceVersion == null)
            {
                return false;
            }

			string[] devparts = deviceVersion.Split(new char[]{'.'});


			if(minparts.Count() > 0 && devparts.Count() > 0)
			{
				// Example: with min 1.2 and device 1.10, 1 equals 1, then 10 exceeds 2 and the
				// loop stops. A device of just 1 is shorter than min and fails.
				for(int i = 0; i < minparts.Count(); i++)
				{
					if(i >= devparts.Count() || devparts[i] == null) return false;
					if(Convert.ToInt32(devparts[i]) > Convert.ToInt32(minparts[i])) break;
					if(Convert.ToInt32(devparts[i]) == Convert.ToInt32(minparts[i])) continue;
					return false;
				}
			}

			if(maxparts.Count() > 0 && devparts.Count() > 0)
			{
				for(int i = 0; i < maxparts.Count(); i++)
				{
					if(i >= devparts.Count() || devparts[i] == null) return false;
					if(Convert.ToInt32(devparts[i]) < Convert.ToInt32(maxparts[i])) return true;
					if(Convert.ToInt32(devparts[i]) == Convert.ToInt32(maxparts[i])) continue;
					return false;
				}
				
				// Example: with max 2.0 and device 2.0.1, every max part matches, but the extra
				// device part rejects it.
				if(maxparts.Count() < devparts.Count()) return false;
			}

			return true;
		}
	}
}
