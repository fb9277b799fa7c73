/*
 * Binds the one MonologuesSystem found in the scene hierarchy so other classes can inject it.
 */
using UnityEngine;
using Zenject;

public sealed class MonologueSystemInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<MonologuesSystem>().FromComponentInHierarchy().AsSingle();
	}
}
