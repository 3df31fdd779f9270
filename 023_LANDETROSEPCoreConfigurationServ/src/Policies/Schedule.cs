using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
	/// <summary>
	/// Scan schedule. Each new instance gets a fresh Guid.
	/// </summary>
	[DataContract]
	public class Schedule : Entity
	{
		public Schedule()
		{
			Guid = System.Guid.NewGuid().ToString();
		}

		[DataMember]
		private ScanOccurrence occurrence;

		[DataMember]
		private DateTime date;

		[DataMember]
		private TimeSpan time;

		[DataMember]
		private string daysOfWeekString;

		[DataMember]
		private DayOfWeek monthlyDayOfWeek;

		[DataMember]
		private DayOfMonth dayOfMonth;

		[DataMember]
		private List<DayOfWeek> daysOfWeek;

		public ScanOccurrence Occurrence
		{
			get
			{
				return occurrence;
			}
			set
			{
				if (occurrence != value)
					EntityChanged = true;
				occurrence = value;
			}
		}

		/// <summary>
		/// Gets or sets the date.
		/// </summary>
		/// <value>The date.</value>
		[Column(TypeName = "datetime")]
		public DateTime Date
		{
			get
			{
				return date;
			}
			set
			{
				if (date != value)
					EntityChanged = true;
				date = value;
			}
		}

		/// <summary>
		/// Gets or sets the time.
		/// </summary>
		/// <value>The time.</value>
		public TimeSpan Time
		{
			get
			{
				return time;
			}
			set
			{
				if (time != value)
					EntityChanged = true;
				time = value;
			}
		}

		/// <summary>
		/// Gets or sets the day of week.
		/// </summary>
		/// <value>The day of week.</value>
		public DayOfWeek DayOfWeek
		{
			// Shares the monthlyDayOfWeek field with MonthlyDayOfWeek, so setting either property
			// changes both.
			get
			{
				return monthlyDayOfWeek;
			}
			set
			{
				if (monthlyDayOfWeek != value)
					EntityChanged = true;
				monthlyDayOfWeek = value;
			}
		}

		/// <summary>
		/// Gets or sets the string representation of the list of days of the week.
		/// </summary>
		[Column("DaysOfWeek")]
		public string DaysOfWeekString
		{
			get
			{
				// Built from the DaysOfWeek list, so Monday and Friday give "Monday,Friday". The
				// stored string field is not read here.
				return String.Join(",", DaysOfWeek.Select(d => d.ToString()));
			}
			set
			{
				if (daysOfWeekString != value)
					EntityChanged = true;
				daysOfWeekString = value;

				// Empty entries are dropped, so "Monday,,Friday" gives two days. Each name must
				// parse as a DayOfWeek, or Enum.Parse throws. A null value throws at Split.
				var days = daysOfWeekString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

				var collection = new List<DayOfWeek>();
				foreach (var day in days)
				{
					collection.Add((DayOfWeek)Enum.Parse(typeof(DayOfWeek), day));
				}

				// Replaces the list with a new reference, which also sets the changed flag.
				DaysOfWeek = collection;
			}
		}

		/// <summary>
		/// Days of week.
		/// </summary>
		[NotMapped]
		public List<DayOfWeek> DaysOfWeek
		{
			get
			{
				// Created on first read, so DaysOfWeek never returns null.
				if (daysOfWeek == null)
				{
					daysOfWeek = new List<DayOfWeek>();
				}
				return daysOfWeek;
			}
			set
			{
				if (daysOfWeek != value)
					EntityChanged = true;
				daysOfWeek = value;
			}
		}

		/// <summary>
		/// Gets or sets the day of month.
		/// </summary>
		/// <value>The day of month.</value>
		public DayOfMonth DayOfMonth
		{
			get
			{
				return dayOfMonth;
			}
			set
			{
				if (dayOfMonth != value)
					EntityChanged = true;
				dayOfMonth = value;
			}
		}

		/// <summary>
		/// Gets or sets the monthly day of week.
		/// </summary>
		/// <value>The monthly day of week.</value>
		public DayOfWeek MonthlyDayOfWeek
		{
			get
			{
				return monthlyDayOfWeek;
			}
			set
			{
				if (monthlyDayOfWeek != value)
					EntityChanged = true;
				monthlyDayOfWeek = value;
			}
		}
	}
}
