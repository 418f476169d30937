/*
 * Keeps a list of half-open date-time ranges, optionally merging overlapping ranges and keeping
 * the list ordered by start time. Add first folds every overlapping range into the new one and
 * removes them, then inserts the result before the first later start.
 */
using System;
namespace Pelvafen
{
	public class DateTimeRange
	{
		public DateTime StartTime;
		public DateTime EndTime;

		public DateTimeRange(DateTime sdt, DateTime edt)
		{
			StartTime=sdt;
			EndTime=edt;
		}

		public bool Intersect(DateTime dt)	{
			// A range is half-open: StartTime belongs to it and EndTime does not.
			return dt>=StartTime && dt < EndTime;
		}
		public bool Intersect(DateTimeRange tl)		{
			// Two ranges overlap when either one's start or last millisecond falls inside the
			// other, so [1:00,2:00) and [2:00,3:00) do not overlap and touching ranges stay
			// separate.
			return Intersect(tl.StartTime) || Intersect(tl.EndTime.AddMilliseconds(-1))
					|| tl.Intersect(StartTime) || tl.Intersect(EndTime.AddMilliseconds(-1));
		}

	}

	public class DateTimeLine 
	{
		public DateTimeRangeCollection TimeRanges {	get { return timeLines;	}	}
		DateTimeRangeCollection timeLines = new DateTimeRangeCollection();
		public bool	Normalize=true;
		public bool Sort=true;

		public DateTimeLine()	{		}
		public DateTimeLine(bool normalize, bool sort)	{
			Normalize=normalize;
			Sort=sort;
		}

		/// <summary>
		/// Normalizing widens tl itself, and the return value is the position where it finally
		/// sits.
		/// </summary>
		public int Add(DateTimeRange tl)	{
			if(Normalize)
				NormalizeTimeRange(tl);
			int count=timeLines.Count;
			int index=count;
			if(Sort)	{
				for(index=0;index<count;index++) {
					DateTimeRange exc=timeLines[index];
					if(tl.StartTime<exc.StartTime) {
						timeLines.Insert(index,tl);
						break;
					}
				}
			}
			// index reaches count only when sorting is off or no range starts later, so the new
			// range is appended.
			if(index==count) {
				index=timeLines.Add(tl);
			}
			return index;
		}
		public int Add(DateTime sdt, DateTime edt) {
			return Add(new DateTimeRange(sdt, edt));
		}
		public void Add(DateTimeRangeCollection coll){
			foreach(DateTimeRange tl in coll)
				Add(tl);
		}
		private void NormalizeTimeRange(DateTimeRange tl) {
			DateTimeRangeCollection col=Intersect(tl);
			if(col.Count>0) {
				foreach(DateTimeRange d in col) {
					if(d.StartTime<tl.StartTime)
						tl.StartTime=d.StartTime;
					if(d.EndTime>tl.EndTime)
						tl.EndTime=d.EndTime;
					// Removing here does not disturb the loop, which walks the separate collection
					// built by Intersect.
					timeLines.Remove(d);
				}
			}
		}
		public DateTimeRangeCollection Intersect(DateTimeRange timeline) {
			DateTimeRangeCollection ret=new DateTimeRangeCollection();
			foreach(DateTimeRange tlf in timeLines) {
				if(tlf.Intersect(timeline))
					ret.Add(tlf);
			}
			return ret;
		}
	}
}
