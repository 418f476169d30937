/*
 * Adds four time ranges to a DateTimeLine, printing each, then prints the ranges the line holds.
 * 10:00-12:00 overlaps 09:00-11:00, and 08:00-09:30 overlaps 09:00-11:00 as well, while
 * 14:00-15:00 touches none of them.
 */
using System;
using Pelvafen;

namespace Examples
{
	static class CoreExample
	{
		public static void Run()
		{
			DateTimeLine line = new DateTimeLine();
			DateTime day = new DateTime(2026, 12, 1);
			Add(line, day.AddHours(9), day.AddHours(11));
			Add(line, day.AddHours(14), day.AddHours(15));
			Add(line, day.AddHours(10), day.AddHours(12));
			Add(line, day.AddHours(8), day.AddHours(9).AddMinutes(30));
			Console.WriteLine("Merged ranges:");
			foreach (DateTimeRange r in line.TimeRanges)
				Console.WriteLine("  " + r.StartTime.ToString("HH:mm") + " - " + r.EndTime.ToString("HH:mm"));
		}

		static void Add(DateTimeLine line, DateTime start, DateTime end)
		{
			Console.WriteLine("Add " + start.ToString("HH:mm") + " - " + end.ToString("HH:mm"));
			line.Add(start, end);
		}
	}
}
