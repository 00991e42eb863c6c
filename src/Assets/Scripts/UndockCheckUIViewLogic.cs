using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно результатов проверки корабля перед выходом из дока.
/// </summary>
internal class UndockCheckUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private Text _checkListText;

    [SerializeField]
    private Button _undockButton;

    /// <summary>
    /// Непройденные проверки и предупреждения (проверка клиента или ответ сервера UnDockBad).
    /// </summary>
    internal static List<UndockCheck> UndockCheckList = new List<UndockCheck>();

    /// <summary>
    /// A missing reference disables the component, so Update never reads a null field.
    /// </summary>
    private void OnEnable()
    {
        if (!_checkListText)
        {
            Debug.Log("_checkListText is not set.");
            enabled = false;
        }
        if (!_undockButton)
        {
            Debug.Log("_undockButton is not set.");
            enabled = false;
        }
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            // The flag is cleared first, so each request causes one rebuild.
            NeedUpdate = false;
            // Entries with null or empty text are dropped, so the list shows no blank lines.
            _checkListText.text = string.Join("\n", UndockCheckList
                .Select(TextHelper.GetUndockCheckTextByTypeAndState)
                .Where(text => !string.IsNullOrEmpty(text)));
            // С одними предупреждениями выйти из дока можно.
            _undockButton.gameObject.SetActive(UndockCheckList.All(item => item.CheckIsOk));
        }
    }

    /// <summary>
    /// The button may be hidden, but the rule is checked again here. Any failed check blocks
    /// undocking; warnings alone do not.
    /// </summary>
    public void Undock()
    {
        if (UndockCheckList.All(item => item.CheckIsOk))
        {
            MainObjectScript.UpdateUndockInfo();
        }
    }
}
