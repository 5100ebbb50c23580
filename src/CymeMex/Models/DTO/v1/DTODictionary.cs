/*
 * A Dictionary that also satisfies IDTO; ModelType gives the runtime generic name, for example
 * DTODictionary`2.
 */
using System.Collections.Generic;

namespace CymeMex.Models.DTO.v1
{
    public class DTODictionary<T, V> : Dictionary<T, V>, IDTO
    {
        public DTODictionary()
        {
        }

        public string ModelType
        {
            get { return GetType().Name; }
        }
    }
}
