/*
 * Checks the core helpers: DateTimeLine merging and sorting ranges as its two constructor flags
 * allow, range intersection, DoubleRangeCollection membership, and the Lib rounding, string,
 * month, font and ID functions.
 */
using System;
using Pelvafen;
using Xunit;

namespace Tests
{
	public class CoreTests
	{
		/// <summary>
		/// Every day falls in one fixed month, so the ranges read as day numbers.
		/// </summary>
		static DateTime D(int day) { return new DateTime(2026, 1, day); }

		[Fact]
		public void DateTimeLineMergesOverlappingRangesAndKeepsThemSorted()
		{
			DateTimeLine line = new DateTimeLine();
			line.Add(D(10), D(12));
			line.Add(D(1), D(3));
			line.Add(D(2), D(5));
			DateTimeRangeCollection more = new DateTimeRangeCollection();
			more.Add(new DateTimeRange(D(11), D(15)));
			line.Add(more);

			// 1-3 and 2-5 overlap into 1-5, and 10-12 with 11-15 from the collection merge into
			// 10-15, listed in start order.
			Assert.Equal(2, line.TimeRanges.Count);
			Assert.Equal(D(1), line.TimeRanges[0].StartTime);
			Assert.Equal(D(5), line.TimeRanges[0].EndTime);
			Assert.Equal(D(10), line.TimeRanges[1].StartTime);
			Assert.Equal(D(15), line.TimeRanges[1].EndTime);
		}

		[Fact]
		public void DateTimeLineWithoutNormalizeOrSortKeepsRangesAsAdded()
		{
			DateTimeLine line = new DateTimeLine(false, false);
			line.Add(D(10), D(12));
			line.Add(D(1), D(11));
			Assert.Equal(2, line.TimeRanges.Count);
			// With both flags false, the overlapping 1-11 is neither merged nor moved before
			// 10-12.
			Assert.Equal(D(10), line.TimeRanges[0].StartTime);
		}

		[Fact]
		public void DateTimeLineSortsWithoutMergingAndIntersectFindsOverlaps()
		{
			DateTimeLine line = new DateTimeLine(false, true);
			line.Add(D(10), D(12));
			line.Add(D(1), D(11));
			line.Add(D(12), D(14));
			Assert.Equal(D(1), line.TimeRanges[0].StartTime);
			Assert.Equal(D(12), line.TimeRanges[2].StartTime);

			DateTimeRangeCollection hits = line.Intersect(new DateTimeRange(D(10), D(11)));
			// Sorted, the ranges are 1-11, 10-12 and 12-14, and 10-11 overlaps only the first two.
			Assert.Equal(2, hits.Count);
			// ranges that only touch do not overlap
			Assert.Empty(line.Intersect(new DateTimeRange(D(14), D(20))));
		}

		[Fact]
		public void DoubleRangeCollectionHoldsEachRangeOnce()
		{
			DoubleRangeCollection col = new DoubleRangeCollection();
			DoubleRange a = new DoubleRange(0, 1);
			DoubleRange b = new DoubleRange(1, 2);
			col.Add(a);
			// A repeated Add returns 1, and the count below shows that a was not added twice.
			Assert.Equal(1, col.Add(a));
			col.Insert(0, b);
			Assert.True(col.Contains(a));
			Assert.Equal(1, col.IndexOf(a));
			int n = 0;
			foreach (DoubleRange r in col)
				n++;
			Assert.Equal(2, n);
			col.Remove(b);
			Assert.Equal(0, col.IndexOf(a));
		}

		[Fact]
		public void LibRoundsSplitsAndReadsFonts()
		{
			Assert.Equal(30, Lib.RoundToNearest(21, 10, "ceil"));
			Assert.Equal(-30, Lib.RoundToNearest(-21, 10, "floor"));
			Assert.Equal("Sales Representative", "SalesRepresentative".SplitCamelString());
			// January to February of the next year is 13 months; the day of the month, 31 against
			// 1, plays no part.
			Assert.Equal(13, Lib.DateTimeToMonthsStamp(new DateTime(2027, 2, 1)) - Lib.DateTimeToMonthsStamp(new DateTime(2026, 1, 31)));
			System.Drawing.Font f = new System.Drawing.Font("DejaVu Sans", 9.5f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			// The font is rebuilt from its ToString text and its style number.
			System.Drawing.Font g = Lib.ParseFont(f.ToString(), (int)f.Style);
			Assert.Equal(f.Size, g.Size);
			Assert.Equal(f.Unit, g.Unit);
			Assert.True(g.Bold);
			Assert.True(Lib.GetUniqueID() < Lib.GetUniqueID());
		}
	}
}
