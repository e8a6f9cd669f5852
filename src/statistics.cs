/*
 * Shows the number of days, the total completed exercises and the average per day over a time
 * span. It reads from the user's database, or from the company one with a user count when
 * gui_statistics' Company or Group toggle is on. Update packs the period toggles and the view
 * toggles into masks each frame and queries only on the first run or when a mask changes. Search
 * sets the span from typed dates instead.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// statistics screen: days, total and average per day (and users) of the completed exercises in the chosen time frame
public class statistics : MonoBehaviour
{
	public dbUser dbOwn;
	public dbCompany dbComp;
	public gui_statistics guiStatistics;
	public Toggle tgl7d;
	public Toggle tgl30d;
	public Toggle tgl6m;
	public Toggle tgl12m;
	public InputField ifBegin;
	public InputField ifEnd;
	public Text txtDays;
	public Text txtTotal;
	public Text txtAverage;
	public Text txtUsers;

	long lBegin;
	long lEnd;
	int iFramePrev;
	int iViewPrev;

	static long ToEpoch(DateTime dt)
	{
		// Today's date and the parsed dates count as local time, so the bounds are local
		// midnights.
		return new DateTimeOffset(dt).ToUnixTimeSeconds();
	}

	void Start ()
	{
		tgl7d.isOn = true;
	}

	void Update ()
	{
		// For example, only 30d on gives 2; a change of any toggle changes the mask and brings a
		// new query.
		int iFrame = (tgl7d.isOn ? 1 : 0) + (tgl30d.isOn ? 2 : 0) + (tgl6m.isOn ? 4 : 0) + (tgl12m.isOn ? 8 : 0);
		int iView = (guiStatistics.tglCompany.isOn ? 1 : 0) + (guiStatistics.tglGroup.isOn ? 2 : 0);
		if (globals.bFirstQueryDone && iFrame == iFramePrev && iView == iViewPrev)
		{
			return;
		}
		// a new time frame up to the end of today; Own / Company / Group alone keeps the one shown
		if (!globals.bFirstQueryDone || iFrame != iFramePrev)
		{
			DateTime dtEnd = DateTime.Today.AddDays(1);
			// The end is the start of tomorrow; with no period toggle on, the span is 7 days.
			DateTime dtBegin = tgl30d.isOn ? dtEnd.AddDays(-30) : (tgl6m.isOn ? dtEnd.AddMonths(-6) : (tgl12m.isOn ? dtEnd.AddMonths(-12) : dtEnd.AddDays(-7)));
			lBegin = ToEpoch(dtBegin);
			lEnd = ToEpoch(dtEnd);
		}
		iFramePrev = iFrame;
		iViewPrev = iView;
		globals.bFirstQueryDone = true;
		Query();
	}

	// search button: the days from From to To (day.month.year)
	public void Search()
	{
		DateTime dtBegin;
		DateTime dtEnd;
		if (!DateTime.TryParseExact(ifBegin.text, "d.M.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtBegin)
			|| !DateTime.TryParseExact(ifEnd.text, "d.M.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtEnd))
		{
			return;
		}
		lBegin = ToEpoch(dtBegin);
		// The end day counts in full, so the To date is moved to the next midnight.
		lEnd = ToEpoch(dtEnd.AddDays(1));
		Query();
	}

	void Query()
	{
		bool bCompany = guiStatistics.tglCompany.isOn || guiStatistics.tglGroup.isOn;
		int iDays = bCompany ? dbComp.QueryTotalDays(lBegin, lEnd) : dbOwn.QueryTotalDays(lBegin, lEnd);
		int iTotal = bCompany ? dbComp.QueryTotalCount(lBegin, lEnd) : dbOwn.QueryTotalCount(lBegin, lEnd);
		txtDays.text = iDays.ToString();
		txtTotal.text = iTotal.ToString();
		// Avoids dividing by zero; for example, 10 over 4 days shows "2.5".
		txtAverage.text = 0 == iDays ? "0" : ((float)iTotal / iDays).ToString("0.0");
		txtUsers.gameObject.SetActive(bCompany);
		if (bCompany)
		{
			txtUsers.text = dbComp.QueryUserCount(lBegin, lEnd).ToString();
		}
	}
}
