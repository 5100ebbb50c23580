/*
 * A List that satisfies IDTO; ModelType returns DTOList`1 whatever T is.
 */
using System.Collections.Generic;

namespace CymeMex.Models.DTO.v1
{
    public class DTOList<T> : List<T>, IDTO
    {
        public DTOList()
        {
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
