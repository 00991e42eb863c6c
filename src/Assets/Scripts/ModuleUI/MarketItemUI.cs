/*
 * Shows one market entry: InitItem writes the name, level and cost and wires the button to a
 * caller's click callback, and SetContactBackgroundColor switches the background between two fixed
 * colors for the selected and unselected state. OnEnable disables the component when any
 * serialized reference is missing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MarketItemUI : MonoBehaviour
{
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Text _costText;
    [SerializeField]
    private Text _itemNameText;

    [SerializeField]
    private Image _backgroundImage;
    [SerializeField]
    private Button _thisItemButton;

    private static Color32 _selectedContactColor = new Color32(241, 189, 000, 255);
    private static Color32 _unselectedContactColor = new Color32(165, 239, 237, 255);

    void OnEnable()
    {
        if (!_levelText)
        {
            Debug.Log("_levelText is not set.");
            enabled = false;
        }
        if (!_costText)
        {
            Debug.Log("_costText is not set.");
            enabled = false;
        }
        if (!_itemNameText)
        {
            Debug.Log("_itemNameText is not set.");
            enabled = false;
        }
        if (!_backgroundImage)
        {
            Debug.Log("_backgroundImage is not set.");
            enabled = false;
        }
        if (!_thisItemButton)
        {
            Debug.Log("_thisItemButton is not set.");
            enabled = false;
        }
    }

    internal void InitItem(Action actionForItemClick, string itemName, int cost, string levelOfItem)
    {
        // Each call adds another listener without removing earlier ones, so calling InitItem twice
        // on one row makes a click run both callbacks.
        _thisItemButton.onClick.AddListener(()=>
        {
            actionForItemClick();
        });

        _levelText.text = levelOfItem;
        // Cost is printed with a currency suffix, e.g. 250 becomes "250 кр.".
        _costText.text = cost + " кр.";
        _itemNameText.text = itemName;
    }

    internal void SetContactBackgroundColor(bool isCurrentSelectedContact)
    {
        if (isCurrentSelectedContact)
        {
            _backgroundImage.color = _selectedContactColor;
        }
        else
        {
            _backgroundImage.color = _unselectedContactColor;
        }
    }
}
