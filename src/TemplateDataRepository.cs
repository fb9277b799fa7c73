/*
 * Groups template data by templateType when constructed and returns a random entry of a requested
 * type. Types are looked up in a dictionary of lists built once in the constructor.
 */
using System.Collections.Generic;
using Zenject;

public class TemplateDataRepository
{
    private Dictionary<TemplateType, List<TemplateData>> _templateData;

    [Inject]
    public TemplateDataRepository(TemplateData[] data)
    {
        _templateData = new Dictionary<TemplateType, List<TemplateData>>();
        foreach (var templateData in data)
        {
            // A list is created the first time a type appears, and entries keep their input order.
            if (!_templateData.ContainsKey(templateData.templateType))
            {
                _templateData[templateData.templateType] = new List<TemplateData>();
            }

            _templateData[templateData.templateType].Add(templateData);
        }
    }

    public TemplateData GetRandom(TemplateType type)
    {
        if (_templateData.TryGetValue(type, out var templates) && templates != null)
        {
            // Random.Range with int bounds excludes the maximum, so the index is always within the
            // list.
            return templates[UnityEngine.Random.Range(0, templates.Count)];
        }

        // Returns null when no data of that type was given.
        return null;
    }
}
