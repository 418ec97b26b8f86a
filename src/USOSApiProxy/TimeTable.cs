using System;
using System.Collections.Generic;

namespace USOSApiProxy
{
    /// <summary>
    /// One meeting of a class group; unit_id, group_number, course_id and start_time name it
    /// when it is cancelled or restored.
    /// </summary>
    public class TimeTable
    {
        public int unit_id { get; set; }
        public int group_number { get; set; }
        public string course_id { get; set; }
        public string pl_name { get; set; }
        public string pl_course_name { get; set; }
        public string pl_classtype_name { get; set; }
        public DateTime start_time { get; set; }
        public DateTime end_time { get; set; }
        public string building_id { get; set; }
        public string pl_building_name { get; set; }
        public Dictionary<string, string> building_name { get; set; }
        public string room_number { get; set; }
        public List<string> lecturer_ids { get; set; }
        public List<LecturerInfo> lecturers_info { get; set; }
        public bool is_cancelled { get; set; }
        public DateTime? updated_at { get; set; }
    }

    public class LecturerInfo
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
    }

    /// <summary>
    /// A calendar event; date is the day (and time) the row is shown on.
    /// </summary>
    public class ZALROBEXEvent
    {
        public string title { get; set; }
        public DateTime date { get; set; }
        public DateTime start_time { get; set; }
        public DateTime? end_time { get; set; }
        public int? full_day_event { get; set; }
        public bool is_cancelled { get; set; }

        public ZALROBEXEvent Clone()
        {
            return (ZALROBEXEvent)MemberwiseClone();
        }
    }
}
