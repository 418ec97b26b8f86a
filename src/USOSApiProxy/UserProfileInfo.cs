/*
 * Records that Json.NET fills from the server's answers: the signed-in user's profile with their
 * study programmes, MyAccess from GetMyAccess, and MyResult, the outcome of sign-in, cancelling
 * and GCM calls.
 */
using System.Collections.Generic;

namespace USOSApiProxy
{
    /// <summary>
    /// The signed-in user's personal data and study programmes.
    /// </summary>
    public class UserProfileInfo
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string pesel { get; set; }
        public List<string> phone_numbers { get; set; }
        public List<string> mobile_numbers { get; set; }
        public List<student_programmes> student_programmes { get; set; }
    }

    public class student_programmes
    {
        public string status { get; set; }
        public Programme programme { get; set; }
    }

    public class Programme
    {
        public string id { get; set; }
        public LangString description { get; set; }
        public LangString mode_of_studies { get; set; }
        public LangString level_of_studies { get; set; }
    }

    /// <summary>
    /// Only the pl key of the JSON object is kept, since Json.NET by default skips members it
    /// cannot match.
    /// </summary>
    public class LangString
    {
        public string pl { get; set; }
    }

    public class MyAccess
    {
        public string user_id { get; set; }
        public bool cancell_all_classes { get; set; }
    }

    public class MyResult
    {
        /// <summary>
        /// SignIn returns just this flag, with false meaning wrong credentials; the other posts
        /// hand back the whole record.
        /// </summary>
        public bool success { get; set; }
        public string error_message { get; set; }
    }
}
