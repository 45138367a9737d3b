/*
 * Turns the gap between a date and a reference moment into a short localized phrase. The reference
 * moment is the current local time unless one is passed. Both methods measure the gap as a
 * TimeSpan built from raw ticks and pick a band by its absolute length in seconds. Each then
 * builds text from a count plus strings passed through I18N._. Humanize words every result as past
 * and adds the clock time or full date for gaps of a day or more. HumanizePast adds "ago" or an
 * "in" prefix by sign and tests counts with GetLastDigit and GetNextToLastDigit to choose between
 * two texts.
 */
using Galrolia.Localization;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    class TimeHumanize
    {
        /// <summary>
        /// The bands are set by the absolute gap in seconds: under 60, under 120, under 2700 (45
        /// minutes), under 5400 (90 minutes), under 86400, under two days, under 2592000 (30 days),
        /// under 31104000 (360 days), then years.
        /// </summary>
        public static string Humanize(DateTime date, DateTime? comparer = null)
        {
            comparer = comparer ?? DateTime.Now;
            // Raw ticks are subtracted without regard to DateTimeKind, so date and comparer must
            // both be local or both UTC for the gap to be right. A positive span means date lies
            // before comparer.
            var ts = new TimeSpan(comparer.Value.Ticks - date.Ticks);
            // Because the band comes from the absolute gap, a future date lands in the same band
            // as a past date the same distance away.
            double delta = Math.Abs(ts.TotalSeconds);

            String result = string.Empty;

            if (delta < 60)
            {
                // Counts below 5 other than 1 pass a text that differs from the general one only
                // by a trailing space, so the two can be worded apart. For example, 3 seconds
                // yields "3 " followed by the "seconds ago " text.
                if (ts.Seconds == 1)
                    result =I18N._("one second ago");
                else if (ts.Seconds < 5)
                    result = ts.Seconds + " " + I18N._("seconds ago ");
                else
                    result = ts.Seconds + " " + I18N._("seconds ago");
            }
            else if (delta < 120)
            {
                if (ts.Minutes == 1)
                    result =I18N._("a minute ago");
            }
            else if (delta < 2700)
            {
                    // The gap is under 45 minutes here, so ts.Minutes is the whole minute count; 7
                    // minutes 40 seconds reports 7.
                    if (ts.Minutes < 5)
                        result = ts.Minutes + " " + I18N._("minutes ago ");
                    else
                        result = ts.Minutes + " " + I18N._("minutes ago");

            }
             else if (delta < 5400)
            {
                // Gaps from 45 to 89 minutes all collapse to one phrase with no count.
                result =   I18N._("an hour ago"); ;
            }
            else if (delta < 86400)
            {
                
               
                    // ts.Hours drops the minutes, so the count rounds down. A gap of 90 minutes
                    // gives 1, which is below 5 and so takes the trailing-space text.
                    if (ts.Hours < 5)
                        result = ts.Hours + " " + I18N._("hours ago ");
                    else
                        result = ts.Hours + " " + I18N._("hours ago");

            }
            else if (delta < 86400 * 2)
            {
                // Between one and two days the count is replaced by a word, followed by the time
                // of day of date itself, not of the comparer.
                result =I18N._("yesterday") + " " + date.ToString("HH:mm:ss"); ;
            }
            else if (delta < 2592000)
            {
                // Only whole days are counted; 3 days 20 hours reports 3.
                result = ts.Days + " " + I18N._("days ago") + " " + date.ToString("HH:mm:ss");
            }
            else if (delta < 31104000)
            {
                // Months are 30-day blocks rounded down, so 75 days gives floor(2.5) = 2.
                var months = Convert.ToInt32(Math.Floor((double)ts.Days / 30));
                if (months > 1)
                {
                    if (months >= 1 && months < 5)
                        result = months + " " + I18N._("months ago " )+ " (" + date.ToString("dd.MM.yyyy HH:mm:ss") + ")";
                    else
                        result = months + " " + I18N._("months ago" )+ " (" + date.ToString("dd.MM.yyyy HH:mm:ss") + ")";
                }
                else
                    result =I18N._("one month ago") + " (" + date.ToString("dd.MM.yyyy HH:mm:ss") + ")";

            }
            else
            {
                // Years are 365-day blocks rounded down. Gaps of 360 to 729 days give 0 or 1 and
                // use the singular phrase, while 800 days gives 2.
                var years = Convert.ToInt32(Math.Floor((double)ts.Days / 365));
                if (years > 1)
                {
                    if (years >= 1 && years < 5)
                        result = years + " " + I18N._("years ago ") +  " (" + date.ToString("dd.MM.yyyy HH:mm:ss") + ")";
                    else
                        result = years + " " + I18N._("years ago" )+ " (" + date.ToString("dd.MM.yyyy HH:mm:ss") + ")";
                }

                else
                    result =I18N._("one year ago") + " (" + date.ToString("dd.MM.yyyy HH:mm:ss") + ")";
            }

            return result;
        }

        /// <summary>
        /// Uses the same bands as Humanize, but the text carries direction and no clock time or
        /// date is appended.
        /// </summary>
        public static string HumanizePast(DateTime date, DateTime? comparer = null)
        {
            comparer = comparer ?? DateTime.Now;
            var ts = new TimeSpan(comparer.Value.Ticks - date.Ticks);
            double delta = Math.Abs(ts.TotalSeconds);

            // The test is strictly greater than zero, so equal moments count as future and get the
            // "in" prefix.
            bool past = ts.TotalSeconds > 0;
            String result = string.Empty;

            if (delta < 60)
            {
                // Math.Abs strips the negative components of future gaps so counts read as
                // positive. Exactly 1 takes the singular text, and a GetLastDigit of 2 to 4 leads
                // to the trailing-space check below.
                if (Math.Abs(ts.Seconds) == 1)
                    result = I18N._("one second");
                else if (Math.Abs(ts.Seconds).GetLastDigit() < 5 && Math.Abs(ts.Seconds).GetLastDigit() > 1)
                {
                 // Within this block, a GetNextToLastDigit of 1 sends the count back to the
                 // general text.
                 if ( Math.Abs(ts.Seconds).GetNextToLastDigit()==1)
                    result = Math.Abs(ts.Seconds) + " " + I18N._("seconds");
                 else
                    result = Math.Abs(ts.Seconds) + " " + I18N._("seconds ");
                }
                else
                    result = Math.Abs(ts.Seconds) + " " + I18N._("seconds");
                // Direction is applied only after the count text is settled; every band below
                // repeats this except the one-to-two-day band.
                if (past)
                    result = result + " " + I18N._("ago");
                else
                    result = I18N._("in") + " " + result;
            }
            else if (delta < 120)
            {
                // The absolute gap is 60 to 119 seconds here, so the minute component is 1 or -1
                // and its absolute value is 1.
                if (Math.Abs(ts.Minutes) == 1)
                    result =I18N._("a minute");
                if (past)
                    result = result + " " + I18N._("ago");
                else
                    result = I18N._("in") + " " + result;
            }
            else if (delta < 2700)
            {
                if (Math.Abs(ts.Minutes).GetLastDigit() < 5 && Math.Abs(ts.Minutes).GetLastDigit() > 1)
                {
                    if (Math.Abs(ts.Minutes).GetNextToLastDigit() == 1)
                        result = Math.Abs(ts.Minutes) + " " + I18N._("minutes");
                    else
                        result = Math.Abs(ts.Minutes) + " " + I18N._("minutes ");
                }
                else
                    result = Math.Abs(ts.Minutes) + " " + I18N._("minutes");
                if (past)
                    result = result + " " + I18N._("ago");
                else
                    result = I18N._("in") + " " + result;

            }
             else if (delta < 5400)
            {
                
                   result = I18N._("an hour");
                if (past)
                    result = result + " " + I18N._("ago");
                else
                    result = I18N._("in") + " " + result;
               
            }
            else if (delta < 86400)
            {


                // If the GetLastDigit test fails, an hour component of 1 (90 to 119 minutes) takes
                // the single-hour phrase instead of a number.
                if ((Math.Abs(ts.Hours).GetLastDigit() < 5) && (Math.Abs(ts.Hours).GetLastDigit() > 1))
                {
                    if (Math.Abs(ts.Hours).GetNextToLastDigit() == 1)
                        result = Math.Abs(ts.Hours) + " " + I18N._("hours");
                    else
                        result = Math.Abs(ts.Hours) + " " + I18N._("hours ");
                }
                else if (Math.Abs(ts.Hours) == 1)
                    result = I18N._("an hour");

                else
                    result = Math.Abs(ts.Hours) + " " + I18N._("hours");
                if (past)
                    result = result + " " + I18N._("ago");
                else
                    result = I18N._("in") + " " + result;
            }
            else if (delta < 86400 * 2)
            {
                // Only a word is produced here, with no count and no "ago" or "in" added.
                if (past)
                    result = I18N._("yesterday");
                else
                    result = I18N._("tomorrow");
            }
            else if (delta < 2592000)
            {
                result = Math.Abs(ts.Days) + " " + I18N._("days");
                if (past)
                    result = result + " " + I18N._("ago");
                else
                    result = I18N._("in") + " " + result;
            }
            else if (delta < 31104000)
            {
                // Math.Floor runs before Math.Abs, so negative day counts round away from zero.
                // For example, -45 days gives floor(-1.5) = -2 and then 2, while +45 days gives 1.
                var months = Math.Abs(Convert.ToInt32(Math.Floor((double)ts.Days / 30)));
                if (months > 1)
                {
                    if ((months).GetLastDigit() < 5 && (months).GetLastDigit() > 1)
                    {
                        if (Math.Abs(months).GetNextToLastDigit() == 1)
                            result = Math.Abs(months) + " " + I18N._("months");
                        else
                            result = Math.Abs(months) + " " + I18N._("months ");
                    }
                    else
                        result = months + " " + I18N._("months");
                }
                else
                    result =I18N._("one month");
                if (past)
                    result = result + " " + I18N._("ago");
                else
                    result = I18N._("in") + " " + result;

            }
            else
            {
                // Years use the same floor-then-Abs order over 365-day blocks. Past gaps of 360 to
                // 729 days give 0 or 1 and fall to the singular phrase.
                var years = Math.Abs(Convert.ToInt32(Math.Floor((double)ts.Days / 365)));
                if (years > 1)
                {
                    if (years.GetLastDigit() < 5 && (years).GetLastDigit() > 1)
                    {
                        if (Math.Abs(years).GetNextToLastDigit() == 1)
                            result = Math.Abs(years) + " " + I18N._("years");
                        else
                            result = Math.Abs(years) + " " + I18N._("years ");
                    }
                    else
                        result = years + " " + I18N._("years");
                }

                else
                    result =I18N._("one year");
                if (past)
                    result = result + " " + I18N._("ago");
                else
                    result = I18N._("in") + " " + result;
            }

            return result;
        }
    }
}
