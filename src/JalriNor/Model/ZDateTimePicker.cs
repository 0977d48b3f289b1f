using System;

namespace JalriNor.Model
{
    /// <summary>
    /// A calendar date set field by field (as in the inspector): day, month and year, read back as
    /// the UTC midnight that begins that day.
    /// </summary>
    [Serializable]
    public class ZDateTimePicker
    {
        public int _day = 1;
        public int _month = 1;
        public int _year = 1970;

        public DateTime GetDate()
        {
            return new DateTime(_year, _month, _day, 0, 0, 0, DateTimeKind.Utc);
        }
    }
}
