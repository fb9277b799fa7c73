// Stand-in for Cinemachine (Unity.Cinemachine): virtual cameras whose blend finishes the frame after enabling.
using UnityEngine;
using UnityEngine.Events;

namespace Unity.Cinemachine
{
    public interface ICinemachineCamera
    {
    }

    public interface ICinemachineMixer : ICinemachineCamera
    {
    }

    public static class CinemachineCore
    {
        private sealed class Brain : ICinemachineMixer
        {
        }

        internal static readonly ICinemachineMixer Mixer = new Brain();

        static CinemachineCore() => PlayerLoop.OnReset += () => BlendFinishedEvent.RemoveAllListeners();

        public static UnityEvent<ICinemachineMixer, ICinemachineCamera> BlendFinishedEvent { get; } = new();
    }

    public class CinemachineCamera : MonoBehaviour, ICinemachineCamera
    {
        private int _enabledFrame = -1;

        private void OnEnable() => _enabledFrame = Time.frameCount;

        private void OnDisable() => _enabledFrame = -1;

        private void Update()
        {
            if (_enabledFrame < 0 || Time.frameCount <= _enabledFrame) return;
            _enabledFrame = -1;
            // Real Cinemachine raises this from the brain when a blend ends, not from each camera
            // after enabling.
            CinemachineCore.BlendFinishedEvent.Invoke(CinemachineCore.Mixer, this);
        }
    }
}
