/*
 * Small string helpers; Services uses ReplaceLastOccurrence to drop the trailing slash from a
 * route.
 */
using System;
using System.Collections.Generic;

namespace IO.WebServer.Helpers
{
    public static class String
    {
        /// <summary>
        /// Replaces only the last match, e.g. ("a/b/", "/", "") gives "a/b"; if pFind is absent,
        /// pSource is returned unchanged.
        /// </summary>
        public static string ReplaceLastOccurrence(string pSource, string pFind, string pReplace)
        {
            int place = pSource.LastIndexOf(pFind);

            if (place == -1)
                return pSource;

            string result = pSource.Remove(place, pFind.Length).Insert(place, pReplace);
            return result;
        }

        /// <summary>
        /// Strips pRemove from the front repeatedly, e.g. ("///x", "/") gives "x"; null comes back
        /// as null. pRemove must be non-empty, since every string starts with the empty string.
        /// </summary>
        public static string RemoveAllFromStart(string pSource, string pRemove)
        {
            if (pSource != null && pSource.StartsWith(pRemove))
            {
                pSource = pSource.Remove(0, pRemove.Length);
                return RemoveAllFromStart(pSource, pRemove);
            }

            return pSource;
        }
    }
}
