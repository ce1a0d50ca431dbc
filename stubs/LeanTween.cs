// Stand-in for the LeanTween tween library, a Unity asset that no registry serves: only the
// members the game's scripts call. Tweens move linearly and advance once a frame, in the Update phase.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = new LTDescr { from = from, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    // Moves each tween by Time.deltaTime; it gives `to` exactly when its time is reached, then is dropped.
    internal static void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            tween.elapsed += Time.deltaTime;
            bool done = tween.elapsed >= tween.time;
            tween.onUpdate?.Invoke(done ? tween.to : tween.from + (tween.to - tween.from) * tween.elapsed / tween.time);
            if (done) tweens.Remove(tween);
        }
    }
}

public class LTDescr
{
    internal float from, to, time, elapsed;
    internal Action<float> onUpdate;

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }
}
