// A small working replacement of the LeanTween tweening library, which no registry serves: only what src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A running move: from where the object was to a point or a followed transform.</summary>
public class LTDescr
{
    internal GameObject Target;
    internal Vector3 From;
    internal Vector3 To;
    internal Transform ToTransform;
    internal float Duration;
    internal float Passed;
    internal Action OnComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        OnComplete = onComplete;
        return this;
    }
}

/// <summary>Moves objects over seconds of game time, a step each frame from the Update of an object of its own.</summary>
public class LeanTween : MonoBehaviour
{
    static LeanTween _runner;
    static readonly List<LTDescr> _tweens = new List<LTDescr>();

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr { Target = gameObject, To = to, Duration = time });
    }

    public static LTDescr move(GameObject gameObject, Transform to, float time)
    {
        return Add(new LTDescr { Target = gameObject, ToTransform = to, Duration = time });
    }

    static LTDescr Add(LTDescr tween)
    {
        if (_runner == null)
        {
            // The runner went with the last scene, and its tweens with it.
            _tweens.Clear();
            _runner = new GameObject("LeanTween").AddComponent<LeanTween>();
        }
        tween.From = tween.Target.transform.position;
        _tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in _tweens.ToArray())
        {
            if (tween.Target == null)
            {
                _tweens.Remove(tween);
                continue;
            }
            var to = tween.ToTransform != null ? tween.ToTransform.position : tween.To;
            tween.Passed += Time.deltaTime;
            if (tween.Passed < tween.Duration)
            {
                tween.Target.transform.position = Vector3.Lerp(tween.From, to, tween.Passed / tween.Duration);
                continue;
            }
            tween.Target.transform.position = to;
            _tweens.Remove(tween);
            tween.OnComplete?.Invoke();
        }
    }
}

/// <summary>LeanTest's state, as src/LeanTester reads it; no tests are registered with this replacement.</summary>
public static class LeanTest
{
    public static bool testsFinished;

    public static string formatB(string str) => "<b>" + str + "</b>";

    public static void overview()
    {
        Debug.Log(formatB("Overview:") + " tests finished: " + testsFinished);
    }
}
