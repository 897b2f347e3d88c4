// Stand-in for the iTween plug-in: not iTween, only the camera fade that GameManager calls. Nothing is
// drawn; a fade keeps its delay and time on scaled time and sends its callbacks by SendMessage.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad }

    Hashtable args;
    float elapsed;
    bool begun, done;

    public static GameObject CameraFadeAdd()
    {
        return Engine.objects.FirstOrDefault(o => o.name == "iTween Camera Fade") ?? new GameObject("iTween Camera Fade");
    }

    public static void CameraFadeTo(Hashtable args)
    {
        GameObject fade = CameraFadeAdd();
        // A new fade stops the one running on the same object.
        fade.components.RemoveAll(c => c is iTween);
        fade.AddComponent<iTween>().args = args;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float delay = Convert.ToSingle(args["delay"]);
        if (done || elapsed < delay)
        {
            return;
        }
        if (!begun)
        {
            begun = true;
            Callback("onstart");
        }
        Callback("onupdate");
        if (elapsed >= delay + Convert.ToSingle(args["time"]))
        {
            done = true;
            Callback("oncomplete");
        }
    }

    void Callback(string name)
    {
        if (args[name] is string method)
        {
            ((args[name + "target"] as GameObject) ?? gameObject).SendMessage(method, args[name + "params"]);
        }
    }
}
