/*
 * The panels of MainUi, filled in the scene: each holds the objects MainUi reads, with go the
 * panel itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 开始界面
/// </summary>
[Serializable]
public class MainUiKaishiInfo
{
    /// <summary>
    /// BuildScene creates go as the panel, inactive at start, and parents the other fields under
    /// it.
    /// </summary>
    public GameObject go;
    /// <summary>
    /// BuildScene places startBtn under go1, and zuiyuanJuliText, chaopiaoText, both Jia buttons
    /// and the Lv and Xiaohao texts under go2.
    /// </summary>
    public GameObject go1;
    public GameObject go2;
    public GameObject logo;
    public GameObject startBtn;
    public GameObject leftJiaBtn;
    public GameObject rightJiaBtn;
    public GameObject shengyinKaiBtn;
    public GameObject shengyinGuanBtn;
    public GameObject noAdsBtn;
    public GameObject iapBtn;
    public GameObject paihangBtn;
    public Text zuiyuanJuliText;
    public Text chaopiaoText;
    public Text leftLvText;
    public Text leftXiaohaoText;
    public Text rightLvText;
    public Text rightXiaohaoText;
    /// <summary>
    /// This panel has no chaopiaoBg, so BuildScene adds the DOTweenAnimation to chaopiaoText's
    /// object.
    /// </summary>
    public DOTweenAnimation tweenAnimation;
}

/// <summary>
/// 游戏界面
/// </summary>
[Serializable]
public class MainUiGameInfo
{
    public GameObject go;
    /// <summary>
    /// BuildScene places defenText under this object.
    /// </summary>
    public GameObject defenGo;
    public Text defenText;
    /// <summary>
    /// BuildScene places chaopiaoText under this object and adds the panel's DOTweenAnimation to
    /// it.
    /// </summary>
    public RectTransform chaopiaoBg;
    public Text chaopiaoText;
    public Slider zuijiuduSlider;
    /// <summary>
    /// Hidden when the scene is built.
    /// </summary>
    public GameObject zuijiuduSliderEffect;
    public GameObject dianjiTuohuaiBtn;
    public GameObject dianjiLeftBtn;
    public GameObject dianjiRightBtn;
    public DOTweenAnimation tweenAnimation;
}

/// <summary>
/// 复活界面
/// </summary>
[Serializable]
public class MainUiFuhuoInfo
{
    public GameObject go;
    public GameObject mianfeiFuhuoBtn;
    public Button chaopiaoFuhuoBtn;
    public Text fuhuoQianText;
    public Text chaopiaoText;
    public Text zuiyuanJuliText;
    public Image daojishi;
    public AudioSource daojishiAs;
}

/// <summary>
/// 领取界面
/// </summary>
[Serializable]
public class MainUiLingquInfo
{
    public GameObject go;
    public GameObject lingquBtn;
    public GameObject shuangbeiBtn;
    public Text zuiyuanJuliText;
    public Text chaopiaoText;
}

/// <summary>
/// 金币不足提示界面
/// </summary>
[Serializable]
public class MainUiJinbiTishiInfo
{
    public GameObject go;
    public GameObject huodeBtn;
    public GameObject guanbiBtn;
}

/// <summary>
/// 新手引导界面
/// </summary>
[Serializable]
public class MainUiXinshouyindaoInfo
{
    public GameObject go;
    public GameObject guanbi;
    /// <summary>
    /// BuildScene moves duobiTishi and zuijiuduTishi from the panel to MainUi and hides them, so
    /// they can show while go is closed.
    /// </summary>
    public GameObject duobiTishi;
    /// <summary>
    /// Held as a GameObject, but BuildScene still adds a Text to it because its name ends in Text,
    /// and places it under duobiTishi.
    /// </summary>
    public GameObject duobiTishiText;
    public GameObject zuijiuduTishi;
}

/// <summary>
/// 局内提示
/// </summary>
[Serializable]
public class MainUiUiTishiInfo
{
    /// <summary>
    /// With no go field, this object sits directly under MainUi, and BuildScene hides it.
    /// </summary>
    public GameObject excellentGo;
}

/// <summary>
/// 骑车提示界面
/// </summary>
[Serializable]
public class MainUiCheTishiInfo
{
    public GameObject go;
    public GameObject huodeGo;
    public GameObject xiexieGo;
    public Image daojishi;
    public AudioSource daojishiAs;
}
