using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


/// <summary>
/// Loads localised texts from Resources/Sentences and looks them up by alias through the static
/// Txt.
/// </summary>
public class parser : MonoBehaviour
{
    //the malformed csv file
    private static string alltext;
    private static string[] sentences;
    private static string[] rowparts;
    private static TextAsset txtfile;
    private static Dictionary<string, string> myDict;
    private static int iPrevlanguage;
    private static int selectedLanguage;
    private static Boolean binitialized;

    public static void WriteDefines()
    {
        // Relative path, so the file lands in the process working directory; an existing file is
        // left untouched.
        string path = "defines.h";

        if (File.Exists(path))
        {
            Debug.Log(path + " already exists.");
            return;
        }

        StreamWriter writer = File.CreateText(path);

        writer.WriteLine("This is my file.");
        writer.WriteLine("I can write ints {0} or floats {1}, and so on.", 1, 4.2);

        writer.Close();
    }




    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //do nothing
    }

    private static void Parse()
    {
        string line;

        selectedLanguage = globals.iSettingsLanguage;

        // Language numbers map to resource files; any other value falls back to English and logs
        // the value.
        if (1 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/fi") as TextAsset; //Contains the malformed csv file
        }
        else if (2 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/en") as TextAsset; //Contains the malformed csv file
        }
        else if (3 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/fisv") as TextAsset; //Contains the malformed csv file
        }
        else if (4 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/ru") as TextAsset; //Contains the malformed csv file
        }
        else if (5 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/da") as TextAsset; //Contains the malformed csv file
        }
        else if (6 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/et") as TextAsset; //Contains the malformed csv file
        }
        else if (7 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/svsv") as TextAsset; //Contains the malformed csv file
        }
        else if (8 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/no") as TextAsset; //Contains the malformed csv file
        }
        else if (9 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/pl") as TextAsset; //Contains the malformed csv file
        }
        else if (10 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/de") as TextAsset; //Contains the malformed csv file
        }
        else if (11 == selectedLanguage)
        {
            txtfile = Resources.Load("Sentences/es") as TextAsset; //Contains the malformed csv file
        }
        else
        {
            txtfile = Resources.Load("Sentences/en") as TextAsset; //Contains the malformed csv file
            Debug.Log("NOTE: Variable globals.iSettingsLanguage has incorrect value (" + globals.iSettingsLanguage + ").");
        }
        

        alltext = txtfile.text;

        // Quoted separators collapse to '¤' before remaining quotes are stripped, e.g. "_OK",
        // "Okay", "x" becomes _OK¤Okay¤x. Text containing '¤' or a quote followed by a comma
        // splits wrongly.
        alltext = alltext.Replace("\r", "");
        alltext = alltext.Replace("\",\"", "¤");
        alltext = alltext.Replace("\", \"", "¤");
        alltext = alltext.Replace("\", ", "¤");
        alltext = alltext.Replace("\",", "¤");
        alltext = alltext.Replace("\"", "");

        //csv file is then split by the newline character ensuring that a new entry will appear where every line is.  
        sentences = alltext.Split(new[] { "\n" }, StringSplitOptions.None);

        myDict = new Dictionary<string, string>();

        //Each line is then split by the separator character; rows that do not have exactly three parts are reported in the Unity console with their row number and skipped
        var end = sentences.Length;

        if (0 == end)
        {
            Debug.Log("File Parse failed");
            return;
        }
        // Counts from 1 so logged row numbers match the file.
        for (int i1 = 1; i1 <= end; i1++)
        {
            rowparts = sentences[i1 - 1].Split(new[] { "¤" }, StringSplitOptions.None);
            // Each row needs exactly three parts: alias, text and a third column that is not used.
            // A trailing newline leaves an empty last row, which is logged and skipped.
            if (rowparts.Length != 3)
            {
                Debug.LogError("Row parse failed:" + sentences[i1 - 1] + ":row:" + i1);
                continue;
            }

            // With duplicate aliases the first row wins.
            if (myDict.ContainsKey(rowparts[0]))
            {
                Debug.LogError("THE SAME ALIAS USED TWICE IN TXT FILE (SKIPPED): " + rowparts[0]);
                continue;
            }
            line = rowparts[1];
            // A literal backslash-n sequence in the text becomes a line break.
            line = line.Replace("\\n", Environment.NewLine);
            myDict.Add(rowparts[0], line);
        }

    }

    public static String Txt(String alias)
    {
        // Parses lazily on first use and again whenever the language setting changes.
        if ((!binitialized) || (iPrevlanguage != globals.iSettingsLanguage))
        {
            Parse();
            binitialized = true;
            iPrevlanguage = globals.iSettingsLanguage;
        }
        // A missing alias returns a visible marker string instead of throwing.
        if (!myDict.ContainsKey(alias))
        {
            Debug.LogError("ALIAS NOT FOUND: " + alias);
            return "ALIAS NOT FOUND: " + alias;
        }
        return myDict[alias];
    }
}
