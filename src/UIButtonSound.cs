/*
 * Plays a click sound through the assigned AudioSource whenever the sibling Button is clicked. It
 * hooks the handler in Awake and unhooks it in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIButtonSound : MonoBehaviour
{
    [SerializeField] private AudioClip clickClip;
    [SerializeField] private AudioSource uiAudioSource;
    [SerializeField] private float volume = 1.0f;

    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(PlaySound);
    }

    private void PlaySound()
    {
        if (clickClip != null && uiAudioSource != null)
        {
            // PlayOneShot lets rapid clicks overlap rather than cut each other off.
            uiAudioSource.PlayOneShot(clickClip, volume);
        }
    }

    private void OnDestroy()
    {
        if (_button != null) 
        {
            _button.onClick.RemoveListener(PlaySound);
        }
    }
}
