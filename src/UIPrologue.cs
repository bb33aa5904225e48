/*
 * Plays a first-run prologue as a sequence of scene roots, stepping through them with NextScene.
 * Initialization hides every scene, then either closes at once when the user already has a round
 * or tutorial recorded, or shows the first scene. The call after the last scene fades out and pops
 * the layer. Whichever way the layer closes, including the skip button, DisposeObject then pushes
 * the loud speaker, lobby character, lobby and asset layers in that order.
 */
using UnityEngine;


/// <summary> 프롤로그 UI </summary>
sealed public class UIPrologue : Bratara.H5Layer
{
    // Serialize Fields..
    [SerializeField] private GameObject m_RootOfSkip    = null; // 프롤로그 건너뜀 루트
    [SerializeField] private GameObject[] m_RootOfScene = null; // 장면 루트

    // Local Variables..
    private int m_nIndex = -1;
    /// <summary>
    /// These counters are set only on the review-version path. The current count starts at 1 and
    /// rises by one each time a bundle download reports full progress; the maximum is the manager's
    /// packet count.
    /// </summary>
    private int m_nCurLoadBundleCount;
    private int m_nMaxLoadBundleCount;


    #region Override Methods..

    public override void DisposeObject()
    {
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Push<UILoudSpeaker>(Constants.kPREFAB_UI_LOUD_SPEAKER, null);
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Push<UILobbyCharacter>(Constants.kPREFAB_UI_LOBBY_CHARACTER, null);
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Push<UILobby>(Constants.kPREFAB_UI_LOBBY, null);
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Push<UIAsset>(Constants.kPREFAB_UI_ASSET, null);
    }

    /// <summary> 초기화 </summary>
    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent = false;


        if (Bratara.SingletonObject<DataManager>.Instance.IsReviewVersion() == true)
        {
            m_nCurLoadBundleCount = 1;
            m_nMaxLoadBundleCount = Bratara.SingletonGameObject<Bratara.H5LocalBundleManager>.Instance.GetDownloadPacketCount();
            Bratara.SingletonGameObject<Bratara.H5LocalBundleManager>.Instance.ReqBundleDownload(delegate(float _per)
            {
                if (_per >= 1.0f)
                {
                    m_nCurLoadBundleCount++;
                }
            });

            // Both branches deactivate the skip root, so the skip button starts hidden on either
            // path.
            m_RootOfSkip.SetActive(false);
        }
        else
        {
            m_RootOfSkip.SetActive(false);
        }

        int nLength = m_RootOfScene.Length;
        for (int i = 0; i < nLength; i++)
        {
            m_RootOfScene[i].SetActive(false);
        }

        // 처음 실행이 아니라면 프롤로그를 닫는다
        if (CheckFirstTime() == false)
        {
            Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Pop<UIPrologue>();
            return;
        }

        NextScene();
    }

    #endregion


    #region Methods..

    /// <summary> 다음 씬으로 이동 </summary>
    public void NextScene()
    {
        // m_nIndex starts at -1, so the first call shows scene 0. With three scenes, the fourth
        // call reaches 3, which equals Length, and fades out instead of indexing past the end.
        ++m_nIndex;
        if (m_nIndex == m_RootOfScene.Length)
        {
            // 마지막 씬이 끝났을 때 UI 를 닫는다.
            Bratara.SingletonObject<SpriteManager>.Instance.BeginFade(delegate(bool _fadeOut)
            {
                // The fade callback can receive false; only a true argument pops the layer.
                if (_fadeOut == false)
                    return;

                Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Pop<UIPrologue>();
            },
            UIFade.kNOTIFY.FadeOutIn, 1.0f);

            return;
        }

        // 이전 씬 비활성화
        int nPrevIndex = m_nIndex - 1;
        if (nPrevIndex >= 0)
        {
            m_RootOfScene[nPrevIndex].SetActive(false);
        }

        // 다음 씬 활성화
        m_RootOfScene[m_nIndex].SetActive(true);
    }

    /// <summary> 첫 튜토리얼 수행 여부 하는 프롤로그 </summary>
    private bool CheckFirstTime()
    {
        Bratara.USER_DATA data = Bratara.SingletonObject<DataManager>.Instance.UserData;
        // Both ROUND and TUTORIAL must be zero for the prologue to play; either one being nonzero
        // skips it.
        if (data.ROUND == 0 && data.TUTORIAL == 0)
            return true;

        return false;
    }

    #endregion


    #region Click Event Methods..

    /// <summary> 프롤로그 넘김 버튼 </summary>
    public void OnBtnSkip()
    {
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Pop<UIPrologue>();
    }

    #endregion
}
