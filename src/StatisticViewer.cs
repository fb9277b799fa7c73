/*
 * Shows each statistic in its assigned text field and updates it whenever a repository value is
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

public sealed class StatisticViewer : SerializedMonoBehaviour {
    [SerializeField] private Dictionary<StatisticKeys, TMP_Text> statisticOutputs;

    private void Awake() {
        // Every StatisticKeys value must have an output assigned, or Awake throws, so the lookup
        // by event key finds a field.
        if (!((StatisticKeys[])Enum.GetValues(typeof(StatisticKeys)))
            .All(key => statisticOutputs.ContainsKey(key)))
            throw new Exception("установи все ключи статистики пидорр");
    }

    [Inject]
    private void Construct(StatisticRepository statisticRepository) {
        // All outputs start as dashes. Only replacements of existing keys update them, and a value
        // of 0 shows dashes again.
        foreach (var output in statisticOutputs.Values)
            output.text = "----";

        statisticRepository.statistic.ObserveReplace()
            .Subscribe((replaceEvent) => {
                statisticOutputs[replaceEvent.Key]
                    .SetText(replaceEvent.NewValue != 0
                    ? NumberFormatUtils.Format(replaceEvent.NewValue) : "----");
            })
            .AddTo(this);
    }
}
