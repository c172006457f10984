/*
 * Captures the current camera view into a render texture and shows a tint screen. It then runs a
 * 0.2 s texture flash and, when that flash finishes, renders the effects camera into the same
 * texture before calling the caller's handler. The play is untimed, so base Update only calls the
 * empty UpdateEffect and the effect stays in its Forward state until switched off.
 */
using UnityEngine;
using System.Collections;

public class CameraEffectFreeze : CameraEffectBase 
{
    [SerializeField]
    private RenderTexture m_renderTexture;
    [SerializeField]
    private TintScreen tintScreen;

    private CameraEffectsManager.EffectFinished m_finishedHandler;

    public void PlayEffect( CameraEffectsManager.EffectFinished finishedHandler )
    {
        m_finishedHandler = finishedHandler;

        m_isTimed = false;

        // Both handlers are null: the caller's handler is kept in m_finishedHandler and called
        // from FreezeAgain instead of by the base timeline.
        PlayEffect(null, null);
    }

    protected override void EffectOn()
    {
        StartCoroutine(DelayFreezeScreen());
    }

    private IEnumerator DelayFreezeScreen()
    {
        // Waits until this frame's rendering is complete before rendering the camera again into
        // the texture.
        yield return new WaitForEndOfFrame();

        Camera camera = GameManager.CameraManager.CurrentCamera.Camera;

        Rect savedRect    = camera.rect;
        Rect cameraRect   = savedRect;
        cameraRect.y      = 0;
        cameraRect.height = 1;
        cameraRect.x      = 0;
        // The camera draws over the full viewport into the texture, and its own rect is put back
        // afterwards.
        cameraRect.width  = 1;

        camera.rect         = cameraRect;
        camera.targetTexture = m_renderTexture;
        camera.Render();

        camera.targetTexture = null;
        camera.rect          = savedRect;

        tintScreen.enabled = true;
        tintScreen.SetColor(new Color(0, 0, 0, 0));

        yield return new WaitForEndOfFrame();

        // The texture flash uses manual end, so FreezeAgain runs while its tint screen is still up
        // and then switches it off.
        GameManager.CameraEffectsManager.DoTextureFlash(0.2f, FreezeAgain);
    }

    private void FreezeAgain()
    {
        //Render to the frame buffer to freeze the screen
        Camera effectCam = GameManager.CameraEffectsManager.EffectCamera;
        effectCam.targetTexture = m_renderTexture;
        effectCam.Render();
        effectCam.targetTexture = null;

        //Shut off the tint screen
        GameManager.CameraEffectsManager.TextureFlash.SetEffectOff();

        m_finishedHandler();
    }

    protected override void EffectOff()
    {
        tintScreen.enabled = false;
    }

    protected override void UpdateEffect()
    {
    }
}
