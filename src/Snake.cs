/*
 * Keeps the snake's segments as a doubly linked list with static head and tail pointers and a
 * count. CreateSnake appends a segment one block below the tail and gives only the head a trigger
 * collider and a kinematic rigidbody. Move drives the head and drags each follower onto its
 * predecessor's previous horizontal position, and RemoveSnake detaches the head and promotes the
 * next segment.
 */
using UnityEngine;

public class Snake : GeneralObj
{
    public const string SnakeTag = "Snake";

    public static Snake First;
    public static Snake Last;

    public Snake Next;
    public Snake Previous;

    public Animator Controll;

    public static int SnakeCount;

    [HideInInspector]
    public GameObject Shield;


    private static void IniSnakeHead(Snake Head)
    {
        if (Head == null)
        {
            return;
        }

        // The trigger is added only if none exists; the rigidbody below is fetched or added, then
        // made kinematic and frozen.
        if (!Head.GetComponent<BoxCollider>())
        {
            BoxCollider Col = Head.gameObject.AddComponent<BoxCollider>();
            Col.size = new Vector3(0.5f, 0.7f, 0.7f);
            Col.isTrigger = true;
        }

        Rigidbody R = Head.GetComponent<Rigidbody>() == null ? Head.gameObject.AddComponent<Rigidbody>() : Head.GetComponent<Rigidbody>();
        R.constraints = RigidbodyConstraints.FreezeAll;
        R.isKinematic = true;

        Head.tag = SnakeTag;
        Head.name = "SnakeHead";
    }

    public static void CreateSnake(Object Prefab, Transform Parent)
    {
        Snake S = (Instantiate(Prefab, Parent) as GameObject).AddComponent<Snake>();
        SnakeCount += 1;

        SnakeEventManager EventManager = S.GetComponent<SnakeEventManager>();

        S.Controll = S.GetComponentInChildren<Animator>();
        S.Controll.SetInteger("animation", 6);

        if (EventManager != null)
        {
            Destroy(EventManager);
        }

        // The first segment created becomes the head and gets the collision setup.
        if (!First)
        {
            IniSnakeHead(S);

            First = S;
        }

        if (!Last)
        {
            Last = S;
        }
        else
        {
            Last.Next = S;
            S.Previous = Last;
            // Each appended segment sits one BlockSize below the tail, e.g. y 0, then -1, then -2
            // for a block size of 1.
            S.transform.localPosition = Last.transform.localPosition + new Vector3(0, -GeneralWnd<PlayWnd>.g_Self.BlockSize, 0);

            BoxCollider Col = S.GetComponent<BoxCollider>();

            if (Col != null)
            {
                // Appended segments lose their own BoxCollider, leaving collisions to the head.
                Destroy(Col);
            }

            Last = S;


        }
    }

    public void Move(Vector3 Pos)
    {
        // Followers update before the head moves, and Follow recurses to the tail first, so each
        // segment copies its predecessor's x and z from before this move.
        if (Next != null)
        {
            Next.Follow();
        }

        transform.localPosition = Pos;
    }

    public void MoveOffset(Vector3 Offset)
    {
        if (Next != null)
        {
            Next.MoveOffset(Offset);
        }

        transform.localPosition += Offset;
    }

    void Follow()
    {
        if (Next != null)
        {
            Next.Follow();
        }

        Vector3 Temp = transform.localPosition;
        // Only x and z follow; each segment keeps its own y.
        transform.localPosition = new Vector3(Previous.transform.localPosition.x, Temp.y, Previous.transform.localPosition.z);
    }

    public static Snake RemoveSnake()
    {
        if (SnakeCount == 0)
        {
            return null;
        }
        else
        {
            Snake TempS = null;

            if (First != null)
            {
                TempS = First;
                // The removed head's collider is disabled, and the next segment becomes the head
                // with its own collider setup.
                TempS.GetComponent<BoxCollider>().enabled = false;

                IniSnakeHead(First.Next);

                First = First.Next;
            }

            SnakeCount -= 1;

            return TempS;
        }
    }
}
