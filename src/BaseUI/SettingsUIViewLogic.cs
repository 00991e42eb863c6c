/// <summary>
/// Окно настроек: открывается со входа, с выбора персонажа и из меню; "Назад" возвращает туда, откуда оно открыто.
/// </summary>
internal class SettingsUIViewLogic : BaseUIViewLogic
{
    public void Back()
    {
        if (MainController.GameState == GameStateEnum.SettingsFromLogin)
        {
            MainController.GameState = GameStateEnum.Login;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.LoginView);
        }
        else if (MainController.GameState == GameStateEnum.SettingsFromSelectCharacterMenu)
        {
            MainController.GameState = GameStateEnum.SelectCharacterMenu;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.SelectCharacterView);
        }
        else
        {
            ViewGlobalController.CloseView();
        }
    }
}
