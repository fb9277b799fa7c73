/*
 * Binds one shared statistics repository and creates the three collectors eagerly, so each one
 * subscribes to its source and writes into that repository from the start.
 */
using Zenject;

public sealed class StatisticInstaller : MonoInstaller {

    public override void InstallBindings() {
        Container.Bind<StatisticRepository>().AsSingle();

        Container.Bind<StoreStatisticCollector>().AsSingle().NonLazy();
        Container.Bind<QuotaStatisticCollector>().AsSingle().NonLazy();
        Container.Bind<MoneyStatisticCollector>().AsSingle().NonLazy();
    }
}
