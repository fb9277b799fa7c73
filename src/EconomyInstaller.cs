/*
 * Registers the single shared money bank, the inspector-assigned slot config asset, and the
 * scene's Store component for injection.
 */
using UnityEngine;
using Zenject;

public sealed class EconomyInstaller : MonoInstaller
{
    [SerializeField]
	private StoreSlotsConfig _storeSlotsConfig;
    
    public override void InstallBindings()
    {
		Container.Bind<MoneyBank>().AsSingle();
		Container.Bind<StoreSlotsConfig>().FromInstance(_storeSlotsConfig).AsSingle();
		Container.Bind<Store>().FromComponentInHierarchy().AsSingle();
    }
}
