/*
 * Draws a bar with a label from a current and a maximum value, with an optional pulsing animation
 * on the bar's green channel. SetNewValue formats the label in one of four ways and sets the fill
 * to current over max. SetActive shows or hides the three graphics without deactivating the
 * GameObject, so Update keeps running. OnEnable disables the component when any graphic is
 * missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    /// <SerializeField>
    [SerializeField]
    internal Image BackgroundImage;
    [SerializeField]
    internal Image ProgressImage;
    [SerializeField]
    internal Text LabelValue;
    [SerializeField]
    internal bool ProgressBarWithAnimation;
    /// <summary>
    /// Green change per frame; with the default colors the sweep spans 30/255 of green, about 118
    /// frames each way.
    /// </summary>
    private const float ANIMATION_COLOR_SPEED = 0.001f;
    [SerializeField]
    internal Color StartAnimationColor = new Color(25f / 255f, 164f / 255f, 137f / 255f);
    [SerializeField]
    internal Color TopAnimationColor = new Color(25f / 255f, 194f / 255f, 137f / 255f);
    /// <summary>
    /// Direction of the green animation: rising toward TopAnimationColor when true, falling toward
    /// StartAnimationColor when false.
    /// </summary>
    bool AnimationToTop = true;
    /// </SerializeField>
    public bool GetActive { get; set; }

    void OnEnable()
    {
        if (!BackgroundImage)
        {
            Debug.Log("BackgroundImage is not set.");
            enabled = false;
        }
        if (!ProgressImage)
        {
            Debug.Log("ProgressImage is not set.");
            enabled = false;
        }
        if (!LabelValue)
        {
            Debug.Log("LabelValue is not set.");
            enabled = false;
        }
    }

    public void SetActive(bool newActive)
    {
        GetActive = newActive;
        BackgroundImage.enabled = newActive;
        ProgressImage.enabled = newActive;
        LabelValue.enabled = newActive;
    }

    public void SetNewValue(double maxValue, double currentValue, bool printDelta = false, bool printOnlyCurrentValue = false, string titleName = "")
    {
        // Doubles are narrowed to float before formatting.
        SetNewValueText((float)maxValue, (float)currentValue, printDelta, printOnlyCurrentValue, titleName);
    }

    public void SetBarColor(Color newColor)
    {
        ProgressImage.color = newColor;
    }

    private void SetNewValueText(float maxValue, float currentValue, bool printDelta, bool printOnlyCurrentValue, string titleName = "")
    {
        // With max 200 and current 50: delta with only the current value gives "150", delta alone
        // gives "150 / 200", only the current value gives "50", otherwise "50 / 200"; titleName is
        // prefixed in all four.
        LabelValue.text = titleName + (printDelta
                                 ? (printOnlyCurrentValue
                                        ? (maxValue - currentValue).ToString()
                                        : (maxValue - currentValue) + " / " + maxValue)
                                 : (printOnlyCurrentValue ? currentValue.ToString() : currentValue + " / " + maxValue));

        // Equal values set a full bar directly; this also covers 0 of 0, where the division would
        // give NaN.
        if (currentValue == maxValue)
        {
            ProgressImage.fillAmount = 1;
        }
        else
        {
            // The *100 and /100 cancel, giving current over max, e.g. 50 of 200 fills 0.25.
            ProgressImage.fillAmount = currentValue*100/maxValue/100;
        }
    }

    void Update()
    {
        if (ProgressBarWithAnimation)
        {
            if (AnimationToTop)
            {
                ProgressImage.color = new Color(ProgressImage.color.r, ProgressImage.color.g + ANIMATION_COLOR_SPEED,
                                             ProgressImage.color.b, ProgressImage.color.a);
                // Only green is compared and changed, so red, blue and alpha keep whatever
                // SetBarColor last set.
                if (ProgressImage.color.g >= TopAnimationColor.g)
                {
                    AnimationToTop = false;
                }
            }
            else
            {
                ProgressImage.color = new Color(ProgressImage.color.r, ProgressImage.color.g - ANIMATION_COLOR_SPEED,
                                             ProgressImage.color.b, ProgressImage.color.a);
                if (ProgressImage.color.g <= StartAnimationColor.g)
                {
                    AnimationToTop = true;
                }
            }
        }
    }
}
