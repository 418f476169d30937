/*
 * Renders hour, minute and AM/PM drop-downs named Name_H, Name_M and Name_T from Value, and
 * rebuilds Value from the three posted choices.
 */
using System;
using System.Web;

namespace Pelvafen.Web
{
    public class TimeInputSet : InputSet
    {
        #region ** Properties - InputTag
        public override string InputTag
        {
            get
            {
                string html = "";
                int i;
                bool f;
                html = html + "<select name='" + Name + "_H' " + this.HourDropDownAttributes + ">";
                for (i = 1; i <= 12; i++)
                {
                    // Hours are compared modulo 12, so Value.Hour 0 selects 12 and Hour 15 selects
                    // 3.
                    f = (Value.Hour % 12 == i % 12);
                    html = html + @"<option value='" + i + "' " + (f ? "selected" : "") + ">"+i.ToString("00")+"</option>";
                }
                html = html + "</select>";
                html = html + " : <select name='" + Name + "_M' " + this.MinuteDropDownAttributes + ">";
                for (i = 0; i <= 59; i++)
                {
                    f = Value.Minute == i;
                    html = html + @"<option value='" + i + "' "+(f?"selected":"")+">"+i.ToString("00")+"</option>";
                }
                html = html + "</select>";
                html = html + " <select name='" + Name + "_T' " + this.ModeDropDownAttributes + ">";
                // The designator from ToString("tt") is compared with the literal text "AM" and
                // "PM".
                html = html + "<option value='AM' "+(Value.ToString("tt")=="AM"?"selected":"")+">AM</option>";
                html = html + "<option value='PM' " + (Value.ToString("tt") == "PM" ? "selected" : "") + ">PM</option>";
                html = html + "</select>";
                return html;
            }
        }
        #endregion
        #region ** Data Fields
        public DateTime Value = DateTime.Now;
        public string HourDropDownAttributes = "";
        public string MinuteDropDownAttributes = "";
        public string ModeDropDownAttributes = "";
        #endregion
        #region ** Methods
        public TimeInputSet()
        {
        }
        #endregion
        internal override string Receive(HttpRequest req)
        {
            // All three parts must be posted; if any is missing, Value is kept and only a
            // compulsory field reports an error.
            if (req[Name + "_H"] == null || req[Name + "_M"] == null || req[Name + "_T"] == null)
            {
                if (this.Compulsary)
                    return this.ErrorMessage;
                else
                    return "";
            }
            else
            {
                // Posted numbers are not padded, so hour 3, minute 5 and PM give "3:5 PM", which
                // DateTime.Parse reads as a time of day on the current date.
                string date = req[Name + "_H"]+":"+req[Name + "_M"]+" "+req[Name + "_T"];
                Value = DateTime.Parse(date);

                return "";
            }
        }
    }
}
