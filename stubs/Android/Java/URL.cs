/* Stand-in for Mono.Android's Java.Net.URL and MalformedURLException: the constructor checks the
   spec as java.net.URL does (a protocol must be given, and be one it has a handler for). */
using System;

namespace Java.Net
{
    public class MalformedURLException : Exception
    {
        public MalformedURLException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Only checks the spec and keeps nothing of it, so there are no getters such as java.net.URL's
    /// getHost.
    /// </summary>
    public class URL : Java.Lang.Object
    {
        static readonly string[] Handlers = { "http", "https", "ftp", "file", "jar", "mailto" };

        public URL(string spec)
        {
            string s = (spec ?? throw new MalformedURLException("null")).Trim();
            if (s.StartsWith("url:", StringComparison.OrdinalIgnoreCase))
                s = s.Substring(4);

            // The protocol is what stands before the first ':' that comes before any '/'.
            string protocol = null;
            for (int i = 0; i < s.Length && s[i] != '/'; i++)
            {
                if (s[i] == ':')
                {
                    if (IsValidProtocol(s.Substring(0, i)))
                        protocol = s.Substring(0, i).ToLowerInvariant();
                    break;
                }
            }
            if (protocol == null)
                throw new MalformedURLException("no protocol: " + spec);
            if (Array.IndexOf(Handlers, protocol) < 0)
                throw new MalformedURLException("unknown protocol: " + protocol);

            // An authority's port, when one is written, must be a number.
            string rest = s.Substring(protocol.Length + 1);
            if (rest.StartsWith("//"))
            {
                string authority = rest.Substring(2);
                int end = authority.IndexOfAny(new[] { '/', '?', '#' });
                if (end >= 0)
                    authority = authority.Substring(0, end);
                authority = authority.Substring(authority.LastIndexOf('@') + 1);
                int colon = authority.LastIndexOf(':');
                if (colon >= 0 && authority.IndexOf(']') < colon)
                {
                    string port = authority.Substring(colon + 1);
                    foreach (char c in port)
                    {
                        if (c < '0' || c > '9')
                            throw new MalformedURLException("Invalid port number :" + port);
                    }
                }
            }
        }

        static bool IsValidProtocol(string p)
        {
            if (p.Length == 0 || !char.IsAsciiLetter(p[0]))
                return false;
            foreach (char c in p)
            {
                if (!char.IsAsciiLetterOrDigit(c) && c != '+' && c != '-' && c != '.')
                    return false;
            }
            return true;
        }
    }
}
