/*
 * Drives a loaded character model through a scripted list of actions. AnimalActionCol picks each
 * step, and V3Col and Value hold that step's vector and numeric parameters at the same index.
 * Start saves the default local transform, asks a shared coroutine host to load a random free
 * character, waits for the load, then starts the list after DelayTime. Instant steps call Next
 * straight away; timed steps start a coroutine that calls Next when it ends. A static table shared
 * by every instance marks which character Xids are taken, so controllers avoid picking the same
 * one; if none is free the controller stops before its first action.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BT.Network.Protocols;

public class AnimalController : GeneralObj {

	public enum AnimalAction{
		/// <summary>
		/// 改變動作
		/// </summary>
		ChangeAction,
		/// <summary>
		/// 移動
		/// </summary>
		Move,
		/// <summary>
		/// 隨機移動
		/// </summary>
		RandomMove,
		/// <summary>
		/// 設置位置
		/// </summary>
		SetPosition,
		/// <summary>
		/// 等待
		/// </summary>
		Wait,
		/// <summary>
		/// 該變縮放
		/// </summary>
		Scale,
		/// <summary>
		/// 該變角度
		/// </summary>
		Rotation,
		/// <summary>
		/// 改變角色
		/// </summary>
		ChangeCharacter,
		/// <summary>
		/// 循環最頭
		/// </summary>
		Loop,
		/// <summary>
		/// 隨機動作
		/// </summary>
		RandomAction,
	}
	[Header("角色行為")]
	public AnimalAction[] AnimalActionCol = new AnimalAction[]{};
	[Header("Move,RandomMove:移動的目標座標 SetPosition:直接變換的座標 Scale:目標Scale Rotation:目標角度")]
	public Vector3[] V3Col = new Vector3[]{};
	[Header("Move:移動的速度 RandomMove:移動速度最大最小值 Scale,Rotation:花費時間  Wait:等待秒數 ChangeAction:動作參數")]
	public Vector2[] Value = new Vector2[]{};
	[Header("角色將會產在此物件底下 該物件讓你設置大小角度 ")]
	public Transform AnimalTransform;
	[Header("啟動延遲")]
	public float DelayTime;


	/// <summary>
	/// The Animator found in the loaded model's children; it stays null until the first load
	/// finishes, so the animation steps check it.
	/// </summary>
	private Animator Animal;
	private bool IsLoadFinish;
	private bool IsDisable;
	/// <summary>
	/// Starts at -1 so the first Next moves it to 0; Loop sets it back to -1.
	/// </summary>
	private int ActionIndex = -1;
	/// <summary>
	/// This instance's slot in CharacterIDCol, or -1 while it holds none.
	/// </summary>
	private int UsingIndex = -1;

	/// <summary>
	/// 是否建立過識別清單
	/// </summary>
	private static bool IsIni = false;
	/// <summary>
	/// 記錄角色是否有被使用
	/// XID,isUsing
	/// </summary>
	private static KeyValuePair<uint,bool>[] CharacterIDCol;
	/// <summary>
	/// Builds the table on the first read after start-up or after ReLoad.
	/// </summary>
	private static KeyValuePair<uint,bool>[] GetCharacterIDCol{
		get{
			if (!IsIni) {
				Load ();
				IsIni = true;
			}
			return CharacterIDCol;
		}
	}

	/// <summary>
	/// 切換時 需要重新讀取 但動物是否在使用不會變
	/// </summary>
	public static void ReLoad(){
		// Only clears the flag; the next read of GetCharacterIDCol rebuilds the table.
		IsIni = false;
	}

	/// <summary>
	/// 建立清單
	/// </summary>
	private static void Load(){
		// One entry per character in the player's collection, each marked free. UsingIndex points
		// into this array's order.
		CharacterIDCol = GData.g_PlayerData.CharacterCol.Col.Values.Select (r => new KeyValuePair<uint,bool>(r.Xid,false)).ToArray();
	}

	Vector3 DefaultPos = Vector3.zero;
	Vector3 DefaultRotation = Vector3.zero;
	Vector3 DefaultScale = Vector3.zero;
	IEnumerator Start(){
		// 記錄預設
		DefaultPos = transform.localPosition;
		DefaultRotation = transform.localEulerAngles;
		DefaultScale = transform.localScale;
		// 創造角色
		ChangeCharacter();
		// Waits until the model is loaded before the action list starts; with no character free it
		// never starts.
		while (!IsLoadFinish) {
			// Set by CreateCharacter when every slot is taken; the loop then exits without
			// starting any action.
			if (IsDisable) {
				yield break;
			}
			yield return new WaitForEndOfFrame ();
		}
		StartCoroutine(Delay());
	}

	IEnumerator Delay(){
		// 啟動延遲
		yield return new WaitForSeconds (DelayTime);
		Next();
	}

	/// <summary>
	/// 執行下一段
	/// </summary>
	private void Next(){
		// Once the index passes the end, no further coroutine is started and the sequence stops.
		ActionIndex++;
		if (ActionIndex >= AnimalActionCol.Length) {
			return;
		}
		switch(AnimalActionCol[ActionIndex]){
		case AnimalAction.ChangeAction:
			if (Animal != null) {
				Animal.SetInteger("animation", (int)Value [ActionIndex].x);
			}
			// Instant steps recurse, so a run of them finishes within one call.
			Next ();
			break;
		case AnimalAction.RandomAction:
			if (Animal != null) {
				Animal.SetInteger("animation",BT.Utility.GetRandomInt((int)Value [ActionIndex].x,(int)Value [ActionIndex].y));
			}
			Next ();
			break;
		case AnimalAction.Move:
			StartCoroutine (Move ());
			break;
		case AnimalAction.RandomMove:
			StartCoroutine (RandomMove ());
			break;
		case AnimalAction.SetPosition:
			transform.localPosition = V3Col [ActionIndex];
			Next ();
			break;
		case AnimalAction.Wait:
			StartCoroutine (Wait ());
			break;
		case AnimalAction.Scale:
			StartCoroutine (Scale ());
			break;
		case AnimalAction.Rotation:
			StartCoroutine (Rotation ());
			break;
		case AnimalAction.ChangeCharacter:
			ChangeCharacter ();
			Next ();
			break;
		case AnimalAction.Loop:
			// Resets to -1 and restores the saved transform, and Delay is run again, so DelayTime
			// is spent before every pass.
			ActionIndex = -1;
			transform.localPosition = DefaultPos;
			transform.localEulerAngles = DefaultRotation;
			transform.localScale = DefaultScale;
			StartCoroutine (Delay ());
			break;
		}
	}

	/// <summary>
	/// 創角色
	/// </summary>
	/// <returns>The character.</returns>
	protected IEnumerator CreateCharacter()
    {
        // Runs on GameMainObj's coroutine host (see ChangeCharacter), so its lifetime follows that
        // object rather than this one.
        yield return new WaitForEndOfFrame();
        KeyValuePair<uint, bool>[] characterUsingData = GetCharacterIDCol;
        if (characterUsingData.Count(r => !r.Value) == 0)
        {
            IsDisable = true;
            yield break;
        }
        // Weights are 1 for a free slot and 0 for a taken one. For example, flags
        // [true,false,false] give [0,1,1], and the first index GetRandomIndex returns becomes the
        // new slot.
        List<int> prob = characterUsingData.Select(r => r.Value ? 0 : 1).ToList();

        int index = BT.Utility.GetRandomIndex(prob, false, 1)[0];
        // The old slot is released only after the pick, while its weight is still 0, so a change
        // never picks the same character again.
        if (UsingIndex >= 0)
        {
            characterUsingData[UsingIndex] = new KeyValuePair<uint, bool>(characterUsingData[UsingIndex].Key, false);
        }
        UsingIndex = index;
        characterUsingData[UsingIndex] = new KeyValuePair<uint, bool>(characterUsingData[UsingIndex].Key, true);

        yield return new WaitForEndOfFrame();
        // The model is loaded from "Character/<Xid>/body".
        ResourcesLoadManager.LoadAsync("Character/" + characterUsingData[UsingIndex].Key + "/body", (characterObj) =>
        {
            if (Animal != null)
            {
                // The previous model is removed through its Animator's parent before the new one
                // is created under AnimalTransform.
                Destroy(Animal.transform.parent.gameObject);
            }
            Animal = (Instantiate(characterObj, AnimalTransform) as GameObject).GetComponentInChildren<Animator>();
            IsLoadFinish = true;
		});
	}

    /// <summary>
    /// 建立使用中的角色
    /// </summary>
    private void ChangeCharacter(){
		GameMainObj.g_Self.StartCoroutine (CreateCharacter ());
	}

	IEnumerator Rotation(){
		Vector3 From = transform.localEulerAngles;
		// The target goes through Quaternion.Euler(...).eulerAngles, so it lies in 0–360; for
		// example (0,-90,0) becomes (0,270,0) before each component is lerped.
		Vector3 To = Quaternion.Euler (V3Col [ActionIndex]).eulerAngles;
		
		float Duration = Value [ActionIndex].x;
		float DurationTime = 0;
		while (true) {
			DurationTime += Time.deltaTime;
			
			// Elapsed time over Duration. For example, 0.5 s into a 2 s step gives 0.25.
			// Vector3.Lerp clamps, so the last frame lands exactly on To.
			float factor = DurationTime / Duration;
			transform.localEulerAngles = Vector3.Lerp (From, To, factor);
			if (factor >= 1) {
				break;
			}
			yield return new WaitForEndOfFrame ();
		}
		Next ();
	}

	IEnumerator Scale(){
		Vector3 From = transform.localScale;
		Vector3 To = V3Col [ActionIndex];
		
		float Duration = Value [ActionIndex].x;
		float DurationTime = 0;
		while (true) {
			DurationTime += Time.deltaTime;
			
			float factor = DurationTime / Duration;
			transform.localScale = Vector3.Lerp (From, To, factor);
			if (factor >= 1) {
				break;
			}
			yield return new WaitForEndOfFrame ();
		}
		Next ();
	}

	IEnumerator Wait(){
		// Waits Value.x seconds.
		yield return new WaitForSeconds(Value [ActionIndex].x);
		Next();
	}
	
	IEnumerator RandomMove(){
		Vector3 From = transform.localPosition;
		Vector3 To = V3Col [ActionIndex];

		// Distance over a random speed between x and y. For example, distance 6 at speed 3 gives 2
		// seconds.
		float Duration = (To - From).magnitude / BT.Utility.GetRandomFloat(Value [ActionIndex].x,Value [ActionIndex].y);
		float DurationTime = 0;
		while (true) {
			DurationTime += Time.deltaTime;
			
			float factor = DurationTime / Duration;
			transform.localPosition = Vector3.Lerp (From, To, factor);
			if (factor >= 1) {
				break;
			}
			yield return new WaitForEndOfFrame ();
		}
		Next ();
	}

	IEnumerator Move(){
		Vector3 From = transform.localPosition;
		Vector3 To = V3Col [ActionIndex];
		
		// Distance over speed Value.x. For example, (0,0,0) to (3,4,0) at speed 5 takes 1 second.
		float Duration = (To - From).magnitude / Value [ActionIndex].x;
		float DurationTime = 0;
		while (true) {
			DurationTime += Time.deltaTime;
			
			float factor = DurationTime / Duration;
			transform.localPosition = Vector3.Lerp (From, To, factor);
			if (factor >= 1) {
				break;
			}
			yield return new WaitForEndOfFrame ();
		}
		Next ();
	}

}
