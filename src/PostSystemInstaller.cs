/*
 * Registers the post system's services with Zenject as singletons, feeding them data from
 * PostSystemConfig. The meme array is passed as a shallow Array.Clone, and the weight and
 * coefficient dictionaries go through DictionaryUtils.CloneDict. Template data and the pattern
 * list come straight from the config asset. The two factories build meme slots by index and
 * templates on demand.
 */
using System.Linq;
using UnityEngine;
using Zenject;

public class PostSystemInstaller : MonoInstaller
{
    [SerializeField] private PostSystemConfig postSystemConfig;
    [SerializeField] private MemeTypesStylesConfig memeTypesStyles;
    public override void InstallBindings()
    {
        var allMemesCopy = postSystemConfig.AllMemes.Clone();
        var memeWeightsCopy = DictionaryUtils.CloneDict(postSystemConfig.InitialMemesWeights);
        var memeCoefsCopy = DictionaryUtils.CloneDict(postSystemConfig.MemeTypesCoefs);
        var patternCoefsCopy = DictionaryUtils.CloneDict(postSystemConfig.PatternsCoefs);

        //Config
        Container.Bind<MemeRepository>().AsSingle()
            .WithArguments(allMemesCopy, memeWeightsCopy);
        Container.Bind<CoefsRepository>().AsSingle().WithArguments(memeCoefsCopy, patternCoefsCopy);
        Container.Bind<MemeTypesStylesConfig>().FromInstance(memeTypesStyles).AsSingle();
        Container.Bind<PostSystem>().AsSingle();
        Container.Bind<TemplateDataRepository>().AsSingle().WithArguments(postSystemConfig.TempData);
        // The pattern list is the key set of the config's PatternsCoefs, read from the asset's
        // dictionary rather than the cloned one.
        Container.Bind<PatternRepository>().AsSingle()
            .WithArguments(postSystemConfig.PatternsCoefs.Keys.ToArray());
        //Counters
        Container.Bind<PatternCoefCounter>().AsSingle();
        Container.Bind<TemplatePointCounter>().AsSingle();
        //Factories
        Container.BindFactory<int, MemeSlot, MemeSlot.Factory>().AsSingle();
        Container.BindFactory<Template, Template.Factory>().AsSingle();
    }
}
