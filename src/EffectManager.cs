/*
 * Spawns a background weather effect under this object when it starts, but only the cloud mode
 * does anything. For clouds, a coroutine loops forever on a newly created child holder. Each pass
 * switches between offset set A and set B, loads a random cloud prefab asynchronously, and gives
 * the cloud a random position, scale and drift step. It then waits a random interval. Each cloud
 * is moved and then destroyed by a Countdown registered on this manager's game object.
 */
using System.Collections;
using BT;
using UnityEngine;

public class EffectManager : GeneralWnd<EffectManager>
{
    public enum EffectModeEnum
    {
        None, Cloud, Rain, Snow
    }

    public EffectModeEnum EffectMode;

    GameObject EffectGameObject;

    [Header("雲的存活時間")]
    public float LifeTime;
    [Header("雲的創建最大秒數")]
    public float CreateCloudMaxSecond;
    [Header("雲的創建最小秒數")]
    public float CreateCloudMinSecond;
    [Header("雲的大小最大值")]
    public Vector3 CloudMaxSize;
    [Header("雲的大小最小值")]
    public Vector3 CloudMinSize;
    [Header("雲出生位置與攝影機偏移量最大值A組")]
    public Vector3 CloudOffsetMaxA;
    [Header("雲出生位置與攝影機偏移量最小值A組")]
    public Vector3 CloudOffsetMinA;
    [Header("雲出生位置與攝影機偏移量最大值B組")]
    public Vector3 CloudOffsetMaxB;
    [Header("雲出生位置與攝影機偏移量最小值B組")]
    public Vector3 CloudOffsetMinB;
    [Header("雲移動向量最大值")]
    public Vector3 CloudSpeedMax;
    [Header("雲移動向量最小值")]
    public Vector3 CloudSpeedMin;

    /// <summary>
    /// Flips on every pass. Spawns therefore alternate between offset set B and set A, starting
    /// with B because the flag begins false.
    /// </summary>
    bool IsUpRowCloud = false;

    void Start()
    {
        CreateEffect();
    }

    void CreateEffect()
    {
        // Destroying the old holder stops its cloud coroutine, which runs on a component of that
        // holder. Calling CreateEffect again therefore replaces the spawner instead of adding a
        // second one. Clouds already spawned are parented to the manager, not the holder, so they
        // last until their own countdown ends.
        if (EffectGameObject != null)
            Destroy(EffectGameObject);

        EffectGameObject = new GameObject();
        EffectGameObject.transform.parent = transform;
        EffectGameObject.transform.localPosition = Vector3.zero;

        switch (EffectMode)
        {
            case EffectModeEnum.None:
                break;

            case EffectModeEnum.Cloud:
                // The coroutine is started on a GeneralObj added to the holder, not on the
                // manager, so it lives and dies with the holder.
                EffectGameObject.AddComponent<GeneralObj>().StartCoroutine(CloudEffect());
                break;

            case EffectModeEnum.Rain:
                break;

            case EffectModeEnum.Snow:
                break;
        }
    }

    IEnumerator CloudEffect()
    {
        while (true)
        {
            Vector3 CloudOffsetMax = Vector3.zero;
            Vector3 CloudOffsetMin = Vector3.zero;

            if (IsUpRowCloud)
            {
                CloudOffsetMax = CloudOffsetMaxA;
                CloudOffsetMin = CloudOffsetMinA;
            }
            else
            {
                CloudOffsetMax = CloudOffsetMaxB;
                CloudOffsetMin = CloudOffsetMinB;
            }
            IsUpRowCloud = !IsUpRowCloud;

            // Loading is asynchronous, so the cloud appears some time after this pass. The lambda
            // captures this pass's CloudOffsetMin and CloudOffsetMax locals, so flipping the flag
            // later does not change which offset set it uses.
            ResourcesLoadManager.LoadAsync("Clouds/_Prefabs/Cloud_0" + Utility.GetRandomInt(1, 6), (UnityEngine.Object Obj) =>
            {
                GameObject Cloud = Instantiate(Obj, transform) as GameObject;
                // The offset is random on each axis independently. For example, a min x of -5 and
                // a max x of 5 puts x anywhere from 5 left to 5 right of the manager's world
                // position.
                Cloud.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(CloudOffsetMin.x, CloudOffsetMax.x),
                    UnityEngine.Random.Range(CloudOffsetMin.y, CloudOffsetMax.y), UnityEngine.Random.Range(CloudOffsetMin.z, CloudOffsetMax.z));
                Cloud.transform.localScale = new Vector3(UnityEngine.Random.Range(CloudMinSize.x, CloudMaxSize.x),
                    UnityEngine.Random.Range(CloudMinSize.y, CloudMaxSize.y), UnityEngine.Random.Range(CloudMinSize.z, CloudMaxSize.z));

                Vector3 Speed = new Vector3(UnityEngine.Random.Range(CloudSpeedMin.x, CloudSpeedMax.x),
                    UnityEngine.Random.Range(CloudSpeedMin.y, CloudSpeedMax.y), UnityEngine.Random.Range(CloudSpeedMin.z, CloudSpeedMax.z));

                // LifeTime sets the countdown length, and the end callback destroys the cloud.
                // Speed is a fixed step added to the world position on every Countdown tick, not
                // scaled by elapsed time.
                Countdown.Set(gameObject, LifeTime, () =>
                {
                    Destroy(Cloud.gameObject);
                }, (Countdown countdown) =>
                {
                    Cloud.transform.position += Speed;
                });
            });

            // The loop never exits, so spawning stops only when the holder object is destroyed.
            yield return new WaitForSeconds(UnityEngine.Random.Range(CreateCloudMinSecond, CreateCloudMaxSecond));
        }
    }
}
