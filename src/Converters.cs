using System;
using System.Globalization;
using Mdws2ORM.Exceptions;

namespace Mdws2ORM
{
    public static class Converters
    {
        /// <summary>
        /// Converts .NET DateTime object to Vista internal format. 
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static string ToInternalFormat(DateTime dateTime)
        {
            // Years are stored as an offset from 1700 padded to three digits; 2011 gives "311".
            string year = (dateTime.Year - 1700).ToString("000");

            // Trailing zeros of the time part are trimmed; trimming stops at the decimal point.
            string timePart = dateTime.ToString("MMdd.HHmmss").TrimEnd('0');

            // In the case where date time contains all 0s for time part, 
            // the below formatted string will have a decimal point at the end, 
            // which should be trimmed.
            timePart = timePart.TrimEnd('.');

            // Example: 2011-10-31 13:00:00 gives "3111031.13"; midnight on the same day gives
            // "3111031".
            return year + timePart;
        }

        /// <summary>
        /// Null and empty are both rejected with ArgumentNullException before any conversion
        /// starts.
        /// </summary>
        private static void CheckEmptyValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");
        }

        /// <summary>
        /// Converts Vista internal format to .NET datetime. 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(string value)
        {
            // The empty check is outside the try block, so empty input surfaces as
            // ArgumentNullException rather than DataException.
            CheckEmptyValue(value);

            // These values are here only for sake of trouble shooting.
            int year = 0;
            // These are declared outside the try block so the catch can report how far parsing
            // got.
            int month = 0;
            int day = 0;
            int hours = 0;
            int minutes = 0;
            int seconds = 0;

            try
            {
                DateTime dateTime;

                decimal number;
                // A numeric value is read as (year-1700)MMDD.HHmmss; anything else falls back to
                // ordinary DateTime parsing.
                if (Decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                {
                    //number should be in the format: (Year-1700)mmdd.hhmmss, i.e. 1111031.130000

                    // converting to int eliminates the time value.  
                    int dateDigits = (int)number;

                    // At this point we have an interger portion of the number consisting of:
                    // YearMonthDay.  So to find the year we need to get everything to the left
                    // of MonthDay so we can get the YYY part.
                    // StringVal = "YYYMMDDHHmmss"

                    int timeDigits = ((int)((number - dateDigits) * 1000000));
                    // timeDigits =130000 = "HHmmss"         

                    // DAY part = the two rightmost digits of the 7 leftmost digits
                    // This gets the "DD" out of "YYYMMDD"
                    // FOR DAY
                    day = dateDigits % 100;

                    // This means that there was no date part in the beginning of the string and only time found after decimal point.
                    if (day == 0)
                        day = 1;  // for whatever reason the day got a 0 so try to fix it but if not then an exception will be thrown

                    // Dropping the two day digits leaves YYYMM, e.g. 3111031 becomes 31110.
                    dateDigits = dateDigits / 100;

                    // This gets the "MM" out of dateDigits = "YYYMM"
                    // FOR MONTH
                    month = dateDigits % 100;

                    // A zero month is raised to 1 in the same way as a zero day.
                    if (month == 0)
                        month = 1;

                    // Dropping the two month digits leaves the year offset, e.g. 31110 becomes
                    // 311, giving 2011.
                    dateDigits = dateDigits / 100;

                    // This gets the "YYY" out of "YYYMM"
                    // FOR YEAR
                    year = dateDigits + 1700;

                    // NO TIME PART.
                    if (timeDigits == 0)
                    {
                        // With no time fraction the result is midnight of that date.
                        dateTime = new DateTime(year, month, day);
                    }
                    else // Time part was found.
                    {
                        // This gets the last 2 or 1 numbers OUT OF "130000" = "00"
                        seconds = timeDigits % 100;

                        // Example: 130000 gives 0 seconds, then 1300 remains.
                        timeDigits = timeDigits / 100;

                        // Next Two or 1 digit
                        // FOR MINUTES
                        minutes = timeDigits % 100;

                        // Then 13 remains, which is the hour.
                        timeDigits = timeDigits / 100;

                        // FOR HOURS
                        hours = timeDigits;

                        // An hour of 24 or more is read as the midnight that ends the date, which
                        // is the start of the next day.
                        bool endOfDay = hours >= 24;
                        if (endOfDay)
                            hours = 0;

                        // Now create the .net DateTime value:
                        dateTime = new DateTime(year, month, day, hours, minutes, seconds);
                        if (endOfDay)
                            dateTime = dateTime.AddDays(1);
                    }
                }
                else if (DateTime.TryParse(value, out dateTime))
                {
                    //cool ... value is in valid date format
                }
                else
                {
                    //let's get outta here ... we can't process this date
                    throw new System.FormatException(
                        string.Format("Mdws2ORM.Converters.ToDateTime: Input {0} cannot be converted to DateTime!", value));
                }

                // Month and day values out of range still make the DateTime constructor throw,
                // which is wrapped below.
                return dateTime;
            }
            catch (Exception ex)
            {
                // Every failure, including the FormatException above, is rethrown as DataException
                // with the partially parsed parts.
                throw new DataException(string.Format(
                    "Invalid input. Field value {0} cannot be converted to datetime. year:{1} month:{2} day:{3} hours:{4} minutes:{5} seconds:{6}"
                    , value, year, month, day, hours, minutes, seconds), ex);
            }
        }

        /// <summary>
        /// Converts 0 or 1 to false or true.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ToBool(string value)
        {
            // Empty input throws instead of being read as false.
            CheckEmptyValue(value);

            try
            {
                // Any value other than "0" is treated as true.
                return !value.Equals("0");
            }
            catch (Exception ex)
            {
                throw new DataException(string.Format("Invalid input. Field value {0} cannot be converted to bool.", value), ex);
            }
        }

        /// <summary>
        /// Returns variable pointer value.  
        /// For example, returns 456 from the input 456;OX.
        /// </summary>
        public static string GetVariablePointerValue(string value)
        {
            // Input with no ';' makes IndexOf return -1, so Substring throws and the caller gets a
            // DataException.
            CheckEmptyValue(value);

            try
            {
                // Only the first ';' separates the value from the type.
                int index = value.IndexOf(';');
                return value.Substring(0, index);
            }
            catch (Exception ex)
            {
                throw new DataException(string.Format("Invalid input. Field value {0} is not an variable pointer type.", value), ex);
            }
        }

        /// <summary>
        /// Returns variable pointer type.  
        /// For example, returns IN;DIC(36 from the input 456;IN;DIC(36.
        /// </summary>
        public static string GetVariablePointerType(string value)
        {
            CheckEmptyValue(value);

            try
            {
                // Input with no ';' gives index -1, so the whole input is returned unchanged
                // instead of failing.
                int index = value.IndexOf(';');
                return value.Substring(index + 1);
            }
            catch (Exception ex)
            {
                throw new DataException(string.Format("Invalid input. Field value {0} is not an variable pointer type.", value), ex);
            }
        }

    }
}
