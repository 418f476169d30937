/*
 * Keeps DateTimeRange values in a CollectionBase, casting on get and set. Add skips duplicates,
 * and a typed enumerator lets foreach yield DateTimeRange directly.
 */
using System;
using System.Collections;

namespace Pelvafen
{
	public class DateTimeRangeCollection : CollectionBase
	{
		public DateTimeRange this[int index]
		{
			get
			{
				return (DateTimeRange) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(DateTimeRange x)
		{
			// A range already present, judged by Equals, is not added again. In that case Count is
			// returned instead of an index.
			return Contains(x)? Count: List.Add(x);
		}

		public bool Contains(DateTimeRange x)
		{
			return List.Contains(x);
		}

		public void Insert(int index, DateTimeRange x)
		{
			List.Insert (index, x);
		}

		public void Remove(DateTimeRange x)
		{
			List.Remove(x);
		}

		public new DateTimeRangeEnumerator GetEnumerator()
		{
			return new DateTimeRangeEnumerator(this);
		}
	}
	public class DateTimeRangeEnumerator : EnumeratorBase
	{
		public DateTimeRangeEnumerator(DateTimeRangeCollection col) : base(col)
		{
		}
		public DateTimeRange Current
		{
			get
			{
				return (DateTimeRange) base.Current;
			}
		}
	}
}
