/*
 * checks registration, the licence gate, the terms, the store subscription and the department
 * list, mostly against the local server, reading the shown texts, the statics, PlayerPrefs and the
 * requests the server printed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// registration, licence gate, terms, subscription, departments
public class LicenceTests
{
	[Fact]
	public void RegistrationIsRefusedByTheLicenceServer()
	{
		using (App app = new App(true))
		{
			// the server does not link the address to a licence, so the program asks for the PIN
			// instead
			app.Run("wait 1", "call settings SelectLanguage 2", "set register/inputEmail user@example.com", "call register EmailCheck", "call register ConfirmEmail", "wait 1");
			Assert.Contains(parser.Txt("_THE_EMAIL_ADDRESS_HAS_NOT_BEEN_LINKED_TO_THE_LICENCE"), app.Run("get register/txtInstructions"));
			Assert.Contains("(active)", app.Run("get register/goInputPin"));
			// a two-digit PIN only repeats the prompt; four digits are sent to the server and
			// refused
			app.Run("set register/inputPin 12", "call register CheckPinLen");
			Assert.Contains(parser.Txt("_ENTER_THE_PERSONAL_ACTIVATION_CODE_SENT_TO_YOU_VIA_EMAIL"), app.Run("get register/txtInstructions"));
			app.Run("set register/inputPin 1234", "call register CheckPinLen", "wait 1");
			Assert.Contains(parser.Txt("_INCORRECT_ACTIVATION_CODE"), app.Run("get register/txtInstructions"));
			// the key is refused and no licence code is stored
			app.Run("set register/inputLicCode ABCDEFGHIJKLMNOPQRST1234567890", "call register ConfirmLicense");
			Assert.Contains(parser.Txt("_INVALID_LICENCEKEY"), app.Run("get register/txtInstructions"));
			Assert.Equal("", globals.sSettingsLicCode);
			app.Run("call register Back", "wait 1");
			Assert.Contains("[lrLanguage]", app.Run("show"));
		}
	}

	[Fact]
	public void StoredKeyIsRefreshedAndRefusedToTheRegisterScreen()
	{
		using (App app = new App(true))
		{
			app.Run("wait 1");
			// a key and a finished first start written straight into the settings row make the
			// restart ask the server to refresh that key
			app.Get<dbUser>().dbManager.QueryGeneric("update tbl_settings set lic = ?, firsttime = 0", "ABCDEFGHIJKLMNOPQRST1234567890");
			app.Start();
			app.Run("wait 2");
			Assert.Contains("GET /public/register_lic.php?action=refresh&lic=ABCDEFGHIJKLMNOPQRST1234567890", app.Printed());
			// the server refuses the key, so the program ends on the register layer with the
			// licence not ok
			Assert.Contains("[lrRegister]", app.Run("show"));
			Assert.False(globals.bLicOk);
		}
	}

	[Fact]
	public void TermsScreenShowsTermsAndAcceptingAsksTheLicenceServer()
	{
		using (App app = App.Licensed(8, true))
		{
			// the first line of the shipped English terms must be shown
			Assert.Contains(File.ReadAllText("Resources/terms/terms2_en.txt").Split('\n')[0], app.Run("get translatorTerms/txtTerms2"));
			app.Run("call terms OpenPrivacyLink");
			Assert.Contains("OpenURL: https://www.vendor.example/privacy", app.Printed());
			app.Run("call terms AcceptTerms", "wait 1");
			// accepting stores the terms revision in PlayerPrefs and moves the program state to 1;
			// Back returns it to 0
			Assert.Equal(1, PlayerPrefs.GetInt("EulaRev"));
			Assert.Equal(1, globals.iProgramState);
			app.Run("call terms Back", "wait 1");
			Assert.Equal(0, globals.iProgramState);
			app.Run("call terms OrderClick");
			Assert.Contains("OpenURL: https://www.vendor.example/order", app.Printed());
			Assert.Contains("(active)", app.Run("get dialog/goDialog"));
		}
	}

	[Fact]
	public void SubscriptionIsUnpaidUnlessTheTestPays()
	{
		using (App app = App.Licensed(9, true))
		{
			Assert.Contains("txtTitle: \"" + parser.Txt("_SUBSCRIBE") + "\"", app.Run("show"));
			app.Run("call iap Initialize");
			Assert.False(globals.bValidSubscription);
			globals.bBuyDelay = true;
			// with StoreTestSwitch.bPaid false the test store declines: the decline is logged and
			// the buy delay is cleared
			app.Run("call iap Subscribe");
			Assert.False(globals.bBuyDelay);
			Assert.Contains("PaymentDeclined", app.Log());

			// once paid, the subscription is sent to the server with a test transaction id, and
			// the buy button stays shown
			StoreTestSwitch.bPaid = true;
			globals.bBuyDelay = true;
			app.Run("call iap Subscribe", "wait 1");
			Assert.Contains("GET /public/register_lic.php?action=subscribe&trxid=test-trx-", app.Printed());
			Assert.StartsWith("Tilaaminen ep", app.Get<terms>().txtLicEndMessage.text);
			Assert.True(app.Get<terms>().goButtonBuy.activeSelf);
			Assert.False(globals.bBuyDelay);
		}
	}

	[Fact]
	public void DepartmentChoiceIsSaved()
	{
		using (App app = new App())
		{
			// the stored list is split on slashes and the dash entry gets no item, which leaves
			// three
			PlayerPrefs.SetString("Departments", "a/b/c/-");
			app.Run("wait 1", "call settings SelectLanguage 2", "call MenuHandler select 10", "wait 1");
			GameObject[] goItems = Engine.Objects.Where(go => "goDepartment(Clone)" == go.name).ToArray();
			Assert.Equal(new[] { "a", "b", "c" }, goItems.Select(go => go.transform.Find("Label").GetComponent<UnityEngine.UI.Text>().text));
			goItems[1].GetComponent<UnityEngine.UI.Toggle>().isOn = true;
			app.Run("call departments Click", "wait 1");
			// the chosen department is saved and the list it was chosen from is kept as
			// DepartmentsPrev
			Assert.Equal("b", PlayerPrefs.GetString("Department"));
			Assert.Equal("a/b/c/-", PlayerPrefs.GetString("DepartmentsPrev"));
			Assert.Contains("[lrSettings]", app.Run("show"));
		}
	}
}
