using UnityEngine;

/// <summary>
/// UI基类
/// </summary>
public abstract class BaseUI : MonoBehaviour
{
    /// <summary>
    /// 是否在游戏外部也可以显示UI
    /// </summary>
    public bool CanShowOutGame = true;

    /// <summary>
    /// 隐藏UI
    /// </summary>
    /// <param name="param"></param>
    public abstract void HideUI(params object[] param);

    /// <summary>
    /// 显示UI
    /// </summary>
    /// <param name="param"></param>
    public abstract void ShowUI(params object[] param);

}
