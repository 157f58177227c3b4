/*
 * Formats a DateTime as a year/month/day string in the Persian calendar, without zero-padding
 * months or days.
 */
using System.Globalization;

namespace TELROLIA.Service
{
	class Calendar
	{
		internal string Persian(System.DateTime dateTime)
		{
			PersianCalendar persianCalendar = new PersianCalendar();
			return string.Format("{0}/{1}/{2}", persianCalendar.GetYear(dateTime), persianCalendar.GetMonth(dateTime), persianCalendar.GetDayOfMonth(dateTime));
		}
	}
}
