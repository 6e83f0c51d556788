/*
 * Keeps three sliders in sync with the exposed AudioMixer parameters and saves the values in
 * PlayerPrefs. Start copies the saved values into the sliders and pushes them to the mixer, and
 * each setter writes both the mixer and PlayerPrefs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MixerController : MonoBehaviour
{
    [SerializeField]
    private AudioMixer myAudioMixer;
    [SerializeField]
    private Slider MasterSlider;
    [SerializeField]
    private Slider MusicSlider;
    [SerializeField]
    private Slider SFXSlider;

    public void Start()
    {
        if (PlayerPrefs.HasKey("masterVolume"))
        {
            MasterSlider.value = PlayerPrefs.GetFloat("masterVolume");
            SetMasterVolume();
        }
        else
        {
            // With no saved key, the slider's current value is applied and saved.
            SetMasterVolume();
        }

        if (PlayerPrefs.HasKey("musicVolume"))
        {
            MusicSlider.value = PlayerPrefs.GetFloat("musicVolume");
            SetMusicVolume();
        }
        else
        {
            SetMusicVolume();
        }

        if (PlayerPrefs.HasKey("sfxVolume"))
        {
            SFXSlider.value = PlayerPrefs.GetFloat("sfxVolume");
            SetSFXVolume();
        }
        else
        {
            SetSFXVolume();
        }
    }

    public void SetMasterVolume()
    {
        // The slider value is passed to the mixer unchanged, so the slider range must match the
        // parameter's range.
        myAudioMixer.SetFloat("MasterVolume", MasterSlider.value);
        PlayerPrefs.SetFloat("masterVolume", MasterSlider.value);
    }
    public void SetMusicVolume()
    {
        myAudioMixer.SetFloat("MusicVolume", MusicSlider.value);
        PlayerPrefs.SetFloat("musicVolume", MusicSlider.value);
    }
    public void SetSFXVolume()
    {
        myAudioMixer.SetFloat("SFXVolume", SFXSlider.value);
        PlayerPrefs.SetFloat("sfxVolume", SFXSlider.value);
    }
}
