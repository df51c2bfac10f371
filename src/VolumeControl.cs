/*
 * Maps linear slider values to decibels on exposed mixer parameters: 1 gives 0 dB and 0.1 gives
 * -20 dB.
 */
using UnityEngine;
using UnityEngine.Audio;

public class VolumeControl : MonoBehaviour
{

    public AudioMixer mixer;

    public void setMusicVolume(float sliderValue)
    {
        mixer.SetFloat("MusicVol", Mathf.Log10(sliderValue) * 20);
    }
    
    public void setSFXVolume(float sliderValue)
    {
        mixer.SetFloat("SFXVol", Mathf.Log10(sliderValue) * 20);
    }

}
