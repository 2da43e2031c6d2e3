/*
 * Holds one noun's word and its type as public strings.
 */
namespace LoonyWriterA
{
    public class NounObj
    {
        public string word;
        public string type;
    }
}
