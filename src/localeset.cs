using UnityEngine.Networking;
using UnityEngine.Rendering;
using System.Runtime.InteropServices;


using UnityEngine;

public class localeset : MonoBehaviour
{
	/// <summary>
	/// Imports the Windows call returning the system default locale identifier.
	/// </summary>
	[DllImport("KERNEL32.DLL",EntryPoint = "GetSystemDefaultLCID")]
    private static extern int GetSystemDefaultLCID();

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
