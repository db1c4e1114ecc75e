/*
 * Declares an internal class with nothing but an empty constructor.
 */
namespace System.Text
{
    class CodePagesEncodingProvider
    {
        public CodePagesEncodingProvider()
        {
        }
    }
}
