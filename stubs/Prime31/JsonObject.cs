// Stand-in for the Prime31 plug-ins' JSON object: a plain string-keyed dictionary.
using System.Collections.Generic;

namespace Prime31
{
	public class JsonObject : Dictionary<string, object> { }
}
