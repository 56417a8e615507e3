using UnityEngine;

public class ReturnBtn : GeneralObj
{
    // Start is called before the first frame update
    void Start()
    {
        // Makes the button visible as soon as the object starts.
        ObjShow(true);
    }

    protected override void Ini()
    {
        base.Ini();
    }
}
