/*
 * Variant of ProgressBar that splits the label into separate title, current value and " / max"
 * texts, and can tint both the bar and the value text with an ok or error color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarWithIcon : ProgressBar
{
    [SerializeField]
    private Text _maxValueText;
    [SerializeField]
    private Text _titleValueText;

    [SerializeField] private Color _okColor = Color.green;
    [SerializeField] private Color _errorColor = Color.red;

    internal void SetNewValueText(float maxValue, float currentValue, string titleName = "")
    {
        _titleValueText.text = titleName;
        LabelValue.text = currentValue.ToString();
        _maxValueText.text = " / " + maxValue;

        // Same fill rule as the base: equal values fill fully, otherwise current over max.
        if (currentValue == maxValue)
        {
            ProgressImage.fillAmount = 1;
        }
        else
        {
            ProgressImage.fillAmount = currentValue * 100 / maxValue / 100;
        }
    }

    internal void SetIsErrorColor(bool isError)
    {
        ProgressImage.color = isError ? _errorColor : _okColor;
        LabelValue.color = isError ? _errorColor : _okColor;
    }
}
