/*
 * Drives the show room's capture and share buttons. Capturing hides CaptureHide until the photo is
 * ready. Sharing writes an image file under persistentDataPath, hands it to Android through a
 * java.io.File and an Intent extra, starts the activity last and closes the photo.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhotoTests
{
    [Fact]
    public void CaptureSavesAPngAndSharesItThroughAndroid()
    {
        World.Fresh();
        ShowRoom room = ShowRoomTests.Open(1);
        World.Click(room.CaptureBtn);
        Assert.False(room.CaptureHide.activeSelf);
        EngineLoop.Run(1.5f);
        Assert.True(room.CaptureHide.activeSelf);
        Assert.True(room.Photo.activeSelf);

        World.Click(room.ShareBtn);
        // The saved file's path is the first argument recorded for the java.io.File constructor,
        // and exactly one such call is expected.
        string path = (string)AndroidJavaObject.Calls.Single(c => c.Key == "java.io.File.<init>").Value[0];
        Assert.Equal(Application.persistentDataPath, Path.GetDirectoryName(path));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4));
        Assert.Contains(AndroidJavaObject.Calls, c => c.Key == "android.content.Intent.putExtra" && c.Value[1] is AndroidJavaObject);
        Assert.Equal("com.unity3d.player.UnityPlayer.startActivity", AndroidJavaObject.Calls.Last().Key);
        Assert.False(room.Photo.activeSelf);
        // The test removes the shared file so later runs start without it.
        File.Delete(path);
    }
}
