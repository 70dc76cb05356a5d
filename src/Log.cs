using System;
using System.Xml;
using System.Xml.Serialization;

namespace TaskTracker
{
	[Serializable]
	public class Log : IComparable<Log>
	{
		#region Data

		// Logged activity start
		DateTime _Start;

		// Logged activity end
		DateTime _End;

		// Accumulated idle time (serialized through XmlIdle)
		[XmlIgnore]
		public TimeSpan Idle;

		// Notes added on activity finished.
		string _Notes;

		#endregion Data

		#region Properties

		[XmlAttribute(AttributeName = "start")]
		public DateTime Start
		{
			set { _Start = value; }
			get { return _Start; }
		}

		[XmlAttribute(AttributeName = "end")]
		public DateTime End
		{
			set { _End = value; }
			get { return _End; }
		}

		[XmlAttribute(AttributeName = "idle")]
		public string XmlIdle
		{
			// TimeSpan is kept as a string attribute, in the "c" form such as 01:30:00, and is
			// parsed back on load.
			get { return Idle.ToString(); }
			set { Idle = TimeSpan.Parse(value); }
		}

		[XmlText]
		public string Notes
		{
			// The setter converts line breaks in notes to the system form, as text read from XML
			// may use bare line feeds.
			set { _Notes = Utils.SetSystemNewLine(value); }
			get { return _Notes; }
		}

		#endregion Properties

		/// <summary>
		/// Sort the log by start time.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(Log other)
		{
			// Only Start is compared, so logs with equal starts rank as equal and List.Sort may
			// leave them in any order.
			return Start.CompareTo(other.Start);
		}
	}
}
