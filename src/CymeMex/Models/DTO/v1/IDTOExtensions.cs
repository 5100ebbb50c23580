/*
 * Maps a data object back to a runtime Type by joining IDTO's namespace with the object's
 * ModelType name.
 */
using System;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.DTO;

namespace CymeMex.Models.DTO.v1
{
	public static class IDTOExtensions
	{
		public static Type GetModelType(this IDTO dto ){
			return Type.GetType( typeof(IDTO).Namespace + "." + dto.ModelType);
		}
	}
}
