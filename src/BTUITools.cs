/*
 * Static UI helpers shared by windows. They cover a reward-ad button with a cooldown countdown, a
 * number that counts between two values, a flag that removes ads after any purchase, and a sprite
 * swap for each language. LangIndex is set at start-up by GameMainObj and selects the entry in
 * per-language arrays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BT.Network.Protocols;

public static class BTUITools {
	/// <summary>
	/// 語系用的Index
	/// </summary>
	public static int LangIndex = 0;

	/// <summary>
	/// 更新廣告計數器
	/// </summary>
	/// <param name="CountDownObj">Count down object.</param>
	/// <param name="ADCoinBtn">AD coin button.</param>
	/// <param name="ADCoin">AD coin.</param>
	/// <param name="CallBack">Call back.</param>
	public static void UpdateADCoin(GameObject CountDownObj,GameObject ADCoinBtn,Text ADCoin,Action CallBack)
	{
		DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount ();
		DateTime NowTime = GData.g_PlayerData.GetTime ();
		// The cooldown ends at the last ad time plus ADCDTime hours in ticks. For example,
		// ADCDTime 0.5 adds 18,000,000,000 ticks.
		long TargetTime = account.LastADCoinTime + (long)(ParameterManager.g_Self.ADCDTime * TimeSpan.TicksPerHour);
		UIEventListener listener = UIEventListener.Get (ADCoinBtn);
		if (NowTime.Ticks > TargetTime) {
			ADCoin.text = "+" + ParameterManager.g_Self.ADCoin.ToString();
			// Captured for each binding; it blocks repeat taps while an ad is pending and is
			// cleared when the ad result arrives.
			bool IsClickAD = false;
			listener.onClick = () => {
				GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
				if (IsClickAD) {
					return;
				}
				IsClickAD = true;
				CallBackManager cm = GameMainObj.g_Self.gameObject.AddComponent<CallBackManager>();
				AdvertisementManager.ShowRewardAd((isDisplay,isSuccess) => {
					IsClickAD = false;
					cm.Finish(()=>{
						MainWnd.UpdateSound();
						if (isDisplay) {
							if(isSuccess){
								account = GData.g_PlayerData.GetAccount ();
								// Only a shown and successful ad restarts the cooldown from now.
								// The recursive call then rebinds the button to its countdown
								// state.
								account.LastADCoinTime = GData.g_PlayerData.GetTime().Ticks;
								GData.g_PlayerData.UpdateData(account);
								if(CallBack != null ){ CallBack(); }
								UpdateADCoin(CountDownObj,ADCoinBtn,ADCoin,CallBack);
							}							
						} else {
							// When no ad was shown, a tip panel appears and destroys itself on
							// tap.
							GameObject TipAds=GameObject.Instantiate(Resources.Load("ResGUI/Unit/TipAds") as GameObject, MainScreen.g_Self.transform);
							TipAds.SetActive (true);
							UIEventListener tipListener = UIEventListener.Get (TipAds);
							tipListener.onClick = () => {
								GameObject.Destroy(TipAds);
							};
						}
					});
				});
			};
		} else {
			listener.onClick = () => {
				GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
			};
			// During cooldown, taps only play a sound. When the countdown finishes it calls
			// UpdateADCoin again, which switches the button back to the reward state.
			Countdown.Set (CountDownObj, TargetTime - NowTime.Ticks, () => {
				UpdateADCoin(CountDownObj,ADCoinBtn,ADCoin,CallBack);
			}, (countdown) => {
				// The tick count becomes a DateTime formatted as mm:ss, so hours are dropped; for
				// example, 1 h 5 m 3 s shows "05:03".
				ADCoin.text = new DateTime(countdown.m_lRTime).ToString("mm:ss");
			},true);
		}		
	}

	/// <summary>
	/// 文字經過一定時間的轉換效果
	/// </summary>
	/// <param name="text">呈現用的Text</param>
	/// <param name="FromNum">From</param>
	/// <param name="ToNum">To</param>
	/// <param name="Format">格式</param>
	/// <param name="CallBack">Call back.</param>
	/// <param name="Second">Second time.</param>
	public static void UpdateTextEffect(Text text,int FromNum,int ToNum,string Format,Action CallBack,float Second = 0.4f){
		if (string.IsNullOrEmpty (Format)) {
			Format = "{0}";
		}
		Countdown.Set(GameMainObj.g_Self.gameObject, Second,() => {
			if(CallBack != null){ CallBack(); }
		}, (countdown) => {
			// m_lRTime is taken as a fraction of Second in ticks. For example, Second 0.4 is
			// 4,000,000 ticks, so 1,000,000 gives 0.25. The lerp takes ToNum as its first endpoint
			// and FromNum as its second.
			float Percentage = countdown.m_lRTime / (Second * TimeSpan.TicksPerSecond);
			float nowVal = TalvoviaTool.Lerp(ToNum,FromNum ,Percentage);
			// The value is cut to an int before it fills {0}.
			text.text = string.Format(Format,((int)nowVal).ToString());
		},false);
	}

	public static void AnyPurchaseRemoveAd()
	{
		DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount ();
		// An account that already has the flag is not written again.
		if (!account.RemoveAd) {
			account.RemoveAd = true;
			GData.g_PlayerData.UpdateData (account);	
		}
	}

	/// <summary>
	/// 語系用的圖片
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="Resources">Resources.</param>
	public static void LangImage(Image target,Sprite[] Resources){
		// Resources needs an entry at LangIndex; SetNativeSize then resizes the Image to the new
		// sprite.
		target.sprite = Resources [LangIndex];
		target.SetNativeSize ();
	}
}
