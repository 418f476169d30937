/*
 * Holds DoubleRange items, with adds that skip duplicates and a typed enumerator, and declares a
 * two-value Gender enum.
 */
using System;
using System.Collections;

namespace Pelvafen
{
	public class DoubleRangeCollection : CollectionBase
	{
		public DoubleRange this[int index]
		{
			get
			{
				return (DoubleRange) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public DoubleRangeCollection() : base()
		{
		}

		public int Add(DoubleRange x)
		{
			// An item already present, by the == operator, is not added again, and Count is
			// returned instead of its existing position.
			return Contains(x)? Count: List.Add(x);
		}

		public bool Contains(DoubleRange x)
		{
			foreach(DoubleRange o in this)
			{
				if (o == x)
					return true;
			}
			return false;
		}

		public int IndexOf(DoubleRange x)
		{
			return List.IndexOf (x);
		}

		public void Insert(int index, DoubleRange x)
		{
			List.Insert (index, x);
		}

		public void Remove(DoubleRange x)
		{
			List.Remove(x);
		}
		
		/// <summary>
		/// Hides the base enumerator so that foreach yields typed DoubleRange items.
		/// </summary>
		public new DoubleRangeEnumerator GetEnumerator() 
		{
			return new DoubleRangeEnumerator(this);
		}
	}
	public class DoubleRangeEnumerator : EnumeratorBase
	{
		public DoubleRangeEnumerator(DoubleRangeCollection col) : base(col)
		{
		}
		public DoubleRange Current
		{
			get
			{
				return (DoubleRange) base.Current;
			}
		}
	}
	public enum Gender { Male, Female };

}
