/*
 * Drives a simulated loading screen: each frame it redraws a 0 to 100 progress bar from a private
 * counter and advances that counter toward a cap chosen by the externally set LoadingState stage.
 * Type picks the label prefix and the stage caps. When the counter reaches 100 it switches views
 * through ViewGlobalController, choosing by Type and, for login, by whether the current character
 * is in a station; a login into a station also asks the server for station events. Both the stage
 * and the counter are then reset to 0 so the next loading starts from an empty bar.
 */
using UnityEngine;
using UnityEngine.UI;

internal class LoadingUI : BaseUIViewLogic
{
    /// <SerializeField>
    [SerializeField]
    internal ProgressBar LoadingProgressBar;
    [SerializeField]
    internal Text HintText;
    /// </SerializeField>
    /// <Variables>
    internal LoadingType Type = LoadingType.LoginCharacter;
    /// <summary>
    /// Stage number set by other code; stage 0 or any value without a case leaves the counter
    /// unchanged.
    /// </summary>
    internal int LoadingState;
    /// <summary>
    /// Value shown on the bar, from 0 to 100; it only grows until the completion reset.
    /// </summary>
    private int _loadingStateForProgressBar;
    /// </Variables>

    internal enum LoadingType
    {
        LoginCharacter,
        Docking
    }

    void OnEnable()
    {
        // Any missing reference disables the component, which keeps Update from using a null
        // field.
        if (!LoadingProgressBar)
        {
            Debug.Log("LoadingProgressBar is not set.");
            enabled = false;
        }
        if (!HintText)
        {
            Debug.Log("HintText is not set.");
            enabled = false;
        }
    }
    void Update()
    {
        switch (Type)
        {
            case LoadingType.LoginCharacter:
                // Max is 100 and only the current value is printed, so the label reads the prefix
                // followed by the counter, e.g. the prefix and "42", with a fill of 0.42.
                LoadingProgressBar.SetNewValue(100, _loadingStateForProgressBar, false, true, "Пробуждение ");
                break;
            case LoadingType.Docking:
                LoadingProgressBar.SetNewValue(100, _loadingStateForProgressBar, false, true, "Запрос и стыковка ");
                break;
        }
        if (NeedUpdate)
        {
            // The flag is cleared first, so one request shows exactly one random hint instead of a
            // new one every frame.
            NeedUpdate = false;
            HintText.text = TextHelper.GetRandomHintForLoading();
        }
        // При входе и игрока под нашим контролем имитируем процесс пробуждения персонажа.
        if (Type == LoadingType.LoginCharacter)
        {
            // Исспольщуем конечный автомат для заполнения шкалы.
            // Комментарий: Цикл не используем, чтобы код не зависел от кадров
            switch (LoadingState)
            {
                // Each stage allows one step per frame up to its cap: 10, 55, 60, 65, 70, 75, 80,
                // 90, then 100 at stage 9. A value already above the cap stays put, e.g. counter
                // 60 in stage 2 holds at 60; going from 10 to 55 in stage 2 takes 45 frames.
                case 1:
                    if (_loadingStateForProgressBar < 10)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 2:
                    if (_loadingStateForProgressBar < 55)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 3:
                    if (_loadingStateForProgressBar < 60)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 4:
                    if (_loadingStateForProgressBar < 65)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 5:
                    if (_loadingStateForProgressBar < 70)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 6:
                    if (_loadingStateForProgressBar < 75)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 7:
                    if (_loadingStateForProgressBar < 80)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 8:
                    if (_loadingStateForProgressBar < 90)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 9:
                    if (_loadingStateForProgressBar < 100)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
            }
            // После завершения закрываем шкалу и переходим на станцию или в космос.
            if (_loadingStateForProgressBar == 100)
            {
                // This label replaces the one set at the top of Update for the final frame, naming
                // where the character wakes.
                LoadingProgressBar.SetNewValue(100, _loadingStateForProgressBar, false, true,
                    MainDataModel.CurrentCharacter.InStation
                        ? ("Пробуждение на станции: ")
                        : ("Пробуждение в варпе: "));
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView,
                    MainDataModel.CurrentCharacter.InStation
                        ? ViewGlobalController.StationOnlyDockView
                        : ViewGlobalController.InSpaceView);
                ViewGlobalController.FastPanelView.SetActive(true);

                // The status is set to sent before the request is issued, so code reading it sees
                // a pending check.
                if (MainDataModel.CurrentCharacter.InStation)
                {
                    MainDataModel.CheckNewDialogEventStatus = MainDataModel.CheckDialogEventStatus.SendedToServer;
                    MainController.AppServerClient.send(SqlAdapter.CommandEnum.CheckStationEventsAfterDocking, string.Empty);
                }

                // Resetting both values stops this completion block from running again on the next
                // frame.
                LoadingState = 0;
                _loadingStateForProgressBar = 0;
            }
        }
            // При входе игрока в варп/станцию, имитируем загрузку.
        else if (Type == LoadingType.Docking)
        {
            switch (LoadingState)
            {
                // Docking uses the login caps up to stage 6, then 85 at stage 7, and reaches 100
                // at stage 8; stage 9 has no effect here.
                case 1:
                    if (_loadingStateForProgressBar < 10)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 2:
                    if (_loadingStateForProgressBar < 55)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 3:
                    if (_loadingStateForProgressBar < 60)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 4:
                    if (_loadingStateForProgressBar < 65)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 5:
                    if (_loadingStateForProgressBar < 70)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 6:
                    if (_loadingStateForProgressBar < 75)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 7:
                    if (_loadingStateForProgressBar < 85)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;
                case 8:
                    if (_loadingStateForProgressBar < 100)
                    {
                        _loadingStateForProgressBar++;
                    }
                    break;

            }
            if (_loadingStateForProgressBar == 100)
            {
                // Docking ends on the warp info view whether or not the character is in a station.
                LoadingProgressBar.SetNewValue(100, _loadingStateForProgressBar, false, true, "...");
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.WarpInfoView);
                LoadingState = 0;
                _loadingStateForProgressBar = 0;
            }
        }
    }
}
