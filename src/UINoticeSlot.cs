using System.IO;
using UnityEngine;


/// <summary> 공지사항 슬롯 </summary>
public class UINoticeSlot : Bratara.H5Object
{
    // Serialize Fields..
    [SerializeField] private BoxCollider m_BoxCollider = null;
    [SerializeField] private UITexture m_Texture = null;

    // Local Variables..
    /// <summary> 공지사항 데이터 </summary>
    private Bratara.NOTICE_DATA m_Data = null;
    /// <summary> 공지사항 이미지를 내려받을 패킷 </summary>
    private Bratara.DownloadFilePacket m_Packet = null;


    public override void DisposeObject()
    {
        m_Data = null;

        if (m_Packet != null)
        {
            m_Packet.DisposePacket();
        }

        GameObject.Destroy(m_Texture.mainTexture);
        m_Texture.mainTexture = null;

        GameObject.Destroy(CacheGameObject);
    }

    /// <summary> 공지사항 데이터를 가지고 UI를 설정하는 메서드 </summary>
    public void UpdateUI(Bratara.NOTICE_DATA _data)
    {
        m_Data = _data;

        // 저장된 텍스처 불러오기
        if (LoadTexture() == true)
        {
            return;
        }

        // 파일 다운로드 패킷 생성
        m_Packet = new Bratara.DownloadFilePacket(ResponseDownloadDone);
        m_Packet.SetPath(m_Data.IMAGE_PATH);
        Bratara.SingletonGameObject<Bratara.DownloadManager>.Instance.AddPacket(m_Packet);
    }

    /// <summary> 버튼 클릭 이벤트 메서드 </summary>
    public void OnBtn()
    {
        if (string.IsNullOrEmpty(m_Data.ANDROID_URL) == true)
        {
            // 보낼 곳이 없다
            return;
        }

        // 다른 URL로 연결
        Application.OpenURL(m_Data.ANDROID_URL);
    }


    #region Methods..

    /// <summary> NOTICE 이미지 텍스처 세팅 </summary>
    private void UpdateTexture(Texture2D _texture)
    {
        m_Texture.mainTexture = _texture;
        m_Texture.MakePixelPerfect();

        int nTexW = m_Texture.mainTexture.width;
        int nTexH = m_Texture.mainTexture.height;

        // 콜리더 갱신
        m_BoxCollider.size = new Vector2(nTexW, nTexH);
        // NGUI's texture pivot is its top edge, so the collider centre sits half a height below
        // it.
        m_BoxCollider.center = new Vector2(0.0f, -(nTexH * 0.5f));

        // Every finished image makes the notice list recompute all slot positions.
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Notify<UINotice>(UINotice.kNOTIFY.UpdateHeight);
    }

    /// <summary> BG 이미지 다운로드 완료</summary>
    private void ResponseDownloadDone(string _error, byte[] _bytes)
    {
        if (string.IsNullOrEmpty(_error) == false)
        {
            // 에러 발생
            return;
        }

        if (_bytes == null)
        {
            // 에러 발생
            return;
        }

        // The size given here is only a placeholder; LoadImage resizes the texture to the decoded
        // image.
        Texture2D texture = new Texture2D(m_Texture.width, m_Texture.height, TextureFormat.RGBA32, false);
        texture.LoadImage(_bytes);
        UpdateTexture(texture);
        // Saving happens after UpdateTexture so the stored width and height come from the decoded
        // texture after MakePixelPerfect.
        SaveTexture(m_Texture.mainTexture.width, m_Texture.mainTexture.height);
        m_Packet = null;
    }

    /// <summary> 텍스처 높이를 반환한다 </summary>
    public int GetTextureHeight()
    {
        if (m_Texture.mainTexture == null)
            return 0;

        return m_Texture.mainTexture.height;
    }

    /// <summary> 텍스쳐의 높이와 너비를 저장한다 </summary>
    private void SaveTexture(int _width, int _height)
    {
        Texture2D tex = m_Texture.mainTexture as Texture2D;

        Bratara.NOTICE_FILE_DATA data = new Bratara.NOTICE_FILE_DATA();
        data.WIDTH = _width;
        data.HEIGHT = _height;
        data.IMAGE_PATH = GetImageFilePath();

        // The JSON is written before the image, so an interrupted write can leave a record whose
        // image file is missing; LoadTexture then finds no saved image and it is downloaded again.
        File.WriteAllText(GetFilePath(), JsonUtility.ToJson(data));
        File.WriteAllBytes(data.IMAGE_PATH, tex.EncodeToPNG());
    }

    private bool LoadTexture()
    {
        string strFilePath = GetFilePath();
        if (File.Exists(strFilePath) == false || File.Exists(GetImageFilePath()) == false)
        {
            // 파일이 없다
            return false;
        }

        string strJson = File.ReadAllText(strFilePath);
        Bratara.NOTICE_FILE_DATA data = JsonUtility.FromJson<Bratara.NOTICE_FILE_DATA>(strJson);

        byte[] bytes = File.ReadAllBytes(GetImageFilePath());
        Texture2D texture = new Texture2D(data.WIDTH, data.HEIGHT, TextureFormat.RGBA32, false);
        texture.LoadImage(bytes);

        UpdateTexture(texture);
        return true;
    }

    private string GetFilePath()
    {
        // IMAGE_PATH must contain ".png"; otherwise LastIndexOf returns -1 and Substring throws.
        // E.g. "a/b/notice1.png" becomes "notice1" under persistentDataPath, assuming
        // LastOfSlashString keeps the part after the last slash.
        int nExtensionIndex = m_Data.IMAGE_PATH.LastIndexOf(".png");
        string strRealFilePath = m_Data.IMAGE_PATH.Substring(0, nExtensionIndex);
        strRealFilePath = Bratara.ExtensionManager.LastOfSlashString(strRealFilePath);

        return Application.persistentDataPath + "/" + strRealFilePath;
    }

    private string GetImageFilePath()
    {
        // The JSON size record and the PNG share one base name; the image gets an "_IMAGE" suffix.
        return GetFilePath() + "_IMAGE";
    }
    #endregion
}
