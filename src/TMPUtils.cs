/*
 * Animates a TMP label's number from its current text to a target, using a coroutine on that
 * label, and reports completion through the returned subject. A static map tracks one coroutine
 * per label. Starting a new change stops the running one, and a coroutine that finishes removes
 * its own entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;

public static class TMPUtils {
    private static readonly Dictionary<TMP_Text, Coroutine> changeCoroutines = new Dictionary<TMP_Text, Coroutine>();

    public static Subject<Unit> SetNumberSmoothly(this TMP_Text label, float to, float time,
    Func<string, string> initialFormation = null, Func<float, string> formatRules = null) {
        // A stopped coroutine never reaches its end, so its subject never signals.
        if (changeCoroutines.TryGetValue(label, out var runningCoroutine)) {
            label.StopCoroutine(runningCoroutine);
            changeCoroutines.Remove(label);
        }

        var subject = new Subject<Unit>();
        string initialText = initialFormation != null
            ? initialFormation(label.text)
            : label.text;
        // The parse uses the current culture; if it fails, from stays 0.
        float.TryParse(initialText, out float from);
        changeCoroutines[label] = label.StartCoroutine(RunSmoothNumberChanging(label, from, to, time, formatRules, subject));
        return subject;
    }

    public static IEnumerator RunSmoothNumberChanging(TMP_Text label, float from, float to, float time,
        Func<float, string> formatRules, Subject<Unit> OnEnd) {
        string FormatValueUsingRules(float value) {
            return formatRules is not null ? formatRules(value) : value.ToString();
        }

        float t = 0;
        // Each frame adds deltaTime and lerps; the clamp stops the last frame from overshooting
        // past to.
        while (t < time) {
            yield return null;
            t += Time.deltaTime;
            label.SetText(FormatValueUsingRules(Mathf.Lerp(from, to, Mathf.Clamp01(t / time))));
        }

        label.SetText(FormatValueUsingRules(to));

        changeCoroutines.Remove(label);

        // Waits one more frame after the final text, then signals once, completes and disposes the
        // subject.
        yield return null;

        OnEnd.OnNext(Unit.Default);
        OnEnd.OnCompleted();
        OnEnd.Dispose();
    }
}
