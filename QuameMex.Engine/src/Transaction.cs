/*
 * Holds one dated money entry with a subject and copies its three fields to and from a saved-game
 * row.
 */
using System;
namespace QuameMex.Engine
{
	public class Transaction
	{
		public DateTime Date=DateTime.Today;
		public int Amount=0;
		public string Subject="";
		public Transaction()
		{
		}
		/// <summary>
		/// Writes date, amount and subject; Load reads back the same three.
		/// </summary>
		public void Save(SavedGame.TransactionRow dr)
		{

			dr.Date = this.Date;
			dr.Amount =this.Amount;
			dr.Subject=this.Subject;
			
		}
		public void Load(SavedGame.TransactionRow dr)
		{

			this.Date = dr.Date;
			this.Amount=dr.Amount;
			this.Subject=dr.Subject;
		}
	}
}
