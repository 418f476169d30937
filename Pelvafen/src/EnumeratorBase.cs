using System.Collections;

namespace Pelvafen
{
	/// <summary>
	/// Base of the typed enumerators of the typed collections: walks the collection handed to it.
	/// </summary>
	public class EnumeratorBase : IEnumerator
	{
		private IEnumerator enumerator;

		/// <summary>
		/// The enumerator is taken now, so changing the collection afterwards makes MoveNext throw.
		/// </summary>
		public EnumeratorBase(IEnumerable col)
		{
			enumerator = col.GetEnumerator();
		}

		public object Current
		{
			get
			{
				return enumerator.Current;
			}
		}

		public bool MoveNext()
		{
			return enumerator.MoveNext();
		}

		public void Reset()
		{
			enumerator.Reset();
		}
	}
}
