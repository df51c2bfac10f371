using UnityEngine;
using UnityEngine.UI;

public class EnergybarScript : MonoBehaviour
{
    public Slider slider;
    
    // Sets the max. value of the slider
    public void setMaxEnergy(float energy)
    {
        slider.maxValue = energy;
    }
    
    // Sets the value of the slider
    public void setEnergy(float energy)
    {
        slider.value = energy;

    }
}
