// Stand-in for the Easy Feedback asset-store package (the in-app feedback form): only what src/translator_feedback.cs uses.
// The dropdowns keep their option labels in options; Finnish (1), English (2) and Swedish (3, 7) have their own words,
// every other language falls back to English.
using UnityEngine;

namespace EasyFeedback
{
	public class FeedbackBoard : MonoBehaviour
	{
	}

	internal static class Labels
	{
		public static string[] Pick(int iLanguage, string[] sFi, string[] sEn, string[] sSe)
		{
			if (1 == iLanguage)
				return sFi;
			if (3 == iLanguage || 7 == iLanguage)
				return sSe;
			return sEn;
		}
	}

	public class PriorityDropdown : MonoBehaviour
	{
		public string[] options = { "Low", "Medium", "High" };

		public void UpdateValues(int iLanguage)
		{
			options = Labels.Pick(iLanguage,
				new string[] { "Matala", "Keskitaso", "Korkea" },
				new string[] { "Low", "Medium", "High" },
				new string[] { "Låg", "Medel", "Hög" });
		}
	}

	public class CategoryDropdown : MonoBehaviour
	{
		public string[] options = { "Bug", "Idea", "Other" };

		public void UpdateValues(int iLanguage)
		{
			options = Labels.Pick(iLanguage,
				new string[] { "Virhe", "Idea", "Muu" },
				new string[] { "Bug", "Idea", "Other" },
				new string[] { "Fel", "Idé", "Annat" });
		}
	}
}
