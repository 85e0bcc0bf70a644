/*
 * A Calendar-derived web control that links days holding posts. It hooks the DayRender and
 * VisibleMonthChanged events of a child Calendar found by ID "calendar". DataBind takes the
 * starting month from the query string. Each rendered day asks ArchiveDataItem whether posts exist
 * for it.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using Prirolor.DataHandle.OleDb;
using telrevex.WeblogCalendar.ArchiveDataItemHandle;

namespace telrevex.WeblogCalendar
{
	[DefaultProperty("Text"),ToolboxData("<{0}:telrevexCalendar runat=server></{0}:telrevexCalendar>")]
	public class telrevexCalendar : Calendar
	{
		Calendar calendar = new Calendar();
		DateTime CurrentDate = DateTime.Now.Date;
		
		public telrevexCalendar()
		{}

		protected override void CreateChildControls()
		{
			Controls.Clear();
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			// The handlers below need a Calendar with ID calendar; for anything else "as" gives
			// null.
			calendar = FindControl("calendar") as Calendar;
			calendar.DayRender += new DayRenderEventHandler(calendar_DayRender);
			calendar.VisibleMonthChanged += new MonthChangedEventHandler(calendar_VisibleMonthChanged);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Binds on the first request, or on every request when view state is off, because then
			// the visible month is not restored.
			if(!Page.IsPostBack || !EnableViewState)
			{
				DataBind();
			}
		}

		public override void DataBind()
		{
			base.DataBind ();
			calendar.DayNameFormat = DayNameFormat.Short;
			int oMonth;
			// A missing parameter is marked -1; a value that is not a number makes int.Parse
			// throw.
			if(Context.Request.QueryString["M"]!=null)
				oMonth = int.Parse(Context.Request.QueryString["M"]);
			else
				oMonth = -1;
			int oYear;
			if(Context.Request.QueryString["Y"]!=null)
				oYear = int.Parse(Context.Request.QueryString["Y"]);
			else
				oYear = -1;
			int oDay;
			if(Context.Request.QueryString["D"]!=null)
				oDay = int.Parse(Context.Request.QueryString["D"]);
			else
				oDay = -1;
			
			if(oMonth!=-1 && oYear!=-1 && !Page.IsPostBack)   //URL 的年月只在首次载入时生效, 不覆盖翻月
			{
				// Without D the first of the month is used; for example, M=5 with a Y value opens
				// on the first of May of that year.
				CurrentDate = new DateTime(oYear, oMonth, oDay!=-1?oDay:1);
				calendar.VisibleDate = CurrentDate;
			}
		}

		private void calendar_DayRender(object sender, DayRenderEventArgs e)
		{
			e.Cell.Controls.Clear();
			DateTime Date = e.Day.Date;
			int DayNumber = Date.Day;
			ArchiveDataItem archive = new ArchiveDataItem();
			
			// Days from neighbouring months are excluded. Only the day number is checked against
			// CurrentDate's month, which is why those days must be filtered out.
			if(e.Day.IsOtherMonth ==false && archive.IsDayOfData(CurrentDate, DayNumber))  //In the day has the data.
			{
				calendar.VisibleDate = CurrentDate;
				HyperLink link = new HyperLink();
				link.NavigateUrl = "Default.aspx?date=" + e.Day.Date.ToString("yyyy-MM-dd");
				link.Text = e.Day.DayNumberText;
				link.ToolTip = "Have Posts";
				e.Cell.Controls.Add(link);
			}
			else
			{
				LiteralControl text = new LiteralControl(e.Day.DayNumberText);
				e.Cell.Controls.Add(text);
			}
		}

		private void calendar_VisibleMonthChanged(object sender, MonthChangedEventArgs e)
		{
			// Stores the new month before rebinding. On postback DataBind skips the query string
			// branch, so the navigated month is kept.
			CurrentDate = e.NewDate;
			DataBind();
		}
	}
}
