using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaskTracker
{
	/// <summary>
	/// One collection holds the logs of a single task, tied to it by TaskId.
	/// </summary>
	[Serializable]
	public class LogCollection
	{
		#region Data

		// Task parend id
		string _TaskId;

		// Task name
		string _TaskName;

		// Log List
		List<Log> _List;

		#endregion Data

		#region Properties

		/// <summary>
		/// Parent task id
		/// </summary>
		[XmlElement(ElementName = "TaskId")]
		public string TaskId
		{
			set { _TaskId = value; }
			get { return _TaskId; }
		}

		[XmlElement(ElementName = "TaskName")]
		public string TaskName
		{
			set { _TaskName = value; }
			get { return _TaskName; }
		}

		/// <summary>
		/// Log
		/// </summary>
		[XmlIgnore]
		public int Count
		{
			// The constructor that takes a list stores it as given, so a null list makes Count and
			// the other methods throw.
			get { return _List.Count; }
		}

		/// <summary>
		/// For the data serialization
		/// </summary>
		[XmlArray(ElementName = "Logs"), XmlArrayItem(ElementName = "Log")]
		public List<Log> List
		{
			set { _List = value; }
			get { return _List; }
		}

		#endregion Properties

		#region Constructors

		// This is not a valid object. Only for serialization purposes
		public LogCollection()
		{
			_List = new List<Log>();
		}

		public LogCollection(List<Log> list)
		{
			_List = list;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Add log to the collection in the correct order
		/// </summary>
		/// <param name="Log">Log object</param>
		public void Add(Log log)
		{
			if (log != null)
			{
				_List.Add(log);
			}
		}

		/// <summary>
		/// Insert a collection of logs into this collection
		/// </summary>
		/// <param name="index">Where to insert first record in 0 based</param>
		/// <param name="logCollection">Collection to be inserted</param>
		public void InsertRange(int index, LogCollection logCollection)
		{
			if (logCollection != null)
			{
				// The logs are added by reference, so both collections share the same Log objects.
				_List.InsertRange(index, logCollection.List);
			}
		}

		/// <summary>
		/// Remove loged activity
		/// </summary>
		public void Clear()
		{
			_List.Clear();
		}

		/// <summary>
		/// Get the last recorded log
		/// </summary>
		public Log GetLastLog()
		{
			if (_List.Count > 0)
			{
				return _List[_List.Count - 1];
			}

			return null;
		}

		/// <summary>
		/// Sum all start end time difference. We are not rounding to minutes, because it
		/// need some extra code to handle rest of seconds, and the time stamp is shown less
		/// than a day.
		/// </summary>
		public TimeSpan GetTotalTime(bool withoutIdle)
		{
			// Sumarize
			TimeSpan sum = new TimeSpan();
			foreach (Log log in _List)
			{
				// When withoutIdle is true, idle time is subtracted: start 9:00, end 10:00 and
				// idle 0:15 add 45 minutes.
				sum += log.End - log.Start - (withoutIdle ? log.Idle : TimeSpan.Zero);
			}

			return sum;
		}

		/// <summary>
		/// Return the list of logs that were created between this dates
		/// </summary>
		/// <param name="fromTime">Interval begining</param>
		/// <param name="toTime">Interval ending</param>
		public LogCollection GetLogsBetween(DateTime fromTime, DateTime toTime)
		{
			// Madatory to work with datesorderned ascending
			if (_List.Count > 0)
			{
				// This sorts the stored list in place by Start, so a call to this query also
				// changes the order of the collection.
				_List.Sort();
				return new LogCollection(_List.FindAll(delegate(Log log)
						{
							// Both bounds are inclusive and only Start is tested, so a log that
							// starts inside the range counts even if it ends after toTime.
							return (log.Start >= fromTime && log.Start <= toTime);
						}));
			}

			return new LogCollection();
		}

		#endregion Methods
	}

}
