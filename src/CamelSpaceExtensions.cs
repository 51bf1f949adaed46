/*
 * Extension helpers for strings. ToProperCase splits run-together words by putting a space before
 * a capital letter, and getUniqueStringList drops duplicates that differ only in case. The two
 * methods share no state and do not call each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class CamelSpaceExtensions
{
    public static string ToProperCase(this string the_string)
    {
        // A null string comes back as null, and a string of length 0 or 1 is only upper-cased, so
        // "" returns "".
        if (the_string == null) return the_string;
        if (the_string.Length < 2) return the_string.ToUpper();
        string sNewString = the_string.Substring(0, 1).ToUpper();
        for (var i = 1; i < the_string.Length; i++)
        {
            bool IsCurrUpper = char.IsUpper((the_string[i]));
            // A space is added only where a capital follows a lowercase letter or a digit, so
            // acronyms stay together: "camelCaseID" becomes "Camel Case ID", because D follows the
            // capital I.
            if ((IsCurrUpper == true)
                && char.IsUpper(the_string[i - 1]) == false
                && char.IsWhiteSpace(the_string[i - 1]) == false
                && char.IsLetterOrDigit(the_string[i - 1]))
                sNewString += " ";
            sNewString += the_string[i];
        }
        return sNewString;
    }

    /*
        The following static function will remove duplicates from a string list case insensitive.
    */
    public static List<string> getUniqueStringList(this List<string> inputList)
    {
        List<string> uniqueDupeFreeList = new List<string>();

        Boolean isLastOccurrence;
        for (var i = 0; i < inputList.Count; i++)
        {
            isLastOccurrence = true;
            // An entry is kept only if no later entry matches it ignoring case, so each value
            // keeps its last occurrence, lowercased: ["A","b","a"] gives ["b","a"].
            for (var x = i + 1; x < inputList.Count; x++)
            {
                bool strnEqual = String.Equals(inputList[i], inputList[x], StringComparison.OrdinalIgnoreCase);
                isLastOccurrence = isLastOccurrence && !strnEqual;
            }

            if (isLastOccurrence == true)
            {
                uniqueDupeFreeList.Add(inputList[i].ToLower());
            }
        }

        return uniqueDupeFreeList;
    }
}
