// Stand-in for iTween, which no package registry serves: a small tween engine on the stand-in engine's
// simulated clock, with only the members the game calls. Each tween is a script on the tweened object
// and eases out quadratically; its last update lands on its end value.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutQuad }

    static readonly List<iTween> running = new List<iTween>();
    Hashtable args;
    string kind;
    float elapsed, time;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "value", new Vector3(Convert.ToSingle(args["from"]), 0, 0), new Vector3(Convert.ToSingle(args["to"]), 0, 0));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", target.transform.localScale, (Vector3)args["scale"]);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", target.transform.localPosition, target.transform.localPosition + (Vector3)args["amount"]);
    }

    public static void Stop()
    {
        foreach (iTween t in running.ToArray())
            t.End();
    }

    public static void StopByName(string name)
    {
        foreach (iTween t in running.FindAll(t => Equals(t.args["name"], name)))
            t.End();
    }

    static void Launch(GameObject target, Hashtable args, string kind, Vector3 from, Vector3 to)
    {
        iTween t = target.AddComponent<iTween>();
        t.args = args;
        t.kind = kind;
        t.from = from;
        t.to = to;
        t.time = args["time"] == null ? 1 : Convert.ToSingle(args["time"]);
        running.Add(t);
    }

    void Update()
    {
        elapsed = Math.Min(elapsed + Time.deltaTime, time);
        float left = 1 - elapsed / time;
        // Every tween here eases out quadratically and reads only time, from, to, scale, amount,
        // name and the callback keys. Other keys such as easetype or delay are ignored, whereas
        // iTween applies the easetype and delay given in the hash.
        Vector3 v = elapsed >= time ? to : from + (to - from) * (1 - left * left);
        if (kind == "scale")
            transform.localScale = v;
        else if (kind == "move")
            transform.localPosition = v;
        else if (args["onupdate"] != null)
            Target("onupdatetarget").SendMessage((string)args["onupdate"], v.x);
        if (elapsed < time)
            return;
        End();
        if (args["oncomplete"] != null)
            Target("oncompletetarget").SendMessage((string)args["oncomplete"]);
    }

    GameObject Target(string key) => args[key] as GameObject ?? gameObject;

    void End()
    {
        running.Remove(this);
        Destroy(this);
    }
}
