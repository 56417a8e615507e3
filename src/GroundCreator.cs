/*
 * A ground segment that adds itself to PlayWnd's shared GroundCreatorCol on start and removes
 * itself when destroyed. Calculate is called from outside. Once the segment's local y drops to -10
 * or below, Calculate spawns exactly one following segment. At -70 or below it destroys the
 * segment.
 */
using BT;
using UnityEngine;

public class GroundCreator : GeneralObj
{

	[Header("該物件產生後經過幾個Block將會產生下個物件")]
	public int BlockNumCreate;
	[Header("當需要產生下個物件時,依照當下經過的Block數選擇適當的物件池(需與GroupCol的Size一致)")]
	public int[] BlockNumStepCol;
	[Header("物件池集合")]
	public ObjManager[] GroupCol;

	bool IsCreateNext = false;

	void Start()
	{
        PlayWnd.GroundCreatorCol.Add(this);
	}

	public override void DestroySelf()
	{
		PlayWnd.GroundCreatorCol.Remove(this);
		base.DestroySelf();
	}

	public void Calculate()
	{
		if (!IsCreateNext)
		{
			if (transform.localPosition.y <= -10)
                CreateNext();
		}

		if (transform.localPosition.y <= -70) 
        {
			DestroySelf();
		}
	}

    public GroundCreator CreateNext()
    {
        IsCreateNext = true;

        int PoolIndex = 0;

        // Picks the last step value that is below the current BlockNum. For example, steps {0, 10,
        // 30} with BlockNum 15 give index 1. The loop stops at the first step that is not below
        // BlockNum, so steps must be in ascending order.
        for (int i = 0; i < BlockNumStepCol.Length; i++)
        {
            if (BlockNumStepCol[i] < GeneralWnd<PlayWnd>.g_Self.BlockNum)
                PoolIndex = i;
            else
                break;
        }

		GroundCreator[] Group = GroupCol[PoolIndex].Group;

        // Instantiates a random segment from the chosen pool under PlayWnd's GroundTransform.
        return Instantiate(Group[Utility.GetRandomIndex(Group.Length, false, 1)[0]], 
            GeneralWnd<PlayWnd>.g_Self.GroundTransform);
    }
}
