/*
 * Shows a loading sprite while a connection is active. Initialization registers UpdateState as the
 * connected callback on both the Firebase and download managers and starts hidden; each callback
 * then shows the layer on true and hides it on false. Show resets the timer and picks a random
 * face sprite, kept fully transparent. Update reveals the sprite only once kDELAY_TIME seconds
 * have passed, so short connections never flash it. DisposeObject clears both callbacks.
 */
using UnityEngine;


/// <summary> 接続時のロード画面 </summary>
public class UINetworkProgress : Bratara.H5Layer
{
    [SerializeField] private UISprite   m_SpriteProgress     = null;
    [SerializeField] private float      kDELAY_TIME          = 0.25f;

    private float m_fShowTime = 0.0f;

    #region Override Methods..

    public override void DisposeObject()
    {
        Bratara.SingletonGameObject<Bratara.FirebaseManager>.Instance.SetOnConnectedDB(null);
        Bratara.SingletonGameObject<Bratara.DownloadManager>.Instance.SetOnConnected(null);
    }

    private void Update()
    {
        m_fShowTime += Time.deltaTime;
        if (m_fShowTime <= kDELAY_TIME)
            return;

        m_SpriteProgress.alpha = 1.0f;
    }

    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent = true;
        TopCheckable = false;

        // FirebaseManagerに接続完了イベントを設定
        Bratara.SingletonGameObject<Bratara.FirebaseManager>.Instance.SetOnConnectedDB(UpdateState);

        // DownloadManagerに接続完了イベントを設定
        Bratara.SingletonGameObject<Bratara.DownloadManager>.Instance.SetOnConnected(UpdateState);

        Hide();
    }

    public override void Show()
    {
        // Returning while already active keeps repeated connect callbacks from restarting the
        // delay or swapping the face mid-display.
        if (CacheGameObject.activeSelf)
            return;

        m_fShowTime = 0.0f;
        m_SpriteProgress.alpha = 0.0f;

        // The integer overload of Random.RandomRange excludes its upper bound, so nRand is 3
        // through 8.
        int nRand = Random.RandomRange(3, 9);
        Bratara.SingletonObject<SpriteManager>.Instance.SetMiniGameFace(m_SpriteProgress, nRand, true);


        base.Show();
    }

    public override void Hide()
    {
        m_SpriteProgress.alpha = 0.0f;
        base.Hide();
    }

    public override void OnEscapeEvent() { }

    #endregion


    #region Delegate

    /// <summary> ファイヤベース DB 接続状態 </summary>
    private void UpdateState(bool _connect)
    {
        if (_connect == true)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    #endregion
}
