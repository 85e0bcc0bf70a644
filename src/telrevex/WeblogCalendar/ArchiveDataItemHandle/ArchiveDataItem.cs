/*
 * Finds which days of a month have rows in blog_Article and keeps them in the ASP.NET cache, one
 * entry per month. DataItemList queries the day numbers of posts in the month of the given date
 * and stores them as a string array in a Hashtable under the cache entry "Page_Calendar".
 * IsDayOfData fills that entry on demand and then looks for the requested day. The cache field is
 * read from HttpContext.Current at construction, so an instance needs a live request.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Web;
using System.Web.Caching;
using Prirolor.DataHandle.OleDb;

namespace telrevex.WeblogCalendar.ArchiveDataItemHandle
{
	public class ArchiveDataItem
	{
		private DateTime _date;
		private int _count;
		Cache cache = HttpContext.Current.Cache;

		public ArchiveDataItem()
		{}

		#region property
		public DateTime Date
		{
			get{ return _date; }
			set{ _date = value; }
		}
		
		public int Count
		{
			get{ return _count; }
			set{ _count = value; }
		}
		#endregion

		#region function
		
		/// <summary>
		/// Data item list
		/// </summary>
		public void DataItemList(DateTime CurrentDate)
		{
			Hashtable htCalendar = new Hashtable();
			// One entry per month: any date in May yields a key ending in 05, so all its days
			// share one lookup.
			string key = "Date_" + CurrentDate.ToString("yyyyMM");

			Prirolor.DataHandle.OleDb.DataHandle dh = new Prirolor.DataHandle.OleDb.DataHandle(HttpContext.Current.Application["Prirolor.DataHandle.OleDb"].ToString());
			dh.TargetTableName = "blog_Article";
			dh.DbSelectRecordFields = "DATEPART('d', log_postTime) As Days";

			// Together these conditions keep only posts whose post time falls in the calendar
			// month of CurrentDate; the date is written between # marks as a date literal.
			dh.DbConditionAdd("DATEDIFF('yyyy', log_postTime, #"+CurrentDate+"#)=0", "", OleDbType.VarChar);
			dh.DbConditionAdd("DATEDIFF('m', log_postTime, #"+CurrentDate+"#)=0", "", OleDbType.VarChar);
			System.Data.DataSet ds = dh.ExecuteDataSet();
			string[] strData = new string[ds.Tables[0].Rows.Count];
			for(int i=0; i<ds.Tables[0].Rows.Count; i++)
			{
				strData[i] = ds.Tables[0].Rows[i]["Days"].ToString();
			}
			
			ds.Dispose();
			dh.Close();

			// The first call creates the table; later calls update the shared one under its
			// SyncRoot, since other requests may read it.
			if(cache["Page_Calendar"]==null)
			{
				htCalendar.Add(key, strData);
			}
			else
			{
				htCalendar = (Hashtable) cache["Page_Calendar"];
				lock (htCalendar.SyncRoot)
				{
					htCalendar[key] = strData;
				}
			}
			cache["Page_Calendar"] = htCalendar;
		}

		public bool IsDayOfData(DateTime CurrentDate, int day)
		{
			bool flag = false;
			string key = "Date_" + CurrentDate.ToString("yyyyMM");

			if(cache["Page_Calendar"]==null)
			{
				DataItemList(CurrentDate);
			}

			Hashtable htCalendar = (Hashtable)cache["Page_Calendar"];
			if(htCalendar[key]==null)
			{
				DataItemList(CurrentDate);
			}

			string[] strData = (string[])htCalendar[key];
			foreach(string str in strData)
			{
				// Matching is textual, so day 7 matches the stored text "7".
				if(str == day.ToString())
					flag = true;
			}
			return flag;
		}

		#endregion


	}
}
