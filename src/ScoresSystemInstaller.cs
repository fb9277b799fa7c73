/*
 * Registers the inspector-assigned quota config and one shared QuotaManager. ScoresConverter is
 * created eagerly, so its subscription exists even if nothing asks for it.
 */
using UnityEngine;
using Zenject;

public sealed class ScoresSystemInstaller : MonoInstaller {
    [SerializeField] private QuotaConfig quotaConfig;

    public override void InstallBindings() {
        Container.Bind<QuotaConfig>().FromInstance(quotaConfig).AsSingle();
        Container.Bind<QuotaManager>().AsSingle();
        Container.Bind<ScoresConverter>().AsSingle().NonLazy();
    }
}
