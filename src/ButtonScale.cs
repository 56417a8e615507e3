/*
 * Animates Target's scale from Normal to Press while the button is held and back on release, over
 * EffectTime, one step per Update.
 */
using UnityEngine;

public class ButtonScale : MonoBehaviour {
	/// <summary>
	/// 縮放的物件，沒有的話就是物件自己
	/// </summary>
	public Transform Target;
	/// <summary>
	/// Normal Scale
	/// </summary>
	public Vector3 Normal;
	/// <summary>
	/// Press Scale
	/// </summary>
	public Vector3 Press;
	/// <summary>
	/// 特效時間
	/// </summary>
	public float EffectTime = 0.1f;

	private float CurrentTime;
	private bool IsEnable;
	private bool IsPress;

	void Start () {
		if (!Target) {
			Target = transform;
		}
		UIEventListener.Get (gameObject).onPress = (bool isPress) => {
			if(CurrentTime >= EffectTime){
				CurrentTime = 0;
			}else{
				// A release partway through starts the reverse at the matching point. For example,
				// with EffectTime 0.1, a release at 0.03 gives 0.07, which keeps the same scale.
				CurrentTime = EffectTime - CurrentTime;
			}
			IsEnable = true;
			IsPress = isPress;
		};
	}

	void Update () {
		if (IsEnable) {
			Vector3 Scale = (IsPress?Vector3.Lerp(Normal,Press,CurrentTime / EffectTime):Vector3.Lerp(Press,Normal,CurrentTime / EffectTime));
			Target.localScale = Scale;
			if(CurrentTime >= EffectTime){
				IsEnable = false;
			}
			CurrentTime += Time.deltaTime;
		}
	}
}
