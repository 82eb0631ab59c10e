/// <summary>
/// The UI panels that UIManager shows and hides.
/// </summary>
public enum EUIType
{
    UNKNOWN_UI,
    MAIN_UI,
    IN_GAME_UI,
    PAUSE_UI,
    REVIVE_UI,
    GAMEOVER_UI,
    GOODS_UI,
    GOODS_UPGRADE_UI,
    SCENE_UI,
    RECHARGE_UI,
    FREE_GIFT_UI,
    FEVER_UI,
    TUTORIAL_UI,
}
