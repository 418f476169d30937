/*
 * Base for one labelled form field: Html wraps the subclass's InputTag in a two-cell table row,
 * and Receive reads the posted value back, returning an error message or an empty string.
 */
using System;
using System.Web;

using Pelvafen.Drawings;

namespace Pelvafen.Web {
	public class InputSet {
		/// <summary>
		/// Setting the FormSet also registers this field in that set's InputSets, skipping the add
		/// when it is already listed so reassigning gives no duplicate.
		/// </summary>
		private FormSet formSet;		public FormSet FormSet{			get{				return formSet;			}			set{				formSet = value;				if(!formSet.InputSets.Contains(this)){					formSet.InputSets.Add(this);				}			}		}
		public string Name = "";		public string Label = "";		public string Header = "";		public string Footer = ""; 		public string ErrorMessage = ""; 		public bool Compulsary;		public string TableRowAttributes = "";		public string LeftTableCellAttributes = "";		public string RightTableCellAttributes = "";						public InputSet(){			}						public string Html{				get{ 					string outString = "";					outString = outString + "<tr " + TableRowAttributes + ">\n<td " + LeftTableCellAttributes + ">" + Label + "</td>\n<td " + RightTableCellAttributes + ">" + Header + InputTag + Footer + "</td>\n</tr>\n";					return outString;				}			}						public virtual string InputTag{				get{ 					return "";				}			}						internal virtual string ValidationScript{				get{ 					return "// script to validate " + Name;				} 							} 						internal virtual string FieldName{  				get{ 					return Name;				} 			}						internal virtual string Receive(HttpRequest req){				return "";			}		}
}
