/*
 * Accepts a request path when it equals, ignoring case, the absolute path of any configured server
 * URL followed by requestName. An empty list accepts nothing, and an unparsable URL throws
 * UriFormatException.
 */
using System;
using System.Collections.Generic;

namespace AgentFramework
{
    public class RequestValidator
    {
        public static Boolean IsValid(string url, List<String> serverUrls, string requestName)
        {
            foreach (string wsurl in serverUrls)
            {
                if (url.Equals(new Uri(wsurl).AbsolutePath + requestName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
