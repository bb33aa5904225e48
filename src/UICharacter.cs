using System;
using UnityEngine;
using Bratara;

public sealed class UICharacter : H5Layer
{
#region Inspector Variable

    [SerializeField]
    private CharacterConstants m_CharacterConstants;

    [SerializeField]
    private Vector2 kPOS_LEFT;                      //UI 캐릭터가 왼쪽에 위치할 때 위치값
    [SerializeField]
    private Vector2 kPOS_RIGHT;                     //UI 캐릭터가 오른쪽에 위치할 때 위치값
    [SerializeField]
    private Vector2 kPOS_CENTER;                    //UI 캐릭터가 가운데에 위치할 때 위치값
    [SerializeField]
    private Vector2 kPOS_ARI;                       //UI 캐릭터가 아리에타의 위치값

    [SerializeField]
    private float kMAX_FADE_TIME = 1f;              //UICHARACTER 알파 연출 시간
    [SerializeField]
    private float kMAX_SCALE_TIME = 0.5f;           //UICHARACTER 줌 연출 시간
    [SerializeField]
    private float kMAX_SCALE = 1.5f;                //UICHARACTER 줌 연출 크기

    [SerializeField]
    private UIPanel     m_Panel;
    [SerializeField]
    private UISprite    m_SpriteChar;               //UI 캐릭터
    [SerializeField]
    private UISprite    m_SpriteFace;               //UI 캐릭터의 표정

    [SerializeField]
    private UITexture   m_TextureOfAccFront;        //UI 캐릭터의 악세서리    
    [SerializeField]
    private UITexture   m_TextureOfAccBack;         //UI 캐릭터의 악세서리 (뒤에 붙는 악세서리)
    [SerializeField]
    private UITexture   m_TextureOfHairFront;       //UI 캐릭터의 머리카락
    [SerializeField]
    private UITexture   m_TextureOfHairBack;        //UI 캐릭터의 머리카락 (뒤에 그려지는 머리카락)
    [SerializeField]
    private UITexture   m_TextureOfTop;             //UI 캐릭터의 상의
    [SerializeField]
    private UITexture   m_TextureOfBottoms;         //UI 캐릭터의 하의
    [SerializeField]
    private TweenAlpha  m_TweenAlpha;               //UI 캐릭터 표정 교체 시 튀지 않게 하기 위해 사용
    [SerializeField]
    private UISprite    m_SpriteOfEmoji;            //UI 캐릭터 효과

    [SerializeField]
    private Animation   m_Animation;
    [SerializeField]
    private UISprite    m_SpriteOfEye;
    [SerializeField]
    private UISprite    m_SpriteOfMask;

#endregion

    private int         m_nPrevFaceCode;            //이전 캐릭터 표정
    private float       m_fEffectProgressTime;      //UICharacter 연출 빌드업
    private kEFFECT     m_EffectType;               //UICharacter 연출 종류

    private int         m_nCurrentCharCode;

#region Override Method

    /// <summary>
    /// Bratara.PoolManager에게 반환
    /// </summary>
    public override void DisposeObject()
    {
        // The alpha and depth are restored before pooling, because a fade or a depth change would
        // otherwise carry over to the next user of this object.
        m_Panel.alpha = 1f;                             //패널 알파값 초기화
        m_Panel.depth = Depth;                          //패널 Depth 초기화

        //Bratara.PoolManager에게 반환
        SingletonGameObject<PoolManager>.Instance.Push<UICharacter>(CacheGameObject);
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Initialization()
    {
        base.Initialization();

        m_nCurrentCharCode = 0;

        Hide();                                         //현재 컴포넌트 비활성화
    }

    /// <summary>
    /// 활성화
    /// </summary>
    public override void Show()                         
    {
        base.Show();
    }
    
    /// <summary>
    /// 비활성화
    /// </summary>
    public override void Hide()                         
    {
        base.Hide();

        m_SpriteOfEmoji.enabled = false;                //감탄사 이모티콘 비활성화
    }

    /// <summary>
    /// 이벤트 수신
    /// </summary>
    /// <param name="_value">
    ///     0 : 연출 끝
    /// </param>
    public override void Notify(Enum _value)
    {
        switch (_value.Parse<kNOTIFY>())
        {
            case kNOTIFY.EndEffect:
                ///연출이 없는 경우 키는 사례를 방지
                if(m_EffectType == kEFFECT.None) { return; }
                // Setting the time to the effect's full length makes the next Update compute
                // progress 1. That frame snaps the panel to its end state and clears the effect.
                m_fEffectProgressTime = 
                    (m_EffectType == kEFFECT.ZoomIn) ? 
                    kMAX_SCALE_TIME : kMAX_FADE_TIME;     //끝나는 시간으로 최대치 지정                            
                break;
        }
    }

#endregion

    /// <summary>
    /// 연출 (알파 연출)
    /// </summary>
    private void Update()
    {
        //연출이 있는 경우에만 진행
        if(m_EffectType == kEFFECT.None) { return; }
        
        // Progress is elapsed time over the effect length, so with a fade time of 1 second, 0.25
        // seconds in gives alpha 0.25 on fade-in and 0.75 on fade-out.
        m_fEffectProgressTime += Time.deltaTime;                                      //경과 시간
        
        //끝나는 시간을 기준으로 진행율 계산
        float maxTime = (m_EffectType == kEFFECT.ZoomIn) ? kMAX_SCALE_TIME : kMAX_FADE_TIME;
        // Progress can pass 1 on the last frame, because Time.deltaTime is not clamped. Alpha or
        // scale can overshoot by one frame's worth before the effect stops.
        float progress = m_fEffectProgressTime / maxTime;

        switch (m_EffectType)
        {
            case kEFFECT.FadeIn:                                                    //등장 연출
                m_Panel.alpha = progress;
                break;
            case kEFFECT.FadeOut:                                                   //퇴장 연출
                m_Panel.alpha = 1f - progress;
                break;
            case kEFFECT.ZoomIn:                                                    //줌 연출
                // Scale runs linearly from 1 to kMAX_SCALE. With the default 1.5, progress 0.5
                // gives a scale of 1.25.
                float scale = 1f + (kMAX_SCALE - 1f) * progress;
                m_Panel.cachedTransform.localScale = new Vector3(scale,scale,scale);
                break;
        }

        // The effect is cleared only after the end value has been applied in this same frame, so
        // the final state is always drawn once.
        if (progress >= 1f)                                                           //끝나는 시간이 되면 연출 종료
        {       
            m_EffectType = kEFFECT.None;
        }
    }
    
    /// <summary>
    /// 대화 캐릭터 정보 update
    /// </summary>
    /// <param name="_code">대화하는 캐릭터의 코드</param>
    /// <param name="_body">대화하는 캐릭터의 몸</param>
    /// <param name="_face">대화하는 캐릭터의 표정</param>
    /// <param name="_mark">대화하는 캐릭터의 특수한 표현</param>
    /// <param name="_pos">캐릭터의 위치</param>
    /// <param name="_standingEffect">캐릭터 연출 종류</param>
    /// <param name="_charMask">캐릭터 마스크 여부</param>
    public void UpdateUI(int _code, int _body, int _face, int _mark, kCHAR_POS _pos, int _standingEffect,int _charMask)
    {
        // Code 0 means no speaker in this slot, so the whole character is hidden and its state is
        // left unchanged.
        if (_code == 0) { Hide(); return; }                                              //업데이트할 캐릭터가 업는 경우 비활성화

        bool diffChar = false;
        // Atlases are swapped only when the character changes. diffChar tells UpdateFace to set
        // the face directly instead of cross-fading from the old character's face.
        if(m_nCurrentCharCode != _code)
        {
            diffChar = true;
            m_nCurrentCharCode = _code;
            UIAtlas charAtlas = SingletonObject<SpriteManager>.Instance.GetCharacterAtlas(m_nCurrentCharCode);
            m_SpriteChar.atlas = charAtlas;
            m_SpriteFace.atlas = charAtlas;
            m_SpriteOfMask.atlas = charAtlas;
        }

        UpdateBody(_body);                                                              //캐릭터 몸 update
        UpdateFace(_code, _face,diffChar);                                              //캐릭터 표정 update
        UpdateMask(_code, _charMask);                                                   //캐릭터 마스크 update
        UpdateEmoji(_mark);                                                             //캐릭터 감탄사 update
        UpdatePosition(_pos);                                                           //캐릭터 위치 update
        UpdateStandingEffect(_standingEffect);                                          //캐릭터 연출 update
        UpdateClothes(_code);                                                           //캐릭터 의상 update

        // The face is stored after UpdateFace, which compares the new face with the previous one
        // to choose between fading in, fading out and swapping.
        m_nPrevFaceCode = _face;

        Show();                                                                         //업데이트 후 활성화
    }

    public void UpdateUI(kCHAR_INDEX _charIndex ,int _body = 1, int _face = 0)
    {
        // This overload only handles the body and face. It clears the mask and emoji and leaves
        // position and effect as they are. The atlases change with the character as in the other
        // overload.
        int _code = (int)_charIndex;
        if (_code == 0) { Hide(); return; }                                              //업데이트할 캐릭터가 업는 경우 비활성화

        bool diffChar = false;
        if (m_nCurrentCharCode != _code)
        {
            diffChar = true;
            m_nCurrentCharCode = _code;
            UIAtlas charAtlas = SingletonObject<SpriteManager>.Instance.GetCharacterAtlas(m_nCurrentCharCode);
            m_SpriteChar.atlas = charAtlas;
            m_SpriteFace.atlas = charAtlas;
            m_SpriteOfMask.atlas = charAtlas;
        }

        UpdateBody(_body);                                                              //캐릭터 몸 update
        UpdateFace(_code, _face, diffChar);                                              //캐릭터 표정 update
        UpdateMask(0, 0);                                                   //캐릭터 마스크 update
        UpdateEmoji(0);                                                             //캐릭터 감탄사 update
        UpdateClothes(_code);                                                           //캐릭터 의상 update

        m_nPrevFaceCode = _face;

        Show();                                                                         //업데이트 후 활성화
    }

    public void UpdateDepth(int _depth)
    {
        m_Panel.depth = _depth;
    }

    /// <summary>
    /// 대화 캐릭터 몸 스프라이트 업데이트
    /// </summary>
    /// <param name="_body"></param>
    private void UpdateBody(int _body)
    {
        // Body 0 keeps the current sprite and only re-sizes it.
        if (_body == 0)
        {
            m_SpriteChar.MakePixelPerfect();
            return;
        }
        
        m_SpriteChar.spriteName = _body.ToString();     //몸을 변경
        m_SpriteChar.enabled = true;
        m_SpriteChar.MakePixelPerfect();                //UI 캐릭터 몸 원본이미지 크기로 수정
    }

    /// <summary>
    /// 대화 캐릭터 표정 스프라이트 업데이트
    /// </summary>
    /// <param name="_face"></param>
    /// <param name="_diffChar"></param>
    private void UpdateFace(int _charCode, int _face, bool _diffChar)
    {
        // Code 1 treats face value 1 (kFACE.None) as "no face overlay"; every other code treats 0
        // (kFACE.Basic) that way.
        bool isAri = _charCode == (int)kCHAR_INDEX.Arieta ? true : false;
        if (_diffChar)
        {
            //이전과 표정이 다르거나, 캐릭터가 다른데 아무것도 아닌 표정이 주어진 경우
            if ((isAri && _face != (int)kFACE.None) || (isAri == false && _face != (int)kFACE.Basic))
            {
                //기본 표정을 변경
                m_SpriteFace.spriteName = _face.Parse<kFACE>().ToString();
                m_SpriteFace.color = new Color(1f, 1f, 1f, 1f);

                //UI 캐릭터 몸 원본이미지 크기로 수정
                m_SpriteFace.MakePixelPerfect();
            }
            else
            {
                // With a blank face, the sprite is kept but made fully transparent, so a later
                // face change can fade it back in.
                m_SpriteFace.color = new Color(1f, 1f, 1f, 0f);
            }

        }
        //이전과 표정이 다르고 아무것도 아닌 표정이 아닌 경우
        else if ((isAri && m_nPrevFaceCode != (int)kFACE.None && _face == (int)kFACE.None) || (isAri == false && m_nPrevFaceCode != (int)kFACE.Basic && _face == (int)kFACE.Basic))
        {
            // Changing to the blank face fades the current face out from 1 to 0 instead of
            // swapping the sprite.
            UpdateFaceFadeIn(1f, 0f);
        }
        //이전과 표정이 다름
        else if (m_nPrevFaceCode != _face)
        {
            //기본 표정을 변경
            m_SpriteFace.spriteName = _face.Parse<kFACE>().ToString();

            //UI 캐릭터 몸 원본이미지 크기로 수정
            m_SpriteFace.MakePixelPerfect();

            // The sprite is swapped first and then faded in from 0, so the old face never shows
            // under the new alpha.
            UpdateFaceFadeIn(0f, 1f);
        }


        m_SpriteFace.cachedTransform.localPosition = m_CharacterConstants.GetFacePos(_charCode);
        m_SpriteFace.MakePixelPerfect();

        // The eye sprite and its animation are used only for Arieta. The Laugh, Closed and Shy faces
        // hide them, and they are re-enabled only if they are currently off.
        if(_charCode == (int)kCHAR_INDEX.Arieta)
        {
            if(_face == (int)kFACE.Laugh || _face == (int)kFACE.Closed || _face == (int)kFACE.Shy)
            {
                m_Animation.enabled = false;
                m_SpriteOfEye.cachedGameObject.SetActive(false);
            }
            else if(m_SpriteOfEye.cachedGameObject.activeSelf == false)
            {
                m_Animation.enabled = true;
                m_SpriteOfEye.cachedGameObject.SetActive(true);
            }
        }
        else
        {
            m_Animation.enabled = false;
            m_SpriteOfEye.cachedGameObject.SetActive(false);
        }
    }

    private void UpdateMask(int _charCode,int _mask)
    {
        if(_mask == 0)
        {
            m_SpriteOfMask.enabled = false;
            return;
        }
        m_SpriteOfMask.cachedTransform.localPosition = m_CharacterConstants.GetMaskPos(_charCode);
        m_SpriteOfMask.spriteName = "Mask";
        m_SpriteOfMask.enabled = true;
        m_SpriteOfMask.MakePixelPerfect();
    }

    /// <summary>
    /// 대화 캐릭터의 이모지 스프라이트 업데이트
    /// </summary>
    /// <param name="_emoji"></param>
    private void UpdateEmoji(int _emoji)
    {
        if(_emoji == 0)
        {
            m_SpriteOfEmoji.enabled = false;
            return;
        }

        if(m_SpriteOfEmoji.atlas == null)
        {
            m_SpriteOfEmoji.atlas = SingletonGameObject<ResourceManager>.Instance.LoadUIAtlas(kBUNDLE.Atlas.ToString(), "Emotions");
        }
        m_SpriteOfEmoji.spriteName = _emoji.ToString();     //몸을 변경
        m_SpriteOfEmoji.enabled = true;
        m_SpriteOfEmoji.MakePixelPerfect();                //UI 캐릭터 몸 원본이미지 크기로 수정
    }

    /// <summary>
    /// 캐릭터 위치 업데이트
    /// </summary>
    /// <param name="_pos">캐릭터의 위치</param>
    public void UpdatePosition(kCHAR_POS _pos)
    {
        switch (_pos)
        {
            case kCHAR_POS.Left:
                CacheTransform.localPosition = kPOS_LEFT;
                CacheTransform.localScale = Vector3.one;
                break;
            case kCHAR_POS.Right:
                CacheTransform.localPosition = kPOS_RIGHT;
                // A right-side character is mirrored by a negative x scale, which also flips its
                // face, mask and clothes.
                CacheTransform.localScale = new Vector3(-1,1,1);
                break;
            case kCHAR_POS.Center:
                CacheTransform.localPosition = kPOS_CENTER;
                CacheTransform.localScale = Vector3.one;
                break;
            case kCHAR_POS.Ari:
                CacheTransform.localPosition = kPOS_ARI;
                CacheTransform.localScale = Vector3.one;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 캐릭터의 대사에 대한 연출 업데이트
    /// </summary>
    /// <param name="_effect">
    ///     0 : 없음
    ///     1 : 등장
    ///     2 : 퇴장
    ///     3 : 줌
    /// </param>
    private void UpdateStandingEffect(int _effect)
    {
        // The int maps to kEFFECT by order: 0 None, 1 FadeIn, 2 FadeOut, 3 ZoomIn.
        m_EffectType = _effect.Parse<kEFFECT>();

        if (m_EffectType == kEFFECT.None)
        {
            m_Panel.alpha = 1f;                                   //캐릭터 알파값 초기화
        }
        else if(m_EffectType != kEFFECT.ZoomIn)
        {
            // Each fade starts where Update begins it: FadeIn at alpha 0, FadeOut at 1. ZoomIn
            // keeps the current alpha.
            m_Panel.alpha = m_EffectType == kEFFECT.FadeOut ? 1f : 0f;
        }

        // The elapsed time and the scale are reset on every update. A new line therefore restarts
        // any effect still running from the previous one.
        m_fEffectProgressTime = 0f;                               //빌드업 타임을 0으로 초기화
        m_Panel.cachedTransform.localScale = Vector3.one;         //캐릭터 크기값 초기화
    }

    private void UpdateClothes(int _code)
    {
        // Clothes textures are drawn only for code 1, using the player's saved outfit. Other
        // characters have every clothing layer turned off.
        if (_code != (int)kCHAR_INDEX.Arieta)
        {
            m_TextureOfAccFront.enabled = false;
            m_TextureOfAccBack.enabled = false;
            m_TextureOfHairFront.enabled = false;
            m_TextureOfHairBack.enabled = false;
            m_TextureOfTop.enabled = false;
            m_TextureOfBottoms.enabled = false;
            return;
        }

        MY_CLOTHES_DATA clothesData = SingletonObject<DataManager>.Instance.UserData.MY_CLOTHES_DATA;
        SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfHairBack, clothesData.HAIR, false);
        SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfHairFront, clothesData.HAIR, true);

        SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfTop, clothesData.TOP, true, clothesData.DYEING_TOP);
        SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfBottoms, clothesData.BOTTOM, true, clothesData.DYEING_BOTTOM);

        SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfAccBack, clothesData.ACC, false, clothesData.DYEING_ACC);
        SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfAccFront, clothesData.ACC, true, clothesData.DYEING_ACC);

        
        UpdateClothesTextureData(m_TextureOfHairBack, clothesData.HAIR, false);
        UpdateClothesTextureData(m_TextureOfHairFront, clothesData.HAIR, true);

        UpdateClothesTextureData(m_TextureOfTop, clothesData.TOP, true);
        UpdateClothesTextureData(m_TextureOfBottoms, clothesData.BOTTOM, true);

        UpdateClothesTextureData(m_TextureOfAccBack, clothesData.ACC, false);
        UpdateClothesTextureData(m_TextureOfAccFront, clothesData.ACC, true);
    }

    private void UpdateClothesTextureData(UITexture _texture, int _itemCode, bool _front)
    {
        // This relies on SetTexture having just enabled or disabled the texture. Disabled layers
        // skip the position lookup.
        if (_texture.enabled == false) return;
        CLOTHES_DATA data = SingletonObject<DataManager>.Instance.GetClothesData(_itemCode);
        if (_front)
        {
            _texture.cachedTransform.localPosition = new Vector3(data.POS_X, data.POS_Y);
        }
        else
        {
            _texture.cachedTransform.localPosition = new Vector3(data.POS_X_B, data.POS_Y_B);
        }

        // Only clothes of TYPE 3 override the texture depth, to reorder layers. Other types keep
        // the depth set in the prefab.
        if(data.TYPE == 3)
        {
            _texture.depth = data.DEPTH;
        }
    }

    /// <summary>
    /// 캐릭터 페이드 인 연출 (표정변경시 사용)
    /// </summary>
    /// <param name="_from">
    ///     기존 캐릭터 알파값
    /// </param>
    /// <param name="_to">
    ///     이후 캐릭터 알파값
    /// </param>
    private void UpdateFaceFadeIn(float _from, float _to)
    {
        m_TweenAlpha.from = _from;
        m_TweenAlpha.to = _to;
        m_TweenAlpha.ResetToBeginning();
        m_TweenAlpha.enabled = true;
    }

    public bool IsEffect()
    {
        if(CacheGameObject.activeSelf == false)
        {
            return false;
        }
        // An inactive object never reports an effect, even when m_EffectType was left set when it
        // was hidden.
        return m_EffectType == kEFFECT.None ? false : true;
    }

    /// <summary>
    /// UICharacter 연출
    /// </summary>
    public enum kEFFECT
    {
        None,
        FadeIn,
        FadeOut,
        ZoomIn
    }

    /// <summary>
    /// UICharacter 감탄사
    /// </summary>
    public enum kEMOJI
    {
        None
    }

    /// <summary>
    /// UICharacter 표정
    /// </summary>
    public enum kFACE
    {
        Basic,

        None,       
        Smile,      
        Laugh,     
        Surprise,   
        Discontent,
        Shout,
        Think,
        Worry,
        Closed,
        Evade,
        Shy,
        ETC,
        ETC2,
        ETC3,
        ETC4,
        ETC5,
        Sadsmile,
        patience,
    }

    /// <summary>
    /// UICharacter 이벤트
    /// </summary>
    public enum kNOTIFY
    {
        EndEffect,          //연출 끝
    }
}
