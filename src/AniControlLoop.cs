using UnityEngine;

public class AniControlLoop : MonoBehaviour
{
    public string aniString;

    private Animator Animator;

    public bool IsStart;

    private float NextPlayTime;

    // Use this for initialization
    void Start()
    {
        Animator = GetComponent<Animator>();

        IsStart = true;
    }

    // Update is called once per frame
    void Update()
    { 
        // NextPlayTime starts at 0 and grows by one per play. Starting at t=5 plays on five
        // frames in a row until it catches up.
        if (IsStart && Time.time > NextPlayTime)
        {
            NextPlayTime++;

            Animator.Play(aniString);
        }
    }

    public void Stop()
    {
        IsStart = false;

        // Normalized time 1 on layer 0 jumps to the state's last frame.
        var stateHash = Animator.StringToHash(aniString);
        Animator.Play(stateHash, 0, 1);

    }
}
