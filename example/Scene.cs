// Builds the scene the way the scripts expect it: one object per MenuHandler layer, each screen's
// components under the layer they serve (hidden screens do not run), the rest on an always-active root;
// each public UI field filled with a new child object named after the field, each component field
// pointing at that component's one instance.
using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;

namespace Mivilor
{
	/// <summary>
	/// The constructor does all the building, and its order carries the rules. Layers exist before
	/// any component is parented to them. Every script instance exists before Fill, so component
	/// fields reuse it. Hand-wired fields (tile buttons, department prefabs) are set before Fill,
	/// which skips any field that is not null.
	/// </summary>
	public class Scene
	{
		/// <summary>
		/// Maps a script type name to a layer name; types not listed go on goRoot. Each value must
		/// be a public GameObject field declared on MenuHandler, because only those become keys of
		/// dLayers, and any other name makes the lookup throw KeyNotFoundException.
		/// </summary>
		static readonly Dictionary<string, string> dLayerOf = new Dictionary<string, string>
		{
			{ "exloader", "lrPrograms" }, { "favourites", "lrPrograms" }, { "translator_programs", "lrPrograms" },
			{ "gui_programsP", "lrPrograms" }, { "gui_programs_groups", "lrPrograms" }, { "gui_programs", "lrPrograms" },
			{ "exinstructions", "lrPrograms" }, { "scrollpass", "lrPrograms" },
			{ "areaScaler", "lrPrograms" },
			{ "gui_play_multiple", "lrTiming" }, { "gui_move_reminder", "lrTiming" }, { "translatorTiming", "lrTiming" },
			{ "gui_statistics", "lrStatistics" }, { "translator_statistics", "lrStatistics" }, { "statistics", "lrStatistics" },
			{ "gui_settings", "lrSettings" }, { "translator_settings", "lrSettings" }, { "SettingOwnTimes", "lrSettings" },
			{ "validator", "lrSettings" },
			{ "helpPlayer", "lrHelp" }, { "translator_help", "lrHelp" }, { "gui_help", "lrHelp" }, { "translator_feedback", "lrHelp" },
			{ "translator_player", "lrPlayer" }, { "volume", "lrPlayer" },
			{ "language", "lrLanguage" },
			{ "translatorTerms", "lrTerms" }, { "gui_terms", "lrTerms" }, { "license", "lrTerms" },
			{ "register", "lrRegister" }, { "translator_register", "lrRegister" }, { "mouse_paste", "lrRegister" },
			{ "buy", "lrBuy" }, { "translator_buy", "lrBuy" }, { "subButtonChanger", "lrBuy" },
			{ "departments", "lrDepartment" }, { "translator_departments", "lrDepartment" },
			{ "translator_bg", "goExiting" },
			{ "translatorMenu", "MenuMain" }, { "gui_mainmenu", "MenuMain" }, { "gui_topbar", "MenuMain" },
		};

		/// <summary>
		/// InputField fields of settings, one validator each. The first gets the validator instance
		/// made with the other scripts; the other nine get new ones.
		/// </summary>
		static readonly string[] sTimeFields =
		{
			"txtTimingOwn1", "txtTimingOwn2", "txtTimingOwn3", "txtTimingOwn4", "txtTimingOwn5", "txtTimingOwn6",
			"txtTimingOwn7", "txtTimingOwn8", "txtTimingBegin", "txtTimingEnd"
		};

		public readonly GameObject goRoot = new GameObject("Main");
		public readonly Dictionary<string, GameObject> dLayers = new Dictionary<string, GameObject>();
		/// <summary>
		/// One instance per script type, read by Get. Fill adds the types it has to create for a
		/// field.
		/// </summary>
		readonly Dictionary<Type, Component> dInstances = new Dictionary<Type, Component>();
		readonly Dictionary<string, SimpleSQLManager> dDatabases = new Dictionary<string, SimpleSQLManager>();

		public Scene(Assembly asmScripts)
		{
			// DeclaredOnly keeps inherited fields out, so only GameObject fields declared on
			// MenuHandler itself become layers, each a child of goRoot named after its field.
			foreach (FieldInfo fi in typeof(MenuHandler).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (typeof(GameObject) == fi.FieldType)
				{
					dLayers[fi.Name] = Child(goRoot, fi.Name);
				}
			}
			// shown only when the program is quitting
			dLayers["goExiting"].SetActive(false);
			// After the filter below and the sort, dbUser comes first: the comparison
			// (typeof(dbUser) == b).CompareTo(typeof(dbUser) == a) gives -1 when a is dbUser, so
			// it sorts ahead. Every other pair compares equal, and List.Sort is not stable, so the
			// other types do not keep their GetTypes order.
			List<Type> lTypes = new List<Type>(asmScripts.GetTypes());
			// each tile has its own exiconhandler
			lTypes.RemoveAll(t => !typeof(MonoBehaviour).IsAssignableFrom(t) || t.IsAbstract || typeof(exiconhandler) == t);
			// dbUser first: the settings are loaded before the screens start
			lTypes.Sort((a, b) => (typeof(dbUser) == b).CompareTo(typeof(dbUser) == a));
			foreach (Type type in lTypes)
			{
				string sLayer;
				GameObject goParent = dLayerOf.TryGetValue(type.Name, out sLayer) ? dLayers[sLayer] : goRoot;
				dInstances[type] = Child(goParent, type.Name).AddComponent(type);
			}
			Get<btnSync>().gameObject.AddComponent<Toggle>();
			Get<buttonTextChanger>().gameObject.AddComponent<Toggle>();
			Get<toggleHider>().gameObject.AddComponent<Image>();

			List<Component> lComponents = new List<Component>(dInstances.Values);
			// The validator is wired by hand at the end. Left in, Fill would first give it
			// InputField and Text children of its own.
			lComponents.Remove(Get<validator>());
			exloader ex = Get<exloader>();
			List<downloadIconHandler> lTileIcons = new List<downloadIconHandler>();
			// Builds fifty tiles under exloader. exloader must declare public fields exButton1 to
			// exButton50, since GetField returns null for a missing one and SetValue on null
			// throws NullReferenceException.
			for (int i = 1; i <= 50; i++)
			{
				GameObject goButton = Child(ex.gameObject, "exButton" + i);
				goButton.AddComponent<Button>();
				lTileIcons.Add(goButton.AddComponent<downloadIconHandler>());
				exiconhandler eih = goButton.AddComponent<exiconhandler>();
				eih.btnPlay = Child(goButton, "exButton" + i + "Play").AddComponent<Button>();
				eih.btnAddFav = Child(goButton, "exButton" + i + "Fav").AddComponent<Button>();
				eih.btnRmFav = Child(goButton, "exButton" + i + "RmFav").AddComponent<Button>();
				Child(goButton, "ExLabel" + i).AddComponent<Text>();
				Child(goButton, "imgDownload" + i).AddComponent<Image>();
				Child(goButton, "exButtonPlayLabel" + i).AddComponent<Text>();
				Child(eih.btnAddFav.gameObject, "exButtonFavLabel" + i).AddComponent<Text>();
				Child(eih.btnRmFav.gameObject, "exButtonRmFavLabel" + i).AddComponent<Text>();
				Child(goButton, "imgHoverBorder" + i).AddComponent<Image>();
				typeof(exloader).GetField("exButton" + i).SetValue(ex, goButton.GetComponent<Button>());
			}
			for (int i = 1; i <= 15; i++)
			{
				Child(ex.gameObject, "exGroupL" + i).AddComponent<Toggle>();
				Child(ex.gameObject, "exGroupP" + i).AddComponent<Toggle>();
			}
			departments dep = Get<departments>();
			// Both templates are set before Fill, so Fill leaves these fields as they are.
			dep.goDepartment = Prefab(dep.gameObject, "goDepartment");
			dep.goDepartmentR = Prefab(dep.gameObject, "goDepartmentR");

			lComponents.AddRange(lTileIcons);
			foreach (Component c in lComponents)
			{
				Fill(c);
			}
			// a tile's download icon follows exloader, not the download-all button
			lTileIcons.ForEach(dih => dih.goButton = null);

			// shown only when a newer version is published
			Get<upgrade>().goUpdateIcon.SetActive(false);

			// one validator for each time field of settings
			settings set = Get<settings>();
			SettingOwnTimes sot = Get<SettingOwnTimes>();
			for (int i = 1; i <= 8; i++)
			{
				// Hands the eight tglTimingOwnN toggles that Fill made for settings to the
				// tglOwnTimeN fields of SettingOwnTimes, so both scripts hold the same Toggle
				// objects.
				typeof(SettingOwnTimes).GetField("tglOwnTime" + i).SetValue(sot, typeof(settings).GetField("tglTimingOwn" + i).GetValue(set));
			}
			for (int i = 0; i < sTimeFields.Length; i++)
			{
				// For i = 0 the existing validator, placed under lrSettings through dLayerOf, is
				// reused. For i = 1 to 9 new validators are added; they are not put in dInstances,
				// so Get<validator>() still returns the first one.
				validator val = 0 == i ? Get<validator>() : Child(dLayers["lrSettings"], "validator").AddComponent<validator>();
				val.ifTextField = (InputField)typeof(settings).GetField(sTimeFields[i]).GetValue(set);
				val.txtTime = val.ifTextField.textComponent;
				val.objSettings = set;
			}
		}

		/// <summary>
		/// Keys are the exact types made, so this throws KeyNotFoundException when no instance of
		/// exactly T exists, even if a derived one does.
		/// </summary>
		public T Get<T>() where T : Component
		{
			return (T)dInstances[typeof(T)];
		}

		static GameObject Child(GameObject goParent, string sName)
		{
			GameObject go = new GameObject(sName);
			go.transform.parent = goParent.transform;
			return go;
		}

		// a department list item: a Toggle with a child "Label"
		static GameObject Prefab(GameObject goParent, string sName)
		{
			GameObject go = Child(goParent, sName);
			go.AddComponent<Toggle>();
			Child(go, "Label").AddComponent<Text>();
			go.SetActive(false);
			return go;
		}

		/// <summary>
		/// Sets each still-null public field by its type, tested in this order: GameObject, Sprite,
		/// Transform, SimpleSQLManager, component from the assembly named UnityEngine, then any
		/// other component. A GameObject field named like a layer gets that layer itself; other
		/// GameObject fields get a new child. Because the Transform test runs before the
		/// UnityEngine test, a Transform field gets a child's own transform rather than an added
		/// component.
		/// </summary>
		void Fill(Component c)
		{
			foreach (FieldInfo fi in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (null != fi.GetValue(c))
				{
					continue;
				}
				Type type = fi.FieldType;
				if (typeof(GameObject) == type)
				{
					GameObject goLayer;
					fi.SetValue(c, dLayers.TryGetValue(fi.Name, out goLayer) ? goLayer : Child(c.gameObject, fi.Name));
				}
				else if (typeof(Sprite) == type)
				{
					// missing art: a blank picture named after the field
					fi.SetValue(c, new Sprite { name = fi.Name });
				}
				else if (typeof(Transform).IsAssignableFrom(type))
				{
					fi.SetValue(c, Child(c.gameObject, fi.Name).transform);
				}
				else if (typeof(SimpleSQLManager) == type)
				{
					// A dbSrt component gets the srt schema; every other component gets the user
					// schema.
					fi.SetValue(c, Database(c is dbSrt ? "srt" : "user"));
				}
				else if (typeof(Component).IsAssignableFrom(type) && "UnityEngine" == type.Assembly.GetName().Name)
				{
					// An InputField also gets a Text child as its textComponent, which the
					// validator wiring in the constructor reads.
					Component cUi = Child(c.gameObject, fi.Name).AddComponent(type);
					if (cUi is InputField)
					{
						((InputField)cUi).textComponent = Child(cUi.gameObject, "Text").AddComponent<Text>();
					}
					fi.SetValue(c, cUi);
				}
				else if (typeof(Component).IsAssignableFrom(type))
				{
					Component cOne;
					// A script type with no instance yet is created under this component and
					// registered, so later fields of that type share it.
					if (!dInstances.TryGetValue(type, out cOne))
					{
						cOne = dInstances[type] = Child(c.gameObject, fi.Name).AddComponent(type);
					}
					fi.SetValue(c, cOne);
				}
			}
		}

		SimpleSQLManager Database(string sSchema)
		{
			SimpleSQLManager db;
			if (!dDatabases.TryGetValue(sSchema, out db))
			{
				db = dDatabases[sSchema] = Child(goRoot, "db_" + sSchema).AddComponent<SimpleSQLManager>();
				// This is null when no resource of that name loads as a TextAsset.
				db.schemaFile = Resources.Load(sSchema) as TextAsset;
			}
			return db;
		}
	}
}
