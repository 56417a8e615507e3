/*
 * Gives a track item its pickup or obstacle behaviour when the snake touches it. Start makes sure
 * the item has a trigger BoxCollider and a frozen kinematic Rigidbody, then sets the inherited
 * OnTriggerEnterEvent to a handler that reacts only to colliders tagged "Snake" and dispatches on
 * EventType. The static flags IsInvincible, IsShield, IsDoublePoint and IsGetKey are shared by
 * every item in the scene, so buying a power-up on one item changes how every wall behaves. Paid
 * power-ups go through IsEnoughMoney, and walls check invincibility first, then shield charges,
 * before they remove a snake segment. Particles load asynchronously, and their callbacks use only
 * values captured before the item moves or is destroyed.
 */
using BT;
using BT.Network.Protocols;
using System;
using UnityEngine;

/// <summary>
/// 事件管理器
/// </summary>
public class SnakeEventManager : ColliderManager
{
    /// <summary>
    /// 無敵狀態
    /// </summary>
    public static bool IsInvincible;
    /// <summary>
    /// 是否有取得金鑰
    /// </summary>
    public static bool IsGetKey;
    /// <summary>
    /// 盾的狀態
    /// </summary>
    public static int IsShield;
    /// <summary>
    /// 是否雙倍積分
    /// </summary>
    public static bool IsDoublePoint = false;
    /// <summary>
    /// SnakeEvnet_EventType
    /// </summary>
    public enum EventTypeEnum
    {
        /// <summary>
        /// 未知
        /// </summary>
        None,
        /// <summary>
        /// 拿到蛇身體
        /// </summary>
        SnakeBody,
        /// <summary>
        /// 撞墙
        /// </summary>
        Wall,
        /// <summary>
        /// 矮牆
        /// </summary>
        LowWall,
        /// <summary>
        /// 拿到獎勵
        /// </summary>
        Coin,
        /// <summary>
        /// 跳躍獎勵
        /// </summary>
        Jump,
        /// <summary>
        /// 狂熱模式
        /// </summary>
        Fever,
        /// <summary>
        /// 雙倍積分
        /// </summary>
        DoublePoint,
        /// <summary>
        /// 無敵狀態
        /// </summary>
        Invincible,
        /// <summary>
        /// 盾
        /// </summary>
        Shield,
        /// <summary>
        /// 金鑰
        /// </summary>
        Key,
    }
    /// <summary>
    /// 事件類型
    /// </summary>
    [Header("事件類型")]
    public EventTypeEnum EventType;
    /// <summary>
    /// 事件參數
    /// </summary>
    [Header("事件參數,Wall:代表碰到會消去幾個蛇身 Invincible:秒數 Shield:承受傷害次數")]
    public int EventValue;
    /// <summary>
    /// 事件參數2
    /// </summary>
    [Header("事件參數,Shield Invincible DoublePoint:扣除金幣")]
    public int EventValue2;
    /// <summary>
    /// 碰撞事件
    /// </summary>
    private BoxCollider BoxCollider;

    /// <summary>
    /// 當前是否有足夠錢使用
    /// </summary>
    /// <returns></returns>
    private bool IsEnoughMoney()
    {
        // Checks the price and charges it in one step. When the money is at least EventValue2, it
        // deducts EventValue2, saves the account and plays the purchase sounds. When the money is
        // short, it returns false and changes nothing. An EventValue2 of 0 always succeeds.
        DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
        bool Result = account.Money >= EventValue2;
        if (Result == false)
            return Result;
        account.Money -= EventValue2;
        GData.g_PlayerData.UpdateData(account);
        GeneralWnd<AudioManager>.g_Self.PlaySound("ThankYou");
        GeneralWnd<AudioManager>.g_Self.PlaySound("CashMachine");
        return Result;
    }
    private void Start()
    {
        // If the object already has a BoxCollider, isTrigger is left as the scene set it; only a
        // collider added here is forced to be a trigger.
        BoxCollider = GetComponent<BoxCollider>();
        if (BoxCollider == null)
        {
            BoxCollider = gameObject.AddComponent<BoxCollider>();
            BoxCollider.isTrigger = true;
        }
        // Unity needs a Rigidbody on at least one of two colliders to send trigger events.
        // FreezeAll plus isKinematic keeps physics from moving the item.
        Rigidbody rigidbody = GetComponent<Rigidbody>() == null ? gameObject.AddComponent<Rigidbody>() : GetComponent<Rigidbody>();
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        rigidbody.isKinematic = true;
        // Any collider without the "Snake" tag is ignored. Any EventType not listed below, such as
        // None, does nothing.
        OnTriggerEnterEvent = (Collider other) =>
        {
            if (other.tag == "Snake")
            {
                switch (EventType)
                {
                    case EventTypeEnum.Key:
                        KeyEvent(other.transform);
                        break;
                    case EventTypeEnum.Shield:
                        ShieldEvent();
                        break;
                    case EventTypeEnum.DoublePoint:
                        // Touching this item while double points are on, or with too little money,
                        // does nothing at all, not even the sound.
                        if (IsDoublePoint)
                            return;
                        if (IsEnoughMoney() == false)
                            return;
                        GeneralWnd<AudioManager>.g_Self.PlaySound("PickBody");
                        IsDoublePoint = true;
                        GeneralWnd<PlayWnd>.g_Self.DoublePoints.SetActive(true);
                        break;
                    case EventTypeEnum.Invincible:
                        // A second Invincible item touched while invincibility is active is
                        // neither charged nor applied. Unlike DoublePoint, this case plays no
                        // pickup sound after paying.
                        if (IsInvincible)
                            return;
                        if (IsEnoughMoney() == false)
                            return;
                        IsInvincible = true;
                        // The flag is cleared EventValue seconds later; for example, an EventValue
                        // of 5 gives five seconds of invincibility. Until then, WallEvent and
                        // LowWallEvent fling walls away instead of removing segments.
                        Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, (float)EventValue, () =>
                        {
                            IsInvincible = false;
                        }, null, false);
                        break;
                    case EventTypeEnum.Fever:
                        GeneralWnd<PlayWnd>.g_Self.Fever();
                        break;
                    case EventTypeEnum.Jump:
                        JumpEvent();
                        break;
                    case EventTypeEnum.SnakeBody:
                        SnakeBodyEvent();
                        break;
                    case EventTypeEnum.LowWall:
                        LowWallEvent();
                        break;
                    case EventTypeEnum.Wall:
                        WallEvent();
                        break;
                    case EventTypeEnum.Coin:
                        CoinEvent(other.transform);
                        break;
                }
            }
        };
    }
    /// <summary>
    /// 跳躍事件
    /// </summary>
    private void JumpEvent()
    {
        GeneralWnd<PlayWnd>.g_Self.Jump();
    }
    /// <summary>
    /// 金鑰事件
    /// </summary>
    /// <param name="Target"></param>
    private void KeyEvent(Transform Target)
    {
        // Adds one key to the saved account and sets the shared IsGetKey flag. The item is then
        // parented to the snake, so its local position becomes the spot where the key particle
        // appears relative to the snake.
        IsGetKey = true;
        GeneralWnd<AudioManager>.g_Self.PlaySound("KeyGet");
        DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
        account.KeyNum += 1;
        GData.g_PlayerData.UpdateData(account);
        transform.parent = Target;
        Vector3 localPos = transform.localPosition;
        ResourcesLoadManager.LoadAsync("Particles/PA_PickKey", (obj) =>
        {
            GameObject Root = GameObject.Instantiate(obj as GameObject, Target);
            Root.transform.localPosition = localPos;
            // By the time the particle has loaded, the item may already be destroyed; Unity's
            // overloaded bool check on this skips the Destroy in that case.
            if (this)
            {
                GameObject.Destroy(gameObject);
            }
        });
    }
    /// <summary>
    /// 盾事件
    /// </summary>
    private void ShieldEvent()
    {
        // A shield can be bought only when no charges remain, so charges never stack across
        // purchases.
        if (IsShield > 0)
            return;
        if (IsEnoughMoney() == false)
            return;
        // IsShield is 0 here, so this sets the charge count to EventValue. With EventValue 3, the
        // next three wall or low-wall hits each use one charge instead of a segment.
        IsShield += EventValue;
        ResourcesLoadManager.LoadAsync("Particles/PA_Shield", (obj) =>
        {
            // Stored on the head segment so ShieldCrash can find and remove the visual when the
            // last charge is used.
            GameObject Shield = GameObject.Instantiate(obj as GameObject, Snake.First.transform);
            Shield.transform.localPosition = new Vector3(0f, 0f, 0.56f);
            Snake.First.Shield = Shield;
        });
    }
    /// <summary>
    /// 蛇身事件
    /// </summary>
    private void SnakeBodyEvent()
    {
        // Parent and position are captured first because DestroySelf runs before the particle
        // finishes loading.
        Transform parent = transform.parent;
        Vector3 pos = transform.position;
        ResourcesLoadManager.LoadAsync("Particles/PA_PickBody", (obj) =>
        {
            GameObject Root = GameObject.Instantiate(obj as GameObject, parent);
            Root.transform.position = pos;
        });
        GeneralWnd<AudioManager>.g_Self.PlaySound("PickBody");
        DestroySelf();
        // The new segment is created after this item is destroyed.
        GeneralWnd<PlayWnd>.g_Self.CreateSnakeBody();
    }
    /// <summary>
    /// 金幣事件
    /// </summary>
    /// <param name="Target"></param>
    private void CoinEvent(Transform Target)
    {
        // Parented to the snake so the coin travels with it during the pickup animation. localPos
        // is then the coin's position relative to the snake.
        transform.parent = Target;
        Vector3 localPos = transform.localPosition;
        ResourcesLoadManager.LoadAsync("Particles/PA_PickCoins", (obj) =>
        {
            GameObject Root = GameObject.Instantiate(obj as GameObject, Target);
            Root.transform.localPosition = localPos;
        });
        GeneralWnd<AudioManager>.g_Self.PlaySound("PickCoin");
        Vector3 from = transform.localPosition;
        Vector3 to = from + new Vector3(0f, 0f, -3f);

        // PlayTime is passed to the long overload of Countdown.Set and is also the divisor for the
        // animation fraction below.
        long PlayTime = 3 * 1000 * 1000;
        // Disabled so the coin, now moving with the snake, cannot trigger again while it animates.
        BoxCollider.enabled = false;
        Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, PlayTime, () =>
        {
            DestroySelf();
            // Each coin adds exactly 1 to the saved money, and the on-screen counter is refreshed
            // from the saved account.
            DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
            account.Money += 1;
            GData.g_PlayerData.UpdateData(account);

            GeneralWnd<PlayWnd>.g_Self.CoinText.text = account.Money.ToString();
        },
        (countdown) =>
        {
            // With t at 1 the coin sits at from; with t at 0 it sits 3 units further back along
            // the snake's local z.
            float t = ((float)countdown.m_lRTime / (float)PlayTime);
            transform.localPosition = Vector3.Lerp(to, from, t);
        });
    }
    /// <summary>
    /// 無敵狀態
    /// </summary>
    private void Invincible()
    {
        // Flings the obstacle away without harming the snake. The obstacle spins, flies to a
        // random offset (x within ±7, y from -16 to -30, z from -6 to -30) and shakes the camera,
        // then is destroyed when the timer ends.
        AutoRotation rotation = gameObject.AddComponent<AutoRotation>();
        rotation.Max = new Vector3(15f, 15f, 15f);
        rotation.Min = new Vector3(5f, 5f, 5f);
        Vector3 from = transform.localPosition;
        Vector3 to = from;
        to += new Vector3(Utility.GetRandomFloat(0, 7) * (Utility.GetRandomBool() ? 1 : -1),
            Utility.GetRandomFloat(-16f, -30f), Utility.GetRandomFloat(-6f, -30f));
        long PlayTime = (long)(7.5f * 1000 * 1000);
        // One Shock component on PlayWnd is created on first use and reused afterwards. Each hit
        // adds 3 to Times, so quick successive hits add to each other's shake.
        Shock shock = GeneralWnd<PlayWnd>.g_Self.GetComponent<Shock>();
        if (shock == null)
        {
            shock = GeneralWnd<PlayWnd>.g_Self.gameObject.AddComponent<Shock>();
            shock.TargetCamera = GeneralWnd<PlayWnd>.g_Self.PlayCamera;
            shock.S = 0.02f;
            shock.RangeMax = new Vector3(0.5f, 0.5f, 0.5f);
            shock.RangeMin = new Vector3(-0.5f, -0.5f, -0.5f);
        }
        shock.Times += 3;
        Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, PlayTime, () =>
        {
            // The guard protects against the item being destroyed by other code before the timer
            // fires or updates.
            if (this)
            {
                GameObject.Destroy(gameObject);
            }
        },
              (countdown) =>
              {
                  if (this)
                  {
                      float t = ((float)countdown.m_lRTime / (float)PlayTime);
                      transform.localPosition = Vector3.Lerp(to, from, t);
                  }
              });
    }
    /// <summary>
    /// 盾碰撞
    /// </summary>
    private void ShieldCrash()
    {
        // Called after a charge is used, so the visual is removed only when that was the last
        // charge. With 3 charges, the first two hits leave the shield in place.
        if (IsShield == 0)
        {
            GameObject Shield = Snake.First.Shield;
            Vector3 fromSc = Shield.transform.localScale;
            Vector3 toSc = fromSc * 2f;
            // The field is cleared at once while the local reference keeps the object for the grow
            // animation, so a newly bought shield can be stored without being overwritten.
            Snake.First.Shield = null;
            Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, 0.3f, () =>
            {
                GeneralWnd<AudioManager>.g_Self.PlaySound("ShieldCrash");
                GameObject.Destroy(Shield);
            },
            (countdown) =>
            {
                // Scale goes from fromSc toward twice that size as m_lRTime falls, using the fixed
                // divisor 3,000,000; the object is destroyed when the timer ends.
                Shield.transform.localScale = Vector3.Lerp(toSc, fromSc, countdown.m_lRTime / (1000 * 1000 * 3f));
            });
            GeneralWnd<AudioManager>.g_Self.PlaySound("ShieldBreak");
        }
    }
    /// <summary>
    /// 墻壁事件
    /// </summary>
    private void WallEvent()
    {
        // Order matters: invincibility is checked first and spends no shield charge. Only without
        // it does a charge absorb the hit.
        if (IsInvincible == true)
        {
            Invincible();
            return;
        }

        if (IsShield > 0)
        {
            IsShield -= 1;
            Invincible();
            ShieldCrash();
            return;
        }
        GeneralWnd<PlayWnd>.g_Self.SpeedLine.SetActive(false);
        ResourcesLoadManager.LoadAsync("Particles/PA_WallCrash", (obj) =>
        {
            GameObject.Instantiate(obj as GameObject, transform);
        });
        GeneralWnd<AudioManager>.g_Self.PlaySound("WallCrash");
        GeneralWnd<PlayWnd>.g_Self.MoveRow = false;
        // The count is read before removal so the code can tell whether the removed segment was
        // the last one.
        int Count = Snake.SnakeCount;
        // Each unshielded hit removes one segment. The removed segment then spins while it flies
        // away.
        Snake Target = Snake.RemoveSnake();
        AutoRotation rotation = Target.gameObject.AddComponent<AutoRotation>();
        rotation.Max = new Vector3(15f, 15f, 15f);
        rotation.Min = new Vector3(5f, 5f, 5f);
        Vector3 from = Target.transform.localPosition;
        Vector3 to = from;
        Action CallBack = () =>
        {
            GeneralWnd<PlayWnd>.g_Self.ShowResult();
            GameObject.Destroy(rotation);
        };
        // The last segment flies to PlayWnd.GetNearPos; any other segment flies to a random offset
        // with the same ranges as in Invincible.
        if (Count == 1)
        {
            to = GeneralWnd<PlayWnd>.g_Self.GetNearPos;
        }
        else
        {
            to += new Vector3(Utility.GetRandomFloat(0, 7) * (Utility.GetRandomBool() ? 1 : -1),
            Utility.GetRandomFloat(-16f, -30f), Utility.GetRandomFloat(-6f, -30f));
        }
        long PlayTime = (long)(7.5f * 1000 * 1000);
        Shock shock = GeneralWnd<PlayWnd>.g_Self.GetComponent<Shock>();
        if (shock == null)
        {
            shock = GeneralWnd<PlayWnd>.g_Self.gameObject.AddComponent<Shock>();
            shock.TargetCamera = GeneralWnd<PlayWnd>.g_Self.PlayCamera;
            shock.S = 0.02f;
            shock.RangeMax = new Vector3(0.5f, 0.5f, 0.5f);
            shock.RangeMin = new Vector3(-0.5f, -0.5f, -0.5f);
        }
        shock.Times += 3;
        // ShowResult runs when this timer ends, whether or not segments remain.
        Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, PlayTime, () =>
        {
            CallBack();
        },
              (countdown) =>
              {
                  float t = ((float)countdown.m_lRTime / (float)PlayTime);
                  Target.transform.localPosition = Vector3.Lerp(to, from, t);
              });

        // Pausing happens right away, while the fly-away animation is still running on its timer.
        if (Snake.SnakeCount == 0)
        {
            GeneralWnd<PlayWnd>.g_Self.IsPause = true;
        }
    }
    /// <summary>
    /// 低墻事件
    /// </summary>
    private void LowWallEvent()
    {
        if (IsInvincible == true)
        {
            Invincible();
            return;
        }

        if (IsShield > 0)
        {
            IsShield -= 1;
            Invincible();
            ShieldCrash();
            return;
        }
        GeneralWnd<PlayWnd>.g_Self.SpeedLine.SetActive(false);
        GeneralWnd<PlayWnd>.g_Self.MoveRow = false;
        Snake Target = Snake.RemoveSnake();
        // RollTime is scaled by 10,000,000 for the long overload; for example, a RollTime of 0.5
        // gives 5,000,000.
        long Ticks = (long)(GeneralWnd<PlayWnd>.g_Self.RollTime * (1000 * 1000 * 10));
        Vector3 from = Target.transform.localPosition;
        // The first phase moves the segment RollRange along y with a random x drift of up to ±1,
        // tumbling over a hump along z.
        Vector3 to = from + new Vector3(Utility.GetRandomFloat(-1f, 1f),
            GeneralWnd<PlayWnd>.g_Self.RollRange, 0f);
        GeneralWnd<AudioManager>.g_Self.PlaySound("WallCrash");
        // This phase is timed on the wall's own object; the second phase and the other crash
        // timers use GameMainObj.
        Countdown.Set(this.gameObject, Ticks, () =>
        {
            AutoRotation rotation = Target.gameObject.AddComponent<AutoRotation>();
            rotation.Max = new Vector3(15f, 0f, 0f);
            rotation.Min = new Vector3(15f, 0f, 0f);

            // Reassigning the captured from and to starts the second phase where the first ended,
            // then lifts the segment 25 units along y over PlayTime while it spins about x.
            from = to;
            to = from + new Vector3(0f, 25f, 0f);

            Action CallBack = () =>
            {
                GeneralWnd<PlayWnd>.g_Self.ShowResult();
                GameObject.Destroy(rotation);
            };
            long PlayTime = (long)(15f * 1000 * 1000);
            Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, PlayTime, () =>
            {
                CallBack();
            },
                  (countdown) =>
                  {
                      float t = ((float)countdown.m_lRTime / (float)PlayTime);
                      Target.transform.localPosition = Vector3.Lerp(to, from, t);
                  });
        }, (countdown) =>
        {
            // time is the fraction m_lRTime / Ticks; the position and angle below take their from
            // values when it is 1 and their to values when it is 0.
            float time = TalvoviaTool.Lerp(0f, 1f, ((float)countdown.m_lRTime / (float)Ticks));
            float size = time * 2f;
            // The z offset rises and falls over the phase. At time 1, size is 2 and height is 0;
            // at time 0.5, size is 1 and height is RollHeight; at time 0, height is 0 again.
            float height = size >= 1f ? TalvoviaTool.Lerp(GeneralWnd<PlayWnd>.g_Self.RollHeight, 0f, size - 1f) :
                TalvoviaTool.Lerp(0f, GeneralWnd<PlayWnd>.g_Self.RollHeight, size);
            Target.transform.localPosition = Vector3.Lerp(to, from, time) + new Vector3(0f, 0f, -height);
            // The x angle moves from RollStartAngle at time 1 to RollFinishAngle at time 0.
            Target.transform.localEulerAngles = new Vector3(TalvoviaTool.Lerp(GeneralWnd<PlayWnd>.g_Self.RollFinishAngle,
                GeneralWnd<PlayWnd>.g_Self.RollStartAngle, time), 0f, 0f);
        });
        Shock shock = GeneralWnd<PlayWnd>.g_Self.GetComponent<Shock>();
        if (shock == null)
        {
            shock = GeneralWnd<PlayWnd>.g_Self.gameObject.AddComponent<Shock>();
            shock.TargetCamera = GeneralWnd<PlayWnd>.g_Self.PlayCamera;
            shock.S = 0.02f;
            shock.RangeMax = new Vector3(0.5f, 0.5f, 0.5f);
            shock.RangeMin = new Vector3(-0.5f, -0.5f, -0.5f);
        }
        shock.Times += 3;
        // Pausing happens right away, while the roll and lift animations are still running on
        // their timers.
        if (Snake.SnakeCount == 0)
        {
            GeneralWnd<PlayWnd>.g_Self.IsPause = true;
        }
    }
}
