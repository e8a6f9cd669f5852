/*
 * Drives the running program through App, which takes text commands such as wait, call, set and
 * get, and then reads component fields, globals and Unity settings directly. Each test disposes
 * its App at the end. The first starts unlicensed, and the other two go through App.Licensed with
 * different arguments.
 */
using System;
using System.IO;
using EasyFeedback;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// screen helpers, small public calls
public class ScreenTests
{
	[Fact]
	public void SmallScreenScalesTheLayout()
	{
		using (App app = new App())
		{
			// The screen description is set in the environment before the first Run. The
			// assertions after it expect the small-screen flag and the scaled sizes to follow from
			// it.
			Environment.SetEnvironmentVariable("MIVILOR_SCREEN", "800x1280x320");
			app.Run("wait 1", "call settings SelectLanguage 2", "call MenuHandler select 3", "wait 1");
			Assert.True(globals.bGuiSmallScreen);
			Assert.Equal(DeviceOrientation.LandscapeLeft, globals.Orientation);
			Assert.Equal(2f, app.Get<gui_topbar>().transform.localScale.x);
			Assert.Equal(48f, app.Get<gui_mainmenu>().layout.spacing);
			Assert.Equal(1.5f, app.Get<gui_bg>().goBg.transform.localScale.x);
			Assert.Equal(35, app.Get<gui_programs_groups>().txtGroup1.fontSize);
			Assert.Equal(0f, app.Get<gui_programsP>().goGroupsP.transform.localScale.x);
			Assert.Equal(1f, app.Get<safescaler>().panel.anchorMax.y);
			// Menu entry 3 caps the frame rate at 25, and entry 7 below returns it to -1, Unity's
			// platform default.
			Assert.Equal(25, Application.targetFrameRate);
			app.Run("call MenuHandler select 7", "wait 1");
			Assert.Equal(-1, Application.targetFrameRate);
			Assert.Contains("(active)", app.Run("get MenuPlayerBig"));
			// MuteClick runs only after the toggle is on, and the global mute flag is expected to
			// follow that state.
			app.Run("set volume/tglMuteBig on", "call volume MuteClick");
			Assert.True(globals.bMute);
		}
	}

	[Fact]
	public void WidgetHelpersFollowTheirSources()
	{
		using (App app = App.Licensed(3))
		{
			app.Run("set gui_text_mirror/txtSource hello", "set gui_toggle_mirror/tglSource on", "set toggleHider/tgl on", "set buttonTextChanger on", "wait 0.1");
			Assert.Equal("hello", app.Get<gui_text_mirror>().txtTarget.text);
			Assert.True(app.Get<gui_toggle_mirror>().tglTarget.isOn);
			Assert.True(app.Get<toggleHider>().GetComponent<UnityEngine.UI.Image>().enabled);
			Assert.Equal(Color.black.ToString(), app.Get<buttonTextChanger>().txt.color.ToString());
			// The expected sprite name carries the current month number, so the background image
			// depends on the month the test runs in.
			Assert.Equal("imgSource" + DateTime.Now.Month, app.Get<bg>().imgBg.sprite.name);
			Assert.False(app.Get<Tooltip>().gameObject.activeSelf);
			app.Run("call Tooltip TooltipShow", "call btnSync setOn", "call tglActivate SetSelected");
			Assert.True(app.Get<Tooltip>().gameObject.activeSelf);
			Assert.True(app.Get<btnSync>().GetComponent<UnityEngine.UI.Toggle>().isOn);
			Assert.True(app.Get<tglActivate>().tglToggle.isOn);
			globals.iDownloadProgress = 42;
			app.Run("wait 0.1");
			Assert.Equal("42%", app.Get<DownloadProgress>().txtPercentage.text);
			app.Get<scrollpass>().OnScroll(new PointerEventData { scrollDelta = new Vector2(0f, -5f) });
			// A scroll delta of -5 passed on by scrollpass leaves the outer scroll view at 0.5,
			// compared to three decimal places.
			Assert.Equal(0.5f, app.Get<scrollpass>().MainScroll.verticalNormalizedPosition, 3);
			app.Run("call MenuHandler select 1", "wait 1", "call mouse_paste OnEnter");
			// The clipboard is filled after OnEnter and before the right click, and that click
			// copies it into the field.
			GUIUtility.systemCopyBuffer = "pasted@example.com";
			app.Run("click right");
			Assert.Equal("pasted@example.com", app.Get<mouse_paste>().txtField.text);
		}
	}

	[Fact]
	public void SmallPublicCalls()
	{
		using (App app = App.Licensed(6))
		{
			Assert.Equal("High", app.Get<PriorityDropdown>().options[2]);
			app.Run("call settings SelectLanguage2 1", "wait 0.1");
			Assert.Equal("Korkea", app.Get<PriorityDropdown>().options[2]);
			Assert.Equal(parser.Txt("_FEEDBACK"), app.Get<translator_feedback>().txtFeedback.text);
			app.Run("call ToastExample Toast", "call notify SparkleBubbles");
			Assert.Contains("Toast: This is a Toast", app.Printed());
			Assert.Contains("plugintest: NotifyFi()", app.Printed());
			// WriteDefines writes defines.h relative to the working directory. The test therefore
			// moves into the data folder and restores the old directory in finally, even when an
			// assertion throws.
			string sDir = Directory.GetCurrentDirectory();
			try
			{
				Directory.SetCurrentDirectory(app.sData);
				parser.WriteDefines();
				Assert.StartsWith("This is my file.", File.ReadAllText("defines.h"));
			}
			finally
			{
				Directory.SetCurrentDirectory(sDir);
			}
		}
	}
}
