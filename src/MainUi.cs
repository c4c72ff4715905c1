/*
 * Drives the main UI. Start wires the buttons and the drag strip through UIEventListener and
 * subscribes to EventCenter events, so everything after it runs on clicks and game events. A run
 * moves through a start panel, an optional pre-run offer panel, the in-game panel, a continue
 * panel after the hero dies and a reward panel, each shown by toggling panel GameObjects.
 * Currency, best distance and upgrade levels are kept in PlayerPrefs through GameUtils, per-run
 * values in the GameDta singleton, and tuning numbers come from JsonNetManager level and constant
 * tables. Player input becomes PhysicalController forces, either from a held left or right button
 * through a looping DOTween or from a drag through a per-frame Tick update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Eldara.Game.Sprite;

/// <summary>
/// Needs every panel reference below assigned on its scene object, because Start reads each
/// button's gameObject with no null checks.
/// </summary>
public class MainUi : MonoBehaviour
{
	//暂时
	private THero thero = Singleton<SpritesManager3D>.instance.hero as THero;
	/// <summary>
	/// Panel groups assigned in the Unity Inspector. Most expose a root go that is switched on and
	/// off to show or hide that panel, along with its buttons and texts.
	/// </summary>
	public MainUiKaishiInfo KaishiInfo;
	public MainUiGameInfo gameInfo;
	public MainUiFuhuoInfo fuhuoInfo;
	public MainUiLingquInfo lingquInfo;
	public MainUiJinbiTishiInfo jinbiTishiInfo;
	public MainUiXinshouyindaoInfo xinshouyindaoInfo;
	public MainUiUiTishiInfo uiTishiInfo;
	public MainUiCheTishiInfo cheTishiInfo;

	/// <summary>
	/// Full-screen loading overlay. It is shown from Start until an eeGameEvent_Show_Loading
	/// broadcast with false hides it.
	/// </summary>
	public Image loadingImage;

	/// <summary>
	/// Parent for the flying icons created in JinbiLoadCallBack. Their local positions are measured
	/// as offsets from the screen centre.
	/// </summary>
	public GameObject RootGo;

	/// <summary>
	/// Countdown on the continue panel's fill image. It is paused during a rewarded ad, resumed if
	/// the ad is skipped, and killed when a new countdown starts or the hero is revived.
	/// </summary>
	private Tween fuhuoDaojishiTween;
	/// <summary>
	/// Time.time when the tutorial overlay opened. A drag can only close the overlay once more than
	/// a second has passed since then.
	/// </summary>
	private float xinshouYindaoTime = 0;
	/// <summary>
	/// Countdown on the pre-run offer panel. When it completes, the run starts without the bonus.
	/// </summary>
	private Tween cheTishiDaojishiTween;

	/// <summary>
	/// Multiplier on the drag force in AddForce. It is reset to 1 every frame and replaced by the
	/// configured ReverseForceCoefficient only when the tilt moves against the drag.
	/// </summary>
	private float reverseForceCoefficient = 1;//反向系数

	void Start()
	{
		// The overlay stays up until some other component broadcasts eeGameEvent_Show_Loading with
		// false.
		ShowLoading(true);
		// All start-screen buttons share one click handler, which tells them apart by comparing
		// the clicked GameObject.
		UIEventListener.GetPointer(KaishiInfo.startBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnKaishiClickBtn);
		UIEventListener.GetPointer (KaishiInfo.leftJiaBtn.gameObject).onClick = new UIEventListener.VoidDelegate1 (OnKaishiClickBtn);
		UIEventListener.GetPointer (KaishiInfo.rightJiaBtn.gameObject).onClick = new UIEventListener.VoidDelegate1 (OnKaishiClickBtn);
		UIEventListener.GetPointer (KaishiInfo.shengyinKaiBtn.gameObject).onClick = new UIEventListener.VoidDelegate1 (OnKaishiClickBtn);
		UIEventListener.GetPointer (KaishiInfo.shengyinGuanBtn.gameObject).onClick = new UIEventListener.VoidDelegate1 (OnKaishiClickBtn);
		UIEventListener.GetPointer (KaishiInfo.noAdsBtn.gameObject).onClick = new UIEventListener.VoidDelegate1 (OnKaishiClickBtn);
		UIEventListener.GetPointer (KaishiInfo.iapBtn.gameObject).onClick = new UIEventListener.VoidDelegate1 (OnKaishiClickBtn);
		UIEventListener.GetPointer (KaishiInfo.paihangBtn.gameObject).onClick = new UIEventListener.VoidDelegate1 (OnKaishiClickBtn);

		// The drag strip gives continuous steering. The left and right buttons apply a held force
		// from pointer down until their click fires.
		UIEventListener.GetDrag(gameInfo.dianjiTuohuaiBtn.gameObject).onDrag = new UIEventListener.VoidDelegate1(OnGameDragBtn);
		UIEventListener.GetDrag(gameInfo.dianjiTuohuaiBtn.gameObject).onEndDrag = new UIEventListener.VoidDelegate1(OnEndDragBtn);
		UIEventListener.GetPointer(gameInfo.dianjiLeftBtn.gameObject).onDown = new UIEventListener.VoidDelegate1(OnGameDownBtn);
		UIEventListener.GetPointer(gameInfo.dianjiLeftBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnGameClickBtn);
		UIEventListener.GetPointer(gameInfo.dianjiRightBtn.gameObject).onDown = new UIEventListener.VoidDelegate1(OnGameDownBtn);
		UIEventListener.GetPointer(gameInfo.dianjiRightBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnGameClickBtn);

		UIEventListener.GetPointer(fuhuoInfo.mianfeiFuhuoBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnFuhuoClickBtn);
		UIEventListener.GetPointer(fuhuoInfo.chaopiaoFuhuoBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnFuhuoClickBtn);

		UIEventListener.GetPointer(lingquInfo.shuangbeiBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnLingquClickBtn);
		UIEventListener.GetPointer(lingquInfo.lingquBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnLingquClickBtn);
		UIEventListener.GetPointer(jinbiTishiInfo.huodeBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnJinbiClickBtn);
		UIEventListener.GetPointer(jinbiTishiInfo.guanbiBtn.gameObject).onClick = new UIEventListener.VoidDelegate1(OnJinbiClickBtn);
		UIEventListener.GetPointer(xinshouyindaoInfo.guanbi.gameObject).onClick = new UIEventListener.VoidDelegate1(OnXinshouYindaoClickBtn);

		UIEventListener.GetPointer(cheTishiInfo.huodeGo.gameObject).onClick = new UIEventListener.VoidDelegate1(OnCheTishiClickBtn);
		UIEventListener.GetPointer(cheTishiInfo.xiexieGo.gameObject).onClick = new UIEventListener.VoidDelegate1(OnCheTishiClickBtn);

		// From here on the component reacts to events. Hero movement updates the distance, hero
		// death leads to the continue or reward panel, and eeGameEvent_MainUI_Init shows the start
		// screen for the first time.
		EventCenter.AddListener<Vector3>(EGameEvent.eGameEvent_HeroMove, ScoreFun);
		EventCenter.AddListener<Eldara.Game.Sprite.TActor>(EGameEvent.eeGameEvent_HeroDie, heroDieFun);
		EventCenter.AddListener<Eldara.Game.Sprite.TPlayer>(EGameEvent.eeGameEvent_EveryGameJinbiUpdate, JinbiUpdate);
		EventCenter.AddListener(EGameEvent.eeGameEvent_EveryGameDrunkUpdate, DrunkUpdate);
		EventCenter.AddListener<bool>(EGameEvent.eeGameEvent_Show_Loading, ShowLoading);
		EventCenter.AddListener(EGameEvent.eeGameEvent_MainUI_Init, Init);
		EventCenter.AddListener<bool>(EGameEvent.eeGameEvent_Show_XinshouYindao, ShowXinshouYindao);
		EventCenter.AddListener<Eldara.Game.Sprite.TActor>(EGameEvent.eeGameEvent_Show_XinshouYindao_zhangai, ShowXinshouYindaoZhangai);
		EventCenter.AddListener(EGameEvent.eeGameEvent_Show_UI_3zhangai, ShowUI3Zhangai);
	}

	private void Init()
	{
		// true marks the first display, which shows the logo in place of the stats block.
		ShowKaishi(true);
	}

	private void ScoreFun(Vector3 heroPos)
	{
		// Stores the latest position so later panels can show the run distance. Example: start z
		// 12.0 and current z 47.9 give (int)35.9 = 35 and the label "35m".
		Singleton<GameDta>.instance.heroEndPos = heroPos;
		string defen = ((int)(Singleton<GameDta>.instance.heroEndPos.z - Singleton<GameDta>.instance.heroStartPos.z)).ToString() + "m";
		// Skips the assignment when the label already shows this value.
		if (gameInfo.defenText.text != defen) {
			gameInfo.defenText.text = defen;
		}
		// Each distance milestone is reported once per device, because its PlayerPrefs flag is set
		// to 1 after the first report. The thresholds are strict, so a distance of exactly 30 does
		// not trigger the first one.
		if (Singleton<GameDta>.instance.heroEndPos.z - Singleton<GameDta>.instance.heroStartPos.z > 30 && GameUtils.GetPlayerPrefsInt ("Moving_Finish1") == 0) {
			AdjustSdkManager.CheckEvent ("Moving_Finish1");
			GameUtils.SetPlayerPrefsInt ("Moving_Finish1", 1);
		}
		if (Singleton<GameDta>.instance.heroEndPos.z - Singleton<GameDta>.instance.heroStartPos.z > 100 && GameUtils.GetPlayerPrefsInt ("Moving_Finish2") == 0) {
			AdjustSdkManager.CheckEvent ("Moving_Finish2");
			GameUtils.SetPlayerPrefsInt ("Moving_Finish2", 1);
		}
		if (Singleton<GameDta>.instance.heroEndPos.z - Singleton<GameDta>.instance.heroStartPos.z > 200 && GameUtils.GetPlayerPrefsInt ("Moving_Finish3") == 0) {
			AdjustSdkManager.CheckEvent ("Moving_Finish3");
			GameUtils.SetPlayerPrefsInt ("Moving_Finish3", 1);
		}
	}

	private void heroDieFun(Eldara.Game.Sprite.TActor ta)
	{
		// Death events can arrive for any actor; only the hero's death ends the run. The panel
		// appears after a Tick delay of 1.0.
		if (ta.isHero) {
			Singleton<GameDta>.instance.IsStart = false;
			Singleton<PhysicalController>.instance.Clear(true);
			// Stops the periodic drunk increase, so the meter freezes at its value at death.
			Tick.RemoveCallback(LiqueurGrowingUp);
			Tick.AddCallback(DelayShow, 1.0f);
		}
	}

	private void DelayShow()
	{
		// FuhuoBtn sets isResurrection, so once the hero has been revived a later death goes
		// straight to the reward panel instead of offering another continue.
		if (!Singleton<GameDta>.instance.isResurrection)
		{
			ShowFuhuo();
		}
		else
		{
			ShowLingqu();
		}
	}

	//醉酒度浓度增长
	private void LiqueurGrowingUp()
	{
		// Runs on the Tick schedule set by KaishiFun and FuhuoBtn. A stored level 0 is read as
		// level 1, and the same fallback appears at every level lookup in this class.
		int shengdengji = GameUtils.GetPlayerPrefsInt("zuijiuduDengji");
		if (shengdengji == 0)
		{
			shengdengji = 1;
		}
		// If the level row is missing, the tick returns without changing Drunk.
		LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(shengdengji.ToString());
		if (levelJsonData == null)
		{
			return;
		}
		// Adds the configured energyAdd each tick and caps the total at the level's DrunkUp.
		// Example: Drunk 95, energyAdd 10 and DrunkUp 100 give 105, which is clamped to 100 and
		// fills the meter.
		Singleton<GameDta>.instance.Drunk += Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.energyAdd.Trim()).Value;
		if (Singleton<GameDta>.instance.Drunk > levelJsonData.DrunkUp)
		{
			Singleton<GameDta>.instance.Drunk = levelJsonData.DrunkUp;
		}
		DrunkUpdate();

		// While the hero is alive, isDrinkState is raised for 0.75 after each tick. The pending
		// reset is removed first, so a new tick extends the window and an older reset cannot cut
		// it short.
		THero t = Singleton<SpritesManager3D>.instance.hero as THero;
		if (t != null && !t.Fsm.IsCurrStateID ((int)EStateTypeV3.DIE)) {
			Singleton<GameDta>.instance.isDrinkState = true;
			Tick.RemoveCallback (SetIsDrinkState);
			Tick.AddCallback (SetIsDrinkState, 0.75f);
			Singleton<AudioManager>.instance.PlayOneAudio (Singleton<GameConfig>.instance.audio_Path_hejiu);
		}
	}

	private void SetIsDrinkState()
	{
		Singleton<GameDta>.instance.isDrinkState = false;
	}

	//超票更新
	private void JinbiUpdate(Eldara.Game.Sprite.TPlayer ta)
	{
		// The in-run counter text is refreshed on every event. Only events that carry a player
		// also spawn the flying icon.
		gameInfo.chaopiaoText.text = Singleton<GameDta>.instance.EveryGameChaopiao.ToString();

		if (ta != null)
		{
			// Loads the player's avatar asset and passes the player's world position through as
			// the callback parameter.
			Singleton<ResLoad>.instance.LoadAssetBundle(ta.Data.AvatarPath, JinbiLoadCallBack, ta.spacial.worldPosi);
		}
	}

	private void JinbiLoadCallBack(string path, UnityEngine.Object obj, System.Object paramter)
	{
		// A failed load only skips the animation; the counter text has already been updated.
		if (obj == null)
		{
			return;
		}
		// In the code shown, the parameter is the Vector3 passed by JinbiUpdate.
		Vector3 worldPosi = (Vector3)paramter;
		GameObject go = obj as GameObject;
		GameUtils.SetLayer(go, (int)SpriteLayerEnum.UI);
		GameUtils.SetParent(go.transform, RootGo.transform);
		go.transform.localScale = new Vector3(150, 150, 150);
		//先把3D坐标转换成屏幕坐标
        Vector3 localPos = Singleton<CameraController>.instance.WorldToScreenPoint(worldPosi);
		//让图片在屏幕坐标里面等于刚才第3D物体处于屏幕中的位置
        go.transform.localPosition = localPos - new Vector3(Screen.width / 2, Screen.height / 2, 0);
		// Flies the icon over 0.5 to a point 70 units below the counter background, with half the
		// screen added back to match the centre-based offset. On arrival the object returns to the
		// pool under its load path and the counter's tween replays. Example: on a 1080 by 1920
		// screen, an actor at screen point (540, 960) starts at local (0, 0).
		go.transform.DOLocalMove(gameInfo.chaopiaoBg.anchoredPosition3D - new Vector3(0, 70, 0) + new Vector3(Screen.width / 2, Screen.height / 2, 0), 0.5f)
        .OnComplete(() => 
		{
			Singleton<GameObjectPoolMangger>.instance.Recycle(path, go);
			gameInfo.tweenAnimation.tween.Restart();
		});
	}

	private void ShowLoading(bool isShow)
	{
		// Each time the overlay is hidden, a loading-finished analytics event is sent and a banner
		// ad is requested.
		loadingImage.gameObject.SetActive(isShow);
		if (!isShow) {
			AdjustSdkManager.CheckEvent ("Loading_Finish");
			MonoBehaviourSingleton<IronSourceSdkManager>.GetSingleton().ShowBannerAd();
		}
	}

	//醉酒度滑动条
	private void DrunkUpdate()
	{
		// Called on each drunk tick and on the eeGameEvent_EveryGameDrunkUpdate event. It turns
		// Drunk into the meter value, then derives the sideways drift and the gravity from that
		// value.
		int shengdengji = GameUtils.GetPlayerPrefsInt("zuijiuduDengji");
		if (shengdengji == 0)
		{
			shengdengji = 1;
		}
		LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(shengdengji.ToString());
		if (levelJsonData == null)
		{
			return;
		}
		// The meter shows Drunk as a fraction of DrunkUp, so Drunk 50 with DrunkUp 100 gives 0.5.
		// At exactly 1 the plain fill is swapped for the effect, at 0 both are hidden, and
		// otherwise only the fill shows.
		gameInfo.zuijiuduSlider.value = Singleton<GameDta>.instance.Drunk / levelJsonData.DrunkUp;
		if (gameInfo.zuijiuduSlider.value == 1)
		{
			gameInfo.zuijiuduSlider.targetGraphic.gameObject.SetActive(false);
			gameInfo.zuijiuduSliderEffect.gameObject.SetActive(true);
		}
		else if (gameInfo.zuijiuduSlider.value == 0)
		{
			gameInfo.zuijiuduSlider.targetGraphic.gameObject.SetActive(false);
			gameInfo.zuijiuduSliderEffect.gameObject.SetActive(false);
		}
		else
		{
			gameInfo.zuijiuduSlider.targetGraphic.gameObject.SetActive(true);
			gameInfo.zuijiuduSliderEffect.gameObject.SetActive(false);
		}

		//中心向X方向平移
		float vx = Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.accAdd.Trim()).Value;
		// energyPer is stored as a percentage and turned into a fraction here; below that fraction
		// the exponent is held at 1. Example: energyPer 50 gives 0.5, so a meter of 0.8 gives per
		// 1.6 and DrunkOffsetX = accAdd^1.6. A meter of 0.3 gives per 0.6, which is raised to 1,
		// so DrunkOffsetX equals accAdd.
		float energyPer = Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.energyPer.Trim()).Value / 100f;
		float per = gameInfo.zuijiuduSlider.value / energyPer;
		if (per < 1)
		{
			per = 1;
		}
		Singleton<GameDta>.instance.DrunkOffsetX = Mathf.Pow(vx, per);
		//重力
		float InitialGravity = Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.InitialGravity.Trim()).Value;
		// Gravity rises linearly with the meter. Example: InitialGravity 10, accAdd 1.2 and a
		// meter of 0.5 give 10 + 1.2 * 0.5 * 10 = 16.
		float gravity = InitialGravity + vx * gameInfo.zuijiuduSlider.value * 10;
		Singleton<PhysicalController>.instance.SetGravity(gravity);


		// Tutorial step after the steering lesson. The first meter update in state shuaguai_3
		// shows the drunk hint for 3.0 and moves the tutorial on to wancheng, so this happens only
		// once.
		if (Singleton<GameDta>.instance.xinshouYindaoEnum == XinshouYindaoEnum.shuaguai_3)
		{
			xinshouyindaoInfo.duobiTishi.gameObject.SetActive(false);
			xinshouyindaoInfo.zuijiuduTishi.gameObject.SetActive(true);
			Tick.AddCallback(HideXinshouyindaoZuijiudu, 3.0f);
			Singleton<GameDta>.instance.xinshouYindaoEnum = XinshouYindaoEnum.wancheng;
		}
	}

	private void HideXinshouyindaoZuijiudu()
	{
		xinshouyindaoInfo.zuijiuduTishi.gameObject.SetActive(false);
	}

	/// <summary>
	/// Resets the screen to the start panel, hides every other panel and stops the continue
	/// countdown sound. With isOne true (the first show, from Init) go2 is hidden and the logo is
	/// shown; with false (returning after a run) go2 is shown with refreshed stats and the logo is
	/// hidden.
	/// </summary>
	private void ShowKaishi(bool isOne)
	{
		KaishiInfo.go.SetActive(true);
		KaishiInfo.go1.SetActive(true);
		KaishiInfo.go2.SetActive(!isOne);
		gameInfo.go.SetActive(false);
		fuhuoInfo.go.SetActive(false);
		fuhuoInfo.daojishiAs.Stop();
		lingquInfo.go.SetActive(false);
		jinbiTishiInfo.go.SetActive(false);
		xinshouyindaoInfo.go.SetActive(false);
		xinshouyindaoInfo.duobiTishi.SetActive(false);
		xinshouyindaoInfo.zuijiuduTishi.SetActive(false);
		cheTishiInfo.go.SetActive(false);
		if (KaishiInfo.go2.activeSelf)
		{
			RefreshKaishi();
		}
		KaishiInfo.logo.SetActive(!KaishiInfo.go2.activeSelf);
		// Exactly one of the two sound buttons is visible: shengyinKaiBtn while the audio switch
		// is off, shengyinGuanBtn while it is on.
		KaishiInfo.shengyinKaiBtn.SetActive(!Singleton<AudioManager>.instance.GetAudioSwitch());
		KaishiInfo.shengyinGuanBtn.SetActive(Singleton<AudioManager>.instance.GetAudioSwitch());
	}

	/// <summary>
	/// Copies the stored best distance, the currency total and both upgrade levels, with their
	/// next-upgrade costs, into the start panel. If a level's row is missing, that side keeps its
	/// old texts.
	/// </summary>
	private void RefreshKaishi()
	{
		//历史最远
		int lishizuiyuan = GameUtils.GetPlayerPrefsInt("zuiyuanJuli");
		KaishiInfo.zuiyuanJuliText.text = lishizuiyuan.ToString() + "m";
		//当前超票
		int dangqianchaopiao = GameUtils.GetPlayerPrefsInt("chaopiao");
		KaishiInfo.chaopiaoText.text = dangqianchaopiao.ToString();
		//左边升级
		int leftdengji = GameUtils.GetPlayerPrefsInt("zuijiuduDengji");
		if (leftdengji == 0)
		{
			leftdengji = 1;
		}
		LevelJsonData leftlevelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(leftdengji.ToString());
		if (leftlevelJsonData != null)
		{
			KaishiInfo.leftLvText.text = "Lv." + leftdengji.ToString();
			KaishiInfo.leftXiaohaoText.text = leftlevelJsonData.DrunkCost.ToString();
		}
		//右边升级
		int rightdengji = GameUtils.GetPlayerPrefsInt("moneyDengji");
		if (rightdengji == 0)
		{
			rightdengji = 1;
		}
		LevelJsonData rightlevelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(rightdengji.ToString());
		if (rightlevelJsonData != null)
		{
			KaishiInfo.rightLvText.text = "Lv." + rightdengji.ToString();
			KaishiInfo.rightXiaohaoText.text = rightlevelJsonData.MoneyCost.ToString();
		}
	}

	private void ShowFuhuo()
	{
		//复活币消耗
		int moneydengji = GameUtils.GetPlayerPrefsInt("moneyDengji");
		if (moneydengji == 0)
		{
			moneydengji = 1;
		}
		LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(moneydengji.ToString());

		fuhuoInfo.go.SetActive(true);
		gameInfo.defenGo.SetActive(false);
		// Continue price = ResurrectionMoney * MoneyUp, truncated to an int and then rounded down
		// to a multiple of 100 by integer division. Example: 250 * 1.5 = 375, and 375 / 100 * 100
		// = 300. OnFuhuoClickBtn recomputes the same value when the player pays.
		int yuan = (int)(Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.ResurrectionMoney.Trim()).Value * levelJsonData.MoneyUp) / 100 * 100;
		fuhuoInfo.fuhuoQianText.text = yuan.ToString();
		fuhuoInfo.chaopiaoText.text = Singleton<GameDta>.instance.EveryGameChaopiao.ToString();
		fuhuoInfo.zuiyuanJuliText.text = ((int)(Singleton<GameDta>.instance.heroEndPos.z - Singleton<GameDta>.instance.heroStartPos.z)).ToString() + "m";
		fuhuoInfo.daojishi.fillAmount = 1;
		if (fuhuoDaojishiTween != null)
		{
			fuhuoDaojishiTween.Kill();
		}
		// A 3-second linear countdown empties the fill image. If the player does nothing it
		// completes into ShowLingqu, ending the run without a continue. Any earlier countdown is
		// killed first so that only one can fire.
		fuhuoDaojishiTween = fuhuoInfo.daojishi.DOFillAmount(0, 3).SetEase(Ease.Linear).OnComplete(ShowLingqu);
		fuhuoInfo.daojishiAs.Play();

		int totalchaopiao = GameUtils.GetPlayerPrefsInt("chaopiao");
		// The paid button is enabled only when the stored total covers the price.
		if (totalchaopiao >= yuan)
		{
			fuhuoInfo.chaopiaoFuhuoBtn.interactable = true;
		}
		else
		{
			fuhuoInfo.chaopiaoFuhuoBtn.interactable = false;
		}
	}

	private void ShowXinshouYindao(bool isShow)
	{
		if (isShow)
		{
			// Opening the tutorial switches gravity off and enters step Huaping_2, which
			// OnGameDragBtn watches in order to close it.
			xinshouYindaoTime = Time.time;
			xinshouyindaoInfo.go.SetActive(isShow);
			//重力
			Singleton<PhysicalController>.instance.UseGravity(false);
			Singleton<GameDta>.instance.xinshouYindaoEnum = XinshouYindaoEnum.Huaping_2;
		}
		else
		{
			// Closing switches gravity back on and advances the tutorial to shuaguai_3 for
			// DrunkUpdate's follow-up hint. It also stores the flag that later makes the start
			// button show the pre-run offer.
			xinshouyindaoInfo.go.SetActive(false);
			//重力
			Singleton<PhysicalController>.instance.UseGravity(true);
			Singleton<GameDta>.instance.xinshouYindaoEnum = XinshouYindaoEnum.shuaguai_3;
			
			GameUtils.SetPlayerPrefsInt("xinshouYindao", 1);

			yanchiHejiu ();
		}
	}

	void yanchiHejiu()
	{
	}

	/// <summary>
	/// Shows a one-time hint the first time each obstacle type is reported, each type guarded by
	/// its own PlayerPrefs flag; luzhang and luzhang2 share one flag. The hint replaces the drunk
	/// hint and hides after 3.0, and the pending hide is restarted so each new hint gets its full
	/// time. A chaopiao report only sends an analytics event, on every report.
	/// </summary>
	private void ShowXinshouYindaoZhangai(Eldara.Game.Sprite.TActor tp)
	{
		if (tp.Data.Type == SpriteType.jiejiuyao && GameUtils.GetPlayerPrefsInt("xinshouYindaoTishi_jiejiuyao") == 0)
		{
			xinshouyindaoInfo.duobiTishiText.GetComponent<Text>().text = Singleton<LanguageManager>.instance.GetLanguage(18);
			xinshouyindaoInfo.duobiTishi.SetActive(true);
			AdjustSdkManager.CheckEvent ("Guide_Medicine");
			GameUtils.SetPlayerPrefsInt("xinshouYindaoTishi_jiejiuyao", 1);
			xinshouyindaoInfo.zuijiuduTishi.SetActive(false);
			Tick.RemoveCallback(HideXinshouYindaoZhangai);
			Tick.AddCallback(HideXinshouYindaoZhangai, 3.0f);
		}
		else if (tp.Data.Type == SpriteType.gou && GameUtils.GetPlayerPrefsInt("xinshouYindaoTishi_gou") == 0)
		{
			xinshouyindaoInfo.duobiTishiText.GetComponent<Text>().text = Singleton<LanguageManager>.instance.GetLanguage(16);
			xinshouyindaoInfo.duobiTishi.SetActive(true);
			GameUtils.SetPlayerPrefsInt("xinshouYindaoTishi_gou", 1);
			xinshouyindaoInfo.zuijiuduTishi.SetActive(false);
			Tick.RemoveCallback(HideXinshouYindaoZhangai);
			Tick.AddCallback(HideXinshouYindaoZhangai, 3.0f);
		}
		else if (tp.Data.Type == SpriteType.che && GameUtils.GetPlayerPrefsInt("xinshouYindaoTishi_che") == 0)
		{
			xinshouyindaoInfo.duobiTishiText.GetComponent<Text>().text = Singleton<LanguageManager>.instance.GetLanguage(15);
			xinshouyindaoInfo.duobiTishi.SetActive(true);
			AdjustSdkManager.CheckEvent ("Guide_Car");
			GameUtils.SetPlayerPrefsInt("xinshouYindaoTishi_che", 1);
			xinshouyindaoInfo.zuijiuduTishi.SetActive(false);
			Tick.RemoveCallback(HideXinshouYindaoZhangai);
			Tick.AddCallback(HideXinshouYindaoZhangai, 3.0f);
		}
		else if ((tp.Data.Type == SpriteType.luzhang || tp.Data.Type == SpriteType.luzhang2) && GameUtils.GetPlayerPrefsInt("xinshouYindaoTishi_zhangai") == 0)
		{
			xinshouyindaoInfo.duobiTishiText.GetComponent<Text>().text = Singleton<LanguageManager>.instance.GetLanguage(14);
			xinshouyindaoInfo.duobiTishi.SetActive(true);
			AdjustSdkManager.CheckEvent ("Guide_Roadblock");
			GameUtils.SetPlayerPrefsInt("xinshouYindaoTishi_zhangai", 1);
			xinshouyindaoInfo.zuijiuduTishi.SetActive(false);
			Tick.RemoveCallback(HideXinshouYindaoZhangai);
			Tick.AddCallback(HideXinshouYindaoZhangai, 3.0f);
		}
		else if (tp.Data.Type == SpriteType.chaopiao)
		{
			AdjustSdkManager.CheckEvent ("Guide_Cash");
		}
	}

	private void HideXinshouYindaoZhangai()
	{
		xinshouyindaoInfo.duobiTishi.SetActive(false);
	}

	/// <summary>
	/// Shows excellentGo for one second. The tween moves it to the position it already has, so it
	/// acts only as a 1.0 timer whose completion hides the object.
	/// </summary>
	private void ShowUI3Zhangai()
	{
		uiTishiInfo.excellentGo.SetActive(true);
		uiTishiInfo.excellentGo.transform.DOLocalMove(uiTishiInfo.excellentGo.transform.localPosition, 1.0f).OnComplete(() =>
        {
            uiTishiInfo.excellentGo.SetActive(false);
        });

		Singleton<AudioManager>.instance.PlayOneAudio(Singleton<GameConfig>.instance.audio_Path_perfect);
	}

	/// <summary>
	/// Hides the continue panel and its sound, then shows the reward panel with this run's distance
	/// and collected count. Reached when the continue countdown finishes, or from DelayShow after a
	/// revive.
	/// </summary>
	private void ShowLingqu()
	{
		fuhuoInfo.go.SetActive(false);
		gameInfo.defenGo.SetActive(false);
		fuhuoInfo.daojishiAs.Stop();
		lingquInfo.go.SetActive(true);
		lingquInfo.zuiyuanJuliText.text = ((int)(Singleton<GameDta>.instance.heroEndPos.z - Singleton<GameDta>.instance.heroStartPos.z)).ToString() + "m";
		lingquInfo.chaopiaoText.text = Singleton<GameDta>.instance.EveryGameChaopiao.ToString();
	}

	private void ShowJinbiTishi(bool isShow)
	{
		jinbiTishiInfo.go.SetActive(isShow);
	}

	/// <summary>
	/// Pre-run offer panel. Its 3-second countdown, if left to finish, starts the run without the
	/// bonus through KaishiFun().
	/// </summary>
	private void ShowCheTishiInfo()
	{
		KaishiInfo.go.SetActive(false);
		cheTishiInfo.go.SetActive(true);
		cheTishiInfo.daojishi.fillAmount = 1;
		if (cheTishiDaojishiTween != null)
		{
			cheTishiDaojishiTween.Kill();
		}
		cheTishiDaojishiTween = cheTishiInfo.daojishi.DOFillAmount(0, 3).SetEase(Ease.Linear).OnComplete(() => 
		{
			KaishiFun();
		}); 
		cheTishiInfo.daojishiAs.Play();
	}

	/// <summary>
	/// Switches from the start panel to the in-game panel and clears the meter, the distance label
	/// and the counter for the new run.
	/// </summary>
	private void ShowGame()
	{
		KaishiInfo.go.SetActive(false);
		gameInfo.go.SetActive(true);
		gameInfo.zuijiuduSlider.value = 0;
		gameInfo.zuijiuduSlider.targetGraphic.gameObject.SetActive(true);
		gameInfo.zuijiuduSliderEffect.gameObject.SetActive(false);
		gameInfo.zuijiuduSlider.targetGraphic.gameObject.SetActive(false);

		gameInfo.defenText.text = string.Empty;
		gameInfo.chaopiaoText.text = "0";
		cheTishiInfo.go.SetActive(false);
	}

	private void OnFuhuoClickBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		if (go == fuhuoInfo.mianfeiFuhuoBtn.gameObject)
		{
			// Ad path: the countdown and its sound stop while the rewarded ad plays. A watched ad
			// revives the hero; a skipped ad resumes the paused countdown where it left off.
			Singleton<AudioManager>.instance.IsPause(false);
			fuhuoInfo.daojishiAs.Stop();
			if (fuhuoDaojishiTween != null)
			{
				fuhuoDaojishiTween.Pause();
			}
			MonoBehaviourSingleton<IronSourceSdkManager>.GetSingleton().showRewardAd(IronSourceSdkManager.dead_rv, IronSourceSdkManager.dead_rv,
				(bool isWatched)=>{
					Singleton<AudioManager>.instance.IsPause(true);
						if (isWatched) {
						FuhuoBtn();
						AdjustSdkManager.CheckEvent ("Video_Revive");
						}else{
						fuhuoDaojishiTween.Play();
						}
				});
		}
		else if (go == fuhuoInfo.chaopiaoFuhuoBtn.gameObject)
		{
			// Paid path: recomputes the price exactly as ShowFuhuo does, and spends the stored
			// currency only if the total still covers it.
			int moneydengji = GameUtils.GetPlayerPrefsInt("moneyDengji");
			if (moneydengji == 0)
			{
				moneydengji = 1;
			}
			LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(moneydengji.ToString());
			int totalchaopiao = GameUtils.GetPlayerPrefsInt("chaopiao");
			int yuan = (int)(Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.ResurrectionMoney.Trim()).Value * levelJsonData.MoneyUp) / 100 * 100;
			if (totalchaopiao >= yuan)
			{
				GameUtils.SetPlayerPrefsInt("chaopiao", totalchaopiao - yuan);
				FuhuoBtn();
				AdjustSdkManager.CheckEvent ("Cash_Revive");
			}
			else
			{
				Debug.Log("不够复活");
			}
		}
	}

	/// <summary>
	/// Revives the hero in place. The forward position is kept but x is reset to 0, and GameDta and
	/// PhysicalController are re-initialised with false, unlike the true used for a fresh run.
	/// heroStartPos is left unchanged, so the distance keeps counting from the start of the run.
	/// </summary>
	private void FuhuoBtn()
	{
		fuhuoInfo.go.SetActive(false);
		fuhuoInfo.daojishiAs.Stop();
		THero t = Singleton<SpritesManager3D>.instance.hero as THero;
		if (t != null)
		{
			t.Data.IsDie = false;
			Vector3 worldPosi = t.spacial.worldPosi;
			worldPosi.x = 0;
			t.spacial.worldPosi = worldPosi;
		}
		Singleton<SpriteController>.instance.Init();
		Singleton<InputController>.instance.Init();
		Singleton<GameDta>.instance.Init(false);
		Singleton<PhysicalController>.instance.Start(false);
		Singleton<GameDta>.instance.IsStart = true;
		Singleton<GameDta>.instance.isResurrection = true;
		Tick.RemoveCallback(LiqueurGrowingUp);
		// Restarts the drunk ticks at the configured frequency. The callback is removed first so
		// that a second schedule is not added on top of the first.
		Tick.AddCallback(LiqueurGrowingUp, Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.frequency.Trim()).Value, 0, true);
		fuhuoDaojishiTween.Kill();
		// Gives the hero an initial force of 1 to get it moving again, as KaishiFun does for a new
		// run.
		Singleton<PhysicalController>.instance.AddForce(1);
		gameInfo.defenGo.SetActive(true);
	}

	private void OnKaishiClickBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		if (go == KaishiInfo.startBtn)
		{
			// If the tutorial has not yet been completed (flag 0), the run starts straight away;
			// after that, the pre-run offer is shown first.
			if (GameUtils.GetPlayerPrefsInt ("xinshouYindao") == 0) {
				KaishiFun ();
			} else {
				ShowCheTishiInfo ();
			}
		}
		else if (go == KaishiInfo.leftJiaBtn)
		{
			// Left upgrade: pays DrunkCost for the current level and raises zuijiuduDengji by one.
			// The level must be below the number of rows in the level table, so with 10 rows level
			// 10 is the cap. Below the cap, too little currency opens the currency prompt instead.
			int dengji = GameUtils.GetPlayerPrefsInt("zuijiuduDengji");
			if (dengji == 0)
			{
				dengji = 1;
			}
			LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(dengji.ToString());
			if (levelJsonData != null)
			{
				List<LevelJsonData> list = Singleton<JsonNetManager>.instance.GetJsonAllList<LevelJsonData>();
				int dangqianchaopiao = GameUtils.GetPlayerPrefsInt("chaopiao");
				if (dangqianchaopiao >= levelJsonData.DrunkCost && dengji < list.Count)
				{
					GameUtils.SetPlayerPrefsInt("chaopiao", dangqianchaopiao - (int)levelJsonData.DrunkCost);
					GameUtils.SetPlayerPrefsInt("zuijiuduDengji", dengji + 1);
					RefreshKaishi();
					Singleton<AudioManager>.instance.PlayOneAudio(Singleton<GameConfig>.instance.audio_Path_nengliShengji);

					AdjustSdkManager.CheckEvent ("Click_Wine");
				}
				else if(dengji < list.Count)
				{
					ShowJinbiTishi(true);
				}
				else
				{
					Debug.Log("等级最大");
				}
			}
		}
		else if (go == KaishiInfo.rightJiaBtn)
		{
			// The right upgrade follows the same rules, using MoneyCost and moneyDengji.
			int dengji = GameUtils.GetPlayerPrefsInt("moneyDengji");
			if (dengji == 0)
			{
				dengji = 1;
			}
			LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(dengji.ToString());
			if (levelJsonData != null)
			{
				List<LevelJsonData> list = Singleton<JsonNetManager>.instance.GetJsonAllList<LevelJsonData>();
				int dangqianchaopiao = GameUtils.GetPlayerPrefsInt("chaopiao");
				if (dangqianchaopiao >= levelJsonData.MoneyCost && dengji < list.Count)
				{
					GameUtils.SetPlayerPrefsInt("chaopiao", dangqianchaopiao - (int)levelJsonData.MoneyCost);
					GameUtils.SetPlayerPrefsInt("moneyDengji", dengji + 1);
					RefreshKaishi();
					Singleton<AudioManager>.instance.PlayOneAudio(Singleton<GameConfig>.instance.audio_Path_nengliShengji);

					AdjustSdkManager.CheckEvent ("Click_Cash");
				}
				else if(dengji < list.Count)
				{
					ShowJinbiTishi(true);
				}
				else
				{
					Debug.Log("等级最大");
				}
			}
		}
		// This is a separate if chain, so these checks also run on every click after the upgrade
		// chain; each button matches at most one branch here.
		if (go == KaishiInfo.shengyinKaiBtn.gameObject)
		{
			KaishiInfo.shengyinKaiBtn.SetActive(false);
			KaishiInfo.shengyinGuanBtn.SetActive(true);
			Singleton<AudioManager>.instance.SetAudioSwitch(true);
		}
		else if (go == KaishiInfo.shengyinGuanBtn.gameObject)
		{
			KaishiInfo.shengyinGuanBtn.SetActive(false);
			KaishiInfo.shengyinKaiBtn.SetActive(true);
			Singleton<AudioManager>.instance.SetAudioSwitch(false);
		}
		else if (go == KaishiInfo.noAdsBtn.gameObject)
			{
				// Requests the non-consumable product through the IAP purchase event; another
				// listener handles the actual purchase.
				EventCenter.Broadcast<string>(EGameEvent.eeGameEvent_IAP_PURCHASE, IAPObserver.kProductIDNonConsumable);
			} 
		else if (go == KaishiInfo.iapBtn.gameObject)
			{
				EventCenter.Broadcast(EGameEvent.eeGameEvent_IAP_RESTORE);
			}
			else if (go == KaishiInfo.paihangBtn.gameObject)
		{
			// Shows the leaderboard at once if the local user is signed in. Otherwise it signs in
			// first and shows the leaderboard only if sign-in succeeds; a failed sign-in does
			// nothing.
			if (Social.localUser.authenticated == true) {
				Social.Active.ShowLeaderboardUI();
			} else {
				Social.localUser.Authenticate (result => {
					if (result == true) {
						Social.Active.ShowLeaderboardUI();
					}
				});
			}
		}
	}

	/// <summary>
	/// Starts a fresh run. The hero's x is reset to 0 and its position is recorded as heroStartPos
	/// for every distance readout. Run state is initialised with true, the drunk ticks are
	/// scheduled, the in-game panel is shown, and the camera and scene are set up. It also stops
	/// the offer countdown, since it can be reached from that panel.
	/// </summary>
	private void KaishiFun(bool isChe = false)
	{
		//复活初始重置坐标
		THero t = Singleton<SpritesManager3D>.instance.hero as THero;
		if (t != null)
		{
			t.Data.IsDie = false;
			Vector3 worldPosi = t.spacial.worldPosi;
			worldPosi.x = 0;
			t.spacial.worldPosi = worldPosi;
		}
		Singleton<GameDta>.instance.heroStartPos = t.spacial.worldPosi;
		Singleton<GameDta>.instance.Init(true);
		Singleton<PhysicalController>.instance.Start(true);
		Singleton<GameDta>.instance.IsStart = true;
		Singleton<AudioManager>.instance.PlayBgm(Singleton<GameConfig>.instance.audio_Path_gameBgm);
		Tick.RemoveCallback(LiqueurGrowingUp);
		Tick.AddCallback(LiqueurGrowingUp, Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.frequency.Trim()).Value, 0, true);
		Debug.Log("开始");
		ShowGame();
		Singleton<PhysicalController>.instance.AddForce(1);
		Singleton<CameraController>.instance.SetGamePos();
		Singleton<SceneController>.instance.Init();
		gameInfo.defenGo.SetActive(true);

		cheTishiInfo.daojishiAs.Stop();
		cheTishiDaojishiTween.Kill();

		if (isChe)
		{
			// With isChe set, an extra che sprite is spawned at the hero's position from a pooled
			// SpriteData, using GameDta's current spriteId.
			SpriteData sd = ScriptPool<SpriteData>.GetIdleObject();
			sd.spriteId = Singleton<GameDta>.instance.spriteId;
			sd.Type = SpriteType.che;
			sd.AvatarPath = Singleton<GameConfig>.instance.chePath;
			sd.SpritePos = t.spacial.worldPosi;
			sd.ProplevelJsonDataId = "0";
			Eldara.Game.Sprite.SpriteFactory.CreateSprite<Eldara.Game.Sprite.TPlayer>(sd, sd.Type.ToString());
		}
	}

	private void OnLingquClickBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		if (go == lingquInfo.shuangbeiBtn.gameObject)
		{
			// Double reward through a rewarded ad. Only a watched ad pays 2x; a skipped ad leaves
			// the reward panel open so the player can still choose.
			Singleton<AudioManager>.instance.IsPause(false);
			fuhuoInfo.daojishiAs.Stop();
			MonoBehaviourSingleton<IronSourceSdkManager>.GetSingleton().showRewardAd(IronSourceSdkManager.dead_rv, IronSourceSdkManager.dead_rv, (bool isWatched) => {
				Singleton<AudioManager>.instance.IsPause(true);
				if (isWatched) {
					LingquBtn(2);
					AdjustSdkManager.CheckEvent ("Video_DoubleCash");
				}
            });
		}
		else if (go == lingquInfo.lingquBtn.gameObject)
		{
			// Normal reward: an interstitial plays and its callback pays 1x. The analytics event
			// is sent as soon as the button is pressed, before the ad finishes.
			Singleton<AudioManager>.instance.IsPause(false);
			MonoBehaviourSingleton<IronSourceSdkManager>.GetSingleton().ShowInterstitialAd(IronSourceSdkManager.DefaultInterstitial, IronSourceSdkManager.DefaultInterstitial, string.Empty, () => {
				Singleton<AudioManager>.instance.IsPause(true);
                LingquBtn(1);
            });
			AdjustSdkManager.CheckEvent ("Get_Cash");
		}
	}

	/// <summary>
	/// Adds this run's count times beishu to the stored total, so 45 with beishu 2 adds 90. A new
	/// best distance is saved and reported for the leaderboard. Then the start screen returns with
	/// stats, the hero is recentred, the scene is cleared and run state is reset with IsStart
	/// false.
	/// </summary>
	private void LingquBtn(int beishu)
	{
		int doingchaopiao = GameUtils.GetPlayerPrefsInt("chaopiao");
		GameUtils.SetPlayerPrefsInt("chaopiao", doingchaopiao + Singleton<GameDta>.instance.EveryGameChaopiao * beishu);
		int zuiyuanJuli = GameUtils.GetPlayerPrefsInt("zuiyuanJuli");
		int chuzhaiyi = (int)(Singleton<GameDta>.instance.heroEndPos.z - Singleton<GameDta>.instance.heroStartPos.z);
		if (chuzhaiyi > zuiyuanJuli)
		{
			GameUtils.SetPlayerPrefsInt("zuiyuanJuli", chuzhaiyi);
			EventCenter.Broadcast<string, long>(EGameEvent.eeGameEvent_SDK_REPORT_SCORE, "LEADERBOARD_ID", chuzhaiyi);
		}
		ShowKaishi(false);
		THero t = Singleton<SpritesManager3D>.instance.hero as THero;
		if (t != null)
		{
			t.Data.IsDie = false;
			Vector3 worldPosi = t.spacial.worldPosi;
			worldPosi.x = 0;
			t.spacial.worldPosi = worldPosi;
		}
		Singleton<SceneController>.instance.Clear();
		Singleton<GameDta>.instance.Init(true);
		Singleton<GameDta>.instance.IsStart = false;
		Singleton<CameraController>.instance.SetStartPos();
		Singleton<AudioManager>.instance.PlayBgm(Singleton<GameConfig>.instance.audio_Path_mainUiBgm);
	}

	/// <summary>
	/// The prompt's watch button grants AdMoney from the current moneyDengji row after a watched
	/// ad, refreshes the start panel and replays its tween. A watched ad closes the prompt even if
	/// the row is missing. The close button only hides it.
	/// </summary>
	private void OnJinbiClickBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		if (go == jinbiTishiInfo.huodeBtn.gameObject)
		{
			Singleton<AudioManager>.instance.IsPause(false);
			MonoBehaviourSingleton<IronSourceSdkManager>.GetSingleton().showRewardAd(IronSourceSdkManager.dead_rv, IronSourceSdkManager.dead_rv, (bool isWatched) => {
				Singleton<AudioManager>.instance.IsPause(true);
				if (isWatched) {
					int moneydengji = GameUtils.GetPlayerPrefsInt("moneyDengji");
					if (moneydengji == 0)
					{
						moneydengji = 1;
                    }
                    int chaopiao = GameUtils.GetPlayerPrefsInt("chaopiao");
                    LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(moneydengji.ToString());
                    if (levelJsonData != null)
                    {
                        GameUtils.SetPlayerPrefsInt("chaopiao", chaopiao + levelJsonData.AdMoney);
                        RefreshKaishi();
                        KaishiInfo.tweenAnimation.tween.Restart();
					}
					ShowJinbiTishi(false);
				}
			});
		}
		else if (go == jinbiTishiInfo.guanbiBtn.gameObject)
		{
			ShowJinbiTishi(false);
		}
	}

	private void OnXinshouYindaoClickBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		if (go == xinshouyindaoInfo.guanbi.gameObject)
		{
			ShowXinshouYindao(false);
		}
	}

	/// <summary>
	/// Both buttons start the run, but only a watched rewarded ad starts it with the che bonus. The
	/// countdown is killed before the ad so it cannot start a second run while the ad plays.
	/// </summary>
	private void OnCheTishiClickBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		if (go == cheTishiInfo.huodeGo.gameObject)
		{
			if (cheTishiDaojishiTween != null)
			{
				cheTishiDaojishiTween.Kill();
			}
			Singleton<AudioManager>.instance.IsPause(false);
			cheTishiInfo.daojishiAs.Stop();
			MonoBehaviourSingleton<IronSourceSdkManager>.GetSingleton().showRewardAd(IronSourceSdkManager.dead_rv, IronSourceSdkManager.dead_rv,
				(bool isWatched)=>{
					Singleton<AudioManager>.instance.IsPause(true);
					if (isWatched) {
						KaishiFun(true);
					}else{
						KaishiFun();
					}
				} );
		}
		else if (go == cheTishiInfo.xiexieGo.gameObject)
		{
			KaishiFun();
		}
	}

	/// <summary>
	/// A click on either steering button ends the held-force loop started in OnGameDownBtn; both
	/// branches do the same thing.
	/// </summary>
	private void OnGameClickBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		if (go == gameInfo.dianjiLeftBtn.gameObject)
		{
			if (Singleton<GameDta>.instance.IsStart && downTween != null)
			{
				downTween.Kill();
			}
		}
		else if (go == gameInfo.dianjiRightBtn.gameObject)
		{
			if (Singleton<GameDta>.instance.IsStart && downTween != null)
			{
				downTween.Kill();
			}
		}
	}

	/// <summary>
	/// Force currently applied by a held button, tweened from 0 toward the level's BalanceUp.
	/// </summary>
	private float downForce = 0;
	private Tween downTween;
	/// <summary>
	/// The left button pushes with +1 times BalanceUp and the right button with -1. downForce
	/// restarts from 0 on each press, so the force ramps up again every time.
	/// </summary>
	private void OnGameDownBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		if (go == gameInfo.dianjiLeftBtn.gameObject)
		{
			downForce = 0;
            GameDownFun(1);
		}
		else if (go == gameInfo.dianjiRightBtn.gameObject)
		{
			downForce = 0;
			GameDownFun(-1);
		}
	}

	/// <summary>
	/// Tweens downForce to BalanceUp * value over clickSmoothTime and adds downForce to the physics
	/// on every tween update. On completion it calls itself, which then tweens from the target to
	/// the same target, so the full force keeps being applied until a click kills the tween or
	/// IsStart becomes false. Example: BalanceUp 4, value -1 and time 0.2 ramp from 0 to -4, then
	/// hold at -4.
	/// </summary>
	private void GameDownFun(int value)
	{
		if (Singleton<GameDta>.instance.IsStart)
		{
			int pinghengDengji = GameUtils.GetPlayerPrefsInt("pinghengDengji");
			if (pinghengDengji == 0)
			{
				pinghengDengji = 1;
			}
			LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(pinghengDengji.ToString());
			if (levelJsonData != null)
			{
				if (downTween != null)
				{
					downTween.Kill();
				}
				float time = Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.clickSmoothTime.Trim()).Value;
				downTween = DOTween.To(() => { return downForce; }, x => downForce = x, levelJsonData.BalanceUp * value, time).SetEase(Ease.Linear).OnUpdate(() =>
				{
					Singleton<PhysicalController>.instance.AddForce(downForce);
                }).OnComplete(() =>
                {
	                GameDownFun(value);
                });
			}
		}
	}

	/// <summary>
	/// Drag distance summed since the drag began, with the opposite sign to eventData.delta.x;
	/// reset when the drag ends.
	/// </summary>
	private float deltaX;
	/// <summary>
	/// Tilt angle from the previous AddForce frame. A value of 0 means no previous frame in this
	/// drag, which skips the reverse check.
	/// </summary>
	private float lastEulerAnglesZ;
	private bool isGameDrag = false;
	private void OnGameDragBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		deltaX -= eventData.delta.x;
		if (Singleton<GameDta>.instance.xinshouYindaoEnum == XinshouYindaoEnum.Huaping_2)
		{
			// Closes the tutorial only once the finger has moved more than 1 and the overlay has
			// been open for more than a second.
			if (Mathf.Abs(deltaX) > 1 && (Time.time - xinshouYindaoTime) > 1)
			{
				ShowXinshouYindao(false);
				AdjustSdkManager.CheckEvent ("Guide_Move");
			}
		}
		// The first drag event registers AddForce as a per-frame update; later events only change
		// deltaX. The update keeps running until OnEndDragBtn removes it.
		if (!isGameDrag)
		{
			isGameDrag = true;
			Tick.RemoveUpdate(AddForce);
			Tick.AddUpdate(AddForce);
		}
	}

	/// <summary>
	/// Clears the accumulated drag and the tilt history so the next drag starts from neutral.
	/// </summary>
	private void OnEndDragBtn(GameObject go, PointerEventData eventData, object parameter)
	{
		deltaX = 0;
		isGameDrag = false;
		Tick.RemoveUpdate(AddForce);
		lastEulerAnglesZ = 0;
	}

	/// <summary>
	/// Runs every frame during a drag while isMoveX is set. The force scales linearly with deltaX
	/// up to a quarter of the screen width, then saturates at plus or minus BalanceUp. Example: a
	/// width of 1080 gives 270 by integer division, so deltaX 135 gives 0.5 * BalanceUp and deltaX
	/// -400 gives -BalanceUp.
	/// </summary>
	private void AddForce()
	{
		if (Singleton<GameDta>.instance.isMoveX)
		{
			int pinghengDengji = GameUtils.GetPlayerPrefsInt("pinghengDengji");
			if (pinghengDengji == 0)
			{
				pinghengDengji = 1;
			}
			LevelJsonData levelJsonData = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(pinghengDengji.ToString());
			if (levelJsonData != null)
			{
				float force = levelJsonData.BalanceUp;
				float A = 0f;
				if (deltaX > Screen.width / 4)
				{
					force = levelJsonData.BalanceUp;
				}
				else if (deltaX < -Screen.width / 4)
				{
					force = -levelJsonData.BalanceUp;
				}
				else
				{
					A = Singleton<PhysicalController>.instance.GetEulerAnglesZ();
					force = deltaX / (Screen.width / 4) * levelJsonData.BalanceUp;
				}
				reverseForceCoefficient = 1;
				// If the tilt angle rose since the last frame while deltaX is positive, or fell
				// while deltaX is negative, the force is multiplied by ReverseForceCoefficient for
				// this frame.
				if (lastEulerAnglesZ != 0)
				{
					if (lastEulerAnglesZ - Singleton<PhysicalController>.instance.GetEulerAnglesZ() < 0 && deltaX > 0)
					{
						reverseForceCoefficient = Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.ReverseForceCoefficient.Trim()).Value;
					}
					else if (lastEulerAnglesZ - Singleton<PhysicalController>.instance.GetEulerAnglesZ() > 0 && deltaX < 0)
					{
						reverseForceCoefficient = Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.ReverseForceCoefficient.Trim()).Value;
					}
				}
				lastEulerAnglesZ = Singleton<PhysicalController>.instance.GetEulerAnglesZ();
				// Adds a term of SlidingForceCoefficient times the drunk meter, given the sign of
				// force; when force is exactly 0 the term stays positive. The final force is force
				// * reverseForceCoefficient + sa.
				float sa = Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.SlidingForceCoefficient.Trim()).Value * gameInfo.zuijiuduSlider.value;
				if (force < 0)
				{
					sa = -sa;
				}
				Singleton<PhysicalController>.instance.AddForce(force * reverseForceCoefficient + sa);
			}
		}
	}
}
