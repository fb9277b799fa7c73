/*
 * Static helpers that reshape a dictionary in place against a set of required keys, or copy it.
 * StrictRequiredKeys builds on EnsureRequiredKeys: it first adds any missing required key, then
 * deletes every key outside the set.
 */
using System.Collections.Generic;
using System.Linq;

public static class DictionaryUtils {
    public static void EnsureRequiredKeys<TKey, TValue>(
        IDictionary<TKey, TValue> dictionary, IEnumerable<TKey> reqKeys) {

        // Existing entries keep their values; only absent keys are added, each with
        // default(TValue), e.g. 0 for float.
        foreach (var key in reqKeys.ToArray()) {
            if (!dictionary.ContainsKey(key))
                dictionary[key] = default(TValue);
        }
    }

    public static void StrictRequiredKeys<TKey, TValue>(
    IDictionary<TKey, TValue> dictionary, IEnumerable<TKey> reqKeys) {

        HashSet<TKey> requiredKeys = new HashSet<TKey>(reqKeys);
        EnsureRequiredKeys(dictionary, reqKeys);

        // Keys are gathered first and removed afterwards, because removing inside the Keys loop
        // would change the collection being enumerated.
        var redundantKeys = new List<TKey>();
        foreach (var key in dictionary.Keys) {
            if (!requiredKeys.Contains(key))
                redundantKeys.Add(key);
        }

        foreach (var key in redundantKeys) {
            dictionary.Remove(key);
        }
    }

    public static IDictionary<TKey, TValue> CloneDict<TKey, TValue>(
    this IDictionary<TKey, TValue> clonedDict) {

        var clone = new Dictionary<TKey, TValue>();

        foreach (var kv in clonedDict)
            clone[kv.Key] = kv.Value;

        return clone;
    }
}
