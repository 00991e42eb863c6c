/*
 * Shows the description text of the static-data item named by ObjectName, adding a line that says
 * whether it is external or internal equipment. Rebuilds are lazy: setting NeedUpdate makes the
 * next Update call UpdateTab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

internal class DescriptionTabUI : TabUI
{
    [SerializeField]
    private Text _descriptionText;

    internal string ObjectName = string.Empty;

    public override FastUIType TabType => FastUIType.InfoDescription;

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        base.InitTab(tabTitleButton);

        // Forces the first rebuild at once, so the tab has content as soon as it is initialised.
        NeedUpdate = true;
        UpdateTab();
    }

    public override void UpdateTab()
    {
        if (NeedUpdate)
        {
            // Clearing the flag before rebuilding means one request causes one rebuild, even
            // though Update polls every frame.
            NeedUpdate = false;

            var item = SqlAdapter.StaticValues.GetItemFromStaticData(ObjectName);
            if (item == null)
            {
                Debug.LogError("Предмет не найден.");
                _descriptionText.text = "Информация не найдена.";
            }
            else
            {
                _descriptionText.text = TextHelper.GetInfoTextByItem(item, true);
                // At most one of the two equipment lines is appended. An item matching neither
                // test gets no extra line.
                if (SqlAdapter.StaticValues.IsExternalEquipment(item.Group))
                {
                    _descriptionText.text += "\n" + TextHelper.GetParameterTextForInfoPanel(InfoParameterType.IsExternalEquipment);
                }
                else if (SqlAdapter.StaticValues.IsInternalEquipment(item.Group))
                {
                    _descriptionText.text += "\n" + TextHelper.GetParameterTextForInfoPanel(InfoParameterType.IsInternalEquipment);
                }
            }
        }
    }

    private void Update()
    {
        if (NeedUpdate)
            UpdateTab();
    }

}
