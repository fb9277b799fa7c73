/*
 * Registers the player's services with Zenject: one input controller, one camera controller and
 * one player controller, the two config assets, the camera transform under the id Camera, and the
 * player, hand and camera interactor found in the scene.
 */
using Zenject;
using UnityEngine;

public class PlayerInstaller : MonoInstaller
{
    [SerializeField]
    private PlayerConfig playerConfig;
    [SerializeField]
    private CamConfig camConfig;
    [SerializeField]
    private Transform rotateTargetCam;
    [SerializeField]
    private Transform cam;

    public override void InstallBindings()
    {
        Container.Bind<InputController>().AsSingle();
        // Supplies the two Transforms that CamController's constructor takes.
        Container.Bind<CamController>().AsSingle().WithArguments(cam, rotateTargetCam);
        Container.Bind<PlayerController>().AsSingle();

        // Other classes can inject this camera transform by the id Camera.
        Container.Bind<Transform>().WithId("Camera").FromInstance(cam);

        Container.Bind<PlayerConfig>().FromInstance(playerConfig);
        Container.Bind<CamConfig>().FromInstance(camConfig);

        Container.Bind<Player>().FromComponentInHierarchy().AsSingle();

        Container.Bind<PlayerHand>().FromComponentInHierarchy().AsSingle();
        Container.Bind<CamInteractions.CamInteractor>().FromComponentInHierarchy().AsSingle();
    }
}
