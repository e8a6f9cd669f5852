/*
 * Declares four entry points of a native plugin; SparkleBubbles calls only NotifyFi and prints its
 * integer result to the Unity console.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class notify : MonoBehaviour
{
    [DllImport("plugintest")]
    private static extern int FooPluginFunction();
    [DllImport("plugintest")]
    private static extern int NotifyFi();
    [DllImport("plugintest")]
    private static extern int NotifySe();
    [DllImport("plugintest")]
    private static extern int NotifyEn();

    public void SparkleBubbles()
    {
        MonoBehaviour.print(NotifyFi());
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
