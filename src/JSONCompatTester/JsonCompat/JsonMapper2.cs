/*
 * Empty internal class with only a parameterless constructor and no state.
 */
namespace JSONCompatTester.JsonCompat
{
    internal class JsonMapper2
    {
        public JsonMapper2()
        {
        }
    }
}
