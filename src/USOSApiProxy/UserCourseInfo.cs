using System;
using System.Collections.Generic;

namespace USOSApiProxy
{
    /// <summary>
    /// The user's terms and, per term id, the course editions with their grades; unit_info and
    /// classtype_info name the class type of a course unit.
    /// </summary>
    public class UserCourseInfo
    {
        public List<UserTermsInfo> terms { get; set; }
        public Dictionary<string, List<UserCourseEditionInfo>> course_editions { get; set; }
        public Dictionary<string, CourseUnitInfo> unit_info { get; set; }
        public Dictionary<string, ClassTypeInfo> classtype_info { get; set; }
    }

    public class UserTermsInfo
    {
        public string id { get; set; }
        public Dictionary<string, string> name { get; set; }
        public int order_key { get; set; }
        public DateTime? end_date { get; set; }

        public string name_pl
        {
            get { return name["pl"]; }
        }
    }

    public class UserCourseEditionInfo
    {
        public Dictionary<string, string> course_name { get; set; }
        public List<string> course_units_ids { get; set; }
        /// <summary>
        /// Unit id, then term number, to the grade.
        /// </summary>
        public Dictionary<string, Dictionary<string, CourseUnitGrade>> course_unit_grades { get; set; }
        /// <summary>
        /// Term number to the grade of the whole course.
        /// </summary>
        public Dictionary<string, CourseUnitGrade> course_grades { get; set; }
    }

    public class CourseUnitGrade
    {
        public string value_symbol { get; set; }
    }

    public class CourseUnitInfo
    {
        public string classtype_id { get; set; }
    }

    public class ClassTypeInfo
    {
        public string name_pl { get; set; }
    }
}
