using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using LANDETRO.SEP.UI.Localization;

namespace LANDETRO.SEP.UI.Models
{
    public class BaseReturnModel
    {
        public const string ProductName = "LANDETRO Security Platform";

        private StringsProvider strProvider;

        /// <summary>
        /// Creates the provider and calls BeginInit only on the first lookup. Every later call on
        /// this instance reuses it, so a model that never asks for text never builds one.
        /// </summary>
        public string GetString(string key)
        {
            if (this.strProvider == null)
            {
                strProvider = new StringsProvider();
                strProvider.BeginInit();
            }

            return this.strProvider.GetString(key);
        }

        public string NA
        {
            get
            {
                return this.GetString("LocalizableModel_NA");
            }
        }

        /// <summary>
        /// DateTime.MinValue gives the literal N/A, which is not localized, and MaxValue gives a
        /// localized text. Other values go through ToLocalTime, which treats an Unspecified kind as
        /// UTC, and then the current culture's short date pattern.
        /// </summary>
        public string GetShortDate(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return "N/A";
            }

            if (date == DateTime.MaxValue)
            {
                return this.GetString("LocalizableModel_GetDate_MaxDate");
            }

            return date.ToLocalTime().ToString("d");
        }

        public string GetLongDate(DateTime date)
        {
            if (date == DateTime.MinValue)
            {
                return "N/A";
            }

            if (date == DateTime.MaxValue)
            {
                return this.GetString("LocalizableModel_GetDate_MaxDate");
            }

            return date.ToLocalTime().ToString("D");
        }

        public string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        /// <summary>
        /// Subtracts dt from DateTime.Now without converting it, so dt is expected in local time.
        /// For example, 1 day 2 h 5 min gives "1 days 2 hours 5 minutes ago", 90 minutes gives "1
        /// hours 30 minutes ago" and 45 minutes gives "45 minutes ago".
        /// </summary>
        public string GetTimeSpanAgo(DateTime? dt)
        {
            if (!dt.HasValue)
            {
                return NA;
            }

            System.TimeSpan daysAgo = DateTime.Now.Subtract(dt.Value);

            StringBuilder timeAgo = new StringBuilder();

            // if it has been x days - add quantity of days
            if ((int)daysAgo.TotalDays > 0)
            {
                timeAgo.Append(string.Format("{0} days ", (int)daysAgo.TotalDays));
                timeAgo.Append(string.Format("{0} hours ", daysAgo.Hours));
                timeAgo.Append(string.Format("{0} minutes ", daysAgo.Minutes));
            }
            else if ((int)daysAgo.TotalHours > 0)
            {
                timeAgo.Append(string.Format("{0} hours ", (int)daysAgo.TotalHours));
                timeAgo.Append(string.Format("{0} minutes ", daysAgo.Minutes));
            }
            else
            {
                timeAgo.Append(string.Format("{0} minutes ", (int)daysAgo.TotalMinutes));
            }
            timeAgo.Append("ago");
            return timeAgo.ToString();
        }

        /// <summary>
        /// Starts from the local short date and replaces it only for recent times. Up to 60 minutes
        /// uses the minutes template, over 60 minutes but under 24 hours the hours template, and
        /// over 24 hours but under 4 days the days template. So 3 hours ago passes 3 to the hours
        /// template, while 5 days ago keeps the short date.
        /// </summary>
        public string GetDateTimeAgo(DateTime date)
        {
            string txtDate = date.ToLocalTime().ToShortDateString();
            if (date.Equals(DateTime.MaxValue))
            {
                return txtDate = this.GetString("LocalizableModel_GetDate_NA");
            }

            System.TimeSpan ts = DateTime.Now - date.ToLocalTime();
            if (ts.TotalMinutes <= 60)
            {
                txtDate = string.Format(this.GetString("LocalizableModel_GetDate_Minutes"), (int)ts.TotalMinutes);
            }
            else if ((ts.TotalMinutes > 60) && (ts.TotalHours < 24))
            {
                txtDate = string.Format(this.GetString("LocalizableModel_GetDate_Hours"), (int)ts.TotalHours);
            }
            else if ((ts.TotalHours > 24) && (ts.TotalDays < 4))
            {
                txtDate = string.Format(this.GetString("LocalizableModel_GetDate_Days"), (int)ts.TotalDays);
            }
            return txtDate;
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or TB is reached, for example 1536 gives
        /// "1.5 KB". The loop stops at the last suffix, so i never passes TB.
        /// </summary>
        public static string FormatBytes(long bytes)
        {
            string[] suffix = { "B", "KB", "MB", "GB", "TB" };
            int i;
            double dblSByte = bytes;
            // Integer division shrinks bytes while dblSByte keeps the fraction from the last step.
            // For example, 1572864 gives 1536 and then 1.5, so the result is "1.5 MB". Values
            // below 1024, negatives included, skip the loop and keep B.
            for (i = 0; i < suffix.Length - 1 && bytes >= 1024; i++, bytes /= 1024)
            {
                dblSByte = bytes / 1024.0;
            }
            return String.Format("{0:0.##} {1}", dblSByte, suffix[i]);
        }

        /// <summary>
        /// Null, empty or whitespace-only input returns the same localized text as the NA property;
        /// anything else comes back unchanged.
        /// </summary>
        public string EvaluateNA(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return this.GetString("LocalizableModel_NA");
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// "08:30" gives 8 h 30 min, and anything after a second colon is ignored. int.Parse throws
        /// FormatException when either part is not a number, such as "ab:30". Null, whitespace, or
        /// text without a colon gives 17:00.
        /// </summary>
        public static TimeSpan GetTimeSpanFromString(string timestr)
        {
            if (!string.IsNullOrWhiteSpace(timestr) && timestr.Contains(":"))
            {
                return new TimeSpan(int.Parse((timestr.Split(':')[0])), int.Parse((timestr.Split(':')[1])), 0);
            }
            return new TimeSpan(17, 0, 0);
        }

        /// <summary>
        /// Pads to two digits, for example 9 h 5 min gives "09:05" and half past midnight "00:30".
        /// A time with negative hours returns the default "17:00".
        /// </summary>
        public static string GetStringFromTimeSpan(TimeSpan time)
        {
            string timeOfDay_Str = "";
            // Only the Hours and Minutes components are read, so days and seconds are dropped: 1
            // day 2 h 5 min 40 s gives "02:05".
            if (time.Hours >= 0)
            {
                if (time.Hours < 10)
                { timeOfDay_Str = "0" + time.Hours + ":"; } else { timeOfDay_Str = time.Hours + ":"; }
                if (time.Minutes < 10) { timeOfDay_Str = timeOfDay_Str + "0" + time.Minutes; } else { timeOfDay_Str = timeOfDay_Str + time.Minutes; }
                return timeOfDay_Str;
            }
            return "17:00";
        }

        /// <summary>
        /// Joins the entries of the list that are not empty or whitespace, using the given separator
        /// </summary>
        /// <param name="seperator"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string JoinList(string seperator, List<string> list)
        {
            // A null or empty list gives string.Empty. Otherwise blanks are dropped first, so
            // ["a", " ", "b"] with ", " gives "a, b".
            string temp = string.Empty;
            if (list != null && list.Count > 0)
            {
                temp = string.Join(seperator, list.Where(i => !string.IsNullOrWhiteSpace(i)).ToArray());
            }
            return temp;
        }

        public static string CopyrightYear
        {
            get
            {
                try
                {
                    return ConfigurationManager.AppSettings["CopyrightYear"];
                }
                catch (ConfigurationErrorsException ex)
                {
                    return "2017";
                }
            }
        }
    }
}
