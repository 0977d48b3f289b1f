/*
 * Translation request data plus input and plural tags. TranslationRequest is a struct, so
 * assigning it copies its fields, although the arrays inside remain shared. Any is value 0 in both
 * enums.
 */
using UnityEngine;

namespace I2.Loc
{
    public struct TranslationRequest
    {
        public string Term;
        public string Text;
        public string LanguageCode;
        public string[] TargetLanguagesCode;
    
        // Output parameters
        public string[] Results;

    }
    public enum eTransTag_Input
    {
        Any,
        PC,
        Touch
    }

    public enum eTransTag_Plural
    {
        Any,
        Zero,
        One,
        Many
    }
}
