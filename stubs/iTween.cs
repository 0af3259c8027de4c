// Replacement of the iTween asset: MoveTo moves an object to the position that its hash names
// ("x", "y", "z"), over "time" seconds, in local space when "islocal" is true.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 from, to;
    private float time, elapsed;
    private bool isLocal;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.from = tween.to = tween.isLocal ? target.transform.localPosition : target.transform.position;
        if (args.ContainsKey("x")) tween.to.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) tween.to.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) tween.to.z = Convert.ToSingle(args["z"]);
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        var now = Vector3.Lerp(from, to, elapsed / time);
        if (isLocal) transform.localPosition = now;
        else transform.position = now;
        if (elapsed >= time) Destroy(this);
    }
}
