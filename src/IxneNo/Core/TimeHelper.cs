/*
 * Keeps a millisecond Unix clock that can be shifted to match a server, and builds elapsed-time
 * helpers, a countdown formatter and a same-day test on it. SetServerTime stores the gap between
 * server and local UTC time in a static field. Now adds that gap to every later reading, so all
 * the other methods follow the server once the gap is set.
 */
namespace IxneNo.Core
{
    public class TimeHelper
    {
        public static readonly long Week2MS = 7L * 24 * 60 * 60 * 1000;
        public static readonly long Day2MS = 24L * 60 * 60 * 1000;
        public static readonly long Hour2MS = 60L * 60 * 1000;
        /// <summary>
        /// Computed in int before widening, which fits at 60000; the other spans start with 7L, 24L
        /// or 60L to force long arithmetic.
        /// </summary>
        public static readonly long Minute2MS = 60 * 1000;

        public static readonly double MS2Week = 1D / Week2MS;
        public static readonly double MS2Day = 1D / Day2MS;
        public static readonly double MS2Hour = 1D / Hour2MS;
        public static readonly double MS2Minute = 1D / Minute2MS;
        public static readonly double MS2Second = 1D / 1000;

        private static long TimeDifference = 0;

        private static readonly System.DateTime TimeOffset = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);

        public static long Now
        {
            get
            {
                return GetTimestamp(System.DateTime.UtcNow) + TimeDifference;
            }
        }

        public static void SetServerTime(long serverTime)
        {
            // Example: if local time reads 1000 and the server sends 1500, the gap is 500, and Now
            // then returns local time plus 500.
            TimeDifference = serverTime - GetTimestamp(System.DateTime.UtcNow);
        }

        public static long GetTimestamp(System.DateTime dateTime)
        {
            // DateTime subtraction ignores Kind, so passing a local rather than a UTC time shifts
            // the result by the zone offset.
            return (long)(dateTime - TimeOffset).TotalMilliseconds;
        }

        public static double DaysSince(double timestamp)
        {
            // Fractional, and negative for a timestamp in the future.
            return (TimeHelper.Now - timestamp) * MS2Day;
        }

        public static double HoursSince(double timestamp)
        {
            return (TimeHelper.Now - timestamp) * MS2Hour;
        }

        public static double MinutesSince(double timestamp)
        {
            return (TimeHelper.Now - timestamp) * MS2Minute;
        }

        public static double SecondsSince(double timestamp)
        {
            return (TimeHelper.Now - timestamp) * MS2Second;
        }

        public static string GetTimeText(double seconds)
        {
            // Splits whole seconds into days, hours, minutes and seconds and shows three two-digit
            // fields. It shows days:hours:minutes when at least a day remains, otherwise
            // hours:minutes:seconds. Example: 3725 gives 01:02:05 and 90061 gives 01:01:01.
            seconds = System.Math.Floor(seconds);
            double mins = System.Math.Floor(seconds / 60);
            double hours = System.Math.Floor(mins / 60);
            double days = System.Math.Floor(hours / 24);
            seconds -= mins * 60;
            mins -= hours * 60;
            hours -= days * 24;
            if (days > 0)
            {
                return (days > 9 ? days.ToString() : "0" + days) + ":" + (hours > 9 ? hours.ToString() : "0" + hours) + ":" + (mins > 9 ? mins.ToString() : "0" + mins);
            }
            else if (hours > 0)
            {
                return (hours > 9 ? hours.ToString() : "0" + hours) + ":" + (mins > 9 ? mins.ToString() : "0" + mins) + ":" + (seconds > 9 ? seconds.ToString() : "0" + seconds);
            }
            else if (mins > 0)
            {
                return "00:" + (mins > 9 ? mins.ToString() : "0" + mins) + ":" + (seconds > 9 ? seconds.ToString() : "0" + seconds);
            }
            else
            {
                return "00:00:" + (seconds > 9 ? seconds.ToString() : "0" + seconds);
            }
        }

        public static bool IsToday(double timestamp)
        {
            // Eight hours (UTC+8) in ticks, added to the 1970 epoch ticks.
            long date = 8 * TimeHelper.Hour2MS * System.TimeSpan.TicksPerMillisecond + TimeHelper.TimeOffset.Ticks;
            System.DateTime dt1 = new System.DateTime((long)(date + timestamp * System.TimeSpan.TicksPerMillisecond));
            System.DateTime dt2 = new System.DateTime(date + TimeHelper.Now * System.TimeSpan.TicksPerMillisecond);
            // Both times get the same shift, and day, month and year must all match, so the
            // boundary falls at midnight in that zone rather than at UTC midnight.
            if (dt2.Day != dt1.Day)
                return false;
            if (dt2.Month != dt1.Month)
                return false;
            if (dt2.Year != dt1.Year)
                return false;
            return true;
        }
    }
}
