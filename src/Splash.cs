/*
 * Splash window that waits briefly, calls OnStart, and fades in each texture of SplashCol in turn.
 * It then waits 2.5 seconds, calls OnFinish and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Assets.Scripts;

public class Splash : GeneralWnd<Splash>
{
    public Texture2D[] SplashCol;
    public Image SplashImage;
    int Index;
    public System.Action OnFinish;
    public System.Action OnStart;
	// 滑動
    public void MoveUp() {
        
    }

    // Use this for initialization
    protected IEnumerator Start()
    {
        // The frame and half-second waits give a caller time to assign OnStart and OnFinish right
        // after creating the window.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForEndOfFrame();
        if (OnStart != null){
            OnStart();
        }
        while (Index < SplashCol.Length)
        {
            Texture2D texture = SplashCol[Index];
			SplashImage.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),Vector2.zero,1);
            
            Color color = new Color(255, 255, 255, 0);
            float t = 0;
            // t grows by frame time until it passes 1, so each image fades for about one second;
            // an empty SplashCol goes straight to the final wait.
            while (t <= 1)
            {
                t += Time.deltaTime;
                color.a = TalvoviaTool.Lerp(0, 1, t);
                SplashImage.color = color;
                yield return new WaitForEndOfFrame();
            }
            Index++;
        }
        yield return new WaitForSeconds(2.5f);
        if (OnFinish != null)
        {
            OnFinish();
        }
        GeneralWnd<Splash>.DestroyWnd();
    }
}
