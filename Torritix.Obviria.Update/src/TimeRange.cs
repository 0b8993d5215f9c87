namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Represents a range of date and time, which is used for filtering purposes (in UTC time).</summary>
    [DataContract(Name = "TimeRange")]
    [Serializable]
    public struct TimeRange
    {
        /// <summary>Constructor.</summary>
        TimeRange(DateTime dateFrom, DateTime dateTo)
        {
            // Only a Kind of exactly Utc is kept as is; Local and Unspecified values are both
            // converted with ToUniversalTime, so an Unspecified value is treated as local time.
            this.From = (dateFrom.Kind == DateTimeKind.Utc) ? dateFrom : dateFrom.ToUniversalTime();
            this.To = (dateTo.Kind == DateTimeKind.Utc) ? dateTo : dateTo.ToUniversalTime();
        }

        /// <summary>Creates a special value of TimeRange, which has a range since passed time to now.</summary>
        public static TimeRange Last(TimeSpan lastTimeSpan)
        {
            DateTime utcnow = DateTime.UtcNow;
            // Both ends come from one reading of UtcNow, so the range is exactly lastTimeSpan
            // long; for example, one hour gives From equal to To minus 1:00:00.
            return new TimeRange(utcnow - lastTimeSpan, utcnow);
        }

        /// <summary>Create new instance of TimeRange with log time range.</summary>
        public static TimeRange Range(DateTime dateFrom, DateTime dateTo)
        {
            return new TimeRange(dateFrom, dateTo);
        }

        /// <summary>Create an instance of TimeRange that includes all time.</summary>
        public static TimeRange All()
        {
            // The bounds are marked Utc before the constructor runs, so they skip ToUniversalTime
            // and cannot shift or overflow past MinValue or MaxValue.
            return new TimeRange(DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc), DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc));
        }

        /// <summary>Gets a date and time (UTC) value to define any log records since this date and time.</summary>
        [DataMember(Name = "From")]
        public DateTime From
        {
            get;
            private set;
        }

        /// <summary>Gets a date and time (UTC) value to define any log records till this date and time.</summary>
        [DataMember(Name = "To")]
        public DateTime To
        {
            get;
            private set;
        }
    }
}
