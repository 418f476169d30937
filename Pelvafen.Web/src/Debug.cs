/*
 * Appends the given text plus a newline to the file at logfile, creating the file first when it is
 * absent and writing one byte per character.
 */
using System;
using System.Web;
using System.IO;

namespace Pelvafen.Web
{
	public class Debug
	{
        public static string logfile = @"c:/TEQWEB_log.txt";

		public static void log(string str) 
		{
			if(!File.Exists(Debug.logfile)) File.Create(logfile).Close();
			FileStream fs = new FileStream(Debug.logfile, FileMode.Append);
			str += Environment.NewLine;
			foreach(char a in str) fs.WriteByte((byte)a);
			fs.Close();
		}
		
	}
}
