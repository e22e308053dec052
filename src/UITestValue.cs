/*
 * Writes the slider's current value into a text label when called.
 */
using UnityEngine;
using UnityEngine.UI;
public class UITestValue : MonoBehaviour
{
    public Slider slider;
    public Text value;

    public void SliderChange()
    {
        value.text = "" + slider.value;
    }
}
