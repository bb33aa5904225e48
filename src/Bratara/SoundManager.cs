/*
 * Plays music and effects through two AudioSources looked up by tag, caching each clip under a key
 * built from bundle name and clip name. Enum overloads load from Resources at the root path plus
 * the enum name; string overloads load "Sound/<name>.wav" from the named bundle through
 * ResourceManager. The tag and root-path setters must run before playing; until a source is set,
 * play and volume calls on it do nothing. Music loops on one source, while effects go to the
 * other.
 */
#region
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// BGM and effects on the two tagged audio sources: clips by enum name from the root paths in
    /// Resources, or by file name from a bundle.
    /// </summary>
    public sealed class SoundManager : SingletonGameObject<SoundManager>
    {
        #region Private Fields
        private AudioSource m_AudioSourceForBGM; //배경음
        private AudioSource m_AudioSourceForEffect; //효과음
        private string m_sBGMRootPath; //배경음 경로
        private string m_sEffectRootPath; //효과음 경로
        private Dictionary<string, AudioClip> m_DicClip = new Dictionary<string, AudioClip>(); //로드된 클립
        #endregion

        #region Public Methods
        public override void DisposeObject()
        {
            Clear();
        }

        public void SetAudioSourceForBGMTag(string _tag)
        {
            // Takes whatever the tagged object carries at this moment; a null result leaves music
            // silent rather than failing.
            m_AudioSourceForBGM = SingletonObject<UtilManager>.Instance.FindObject<AudioSource>(_tag);
        }

        public void SetAudioSourceForEffectTag(string _tag)
        {
            m_AudioSourceForEffect = SingletonObject<UtilManager>.Instance.FindObject<AudioSource>(_tag);
        }

        public void SetBGMRootPath(string _path)
        {
            m_sBGMRootPath = _path;
        }

        public void SetEffectRootPath(string _path)
        {
            m_sEffectRootPath = _path;
        }

        public void SetBGMVolume(float _volume)
        {
            if (m_AudioSourceForBGM != null)
            {
                m_AudioSourceForBGM.volume = _volume;
            }
        }

        public void SetEffectVolume(float _volume)
        {
            if (m_AudioSourceForEffect != null)
            {
                m_AudioSourceForEffect.volume = _volume;
            }
        }

        public void PlayBGM(kSOUND_BGM _bgm)
        {
            // The root is joined with no separator, so it must end in a slash: root "A/" and an
            // enum value B load "A/B".
            PlayBGM(GetClip(m_sBGMRootPath + _bgm, null));
        }

        /// <summary>
        /// 번들의 배경음 (빈 이름은 무시)
        /// </summary>
        public void PlayBGM(string _bundleName, string _fileName)
        {
            if (string.IsNullOrEmpty(_fileName))
            {
                return;
            }
            PlayBGM(GetClip(_fileName, _bundleName));
        }

        public void StopBGM(bool _fade)
        {
            if (m_AudioSourceForBGM != null)
            {
                m_AudioSourceForBGM.Stop();
            }
        }

        public void PlayEffect(kSOUND_EFFECT _effect)
        {
            // None is a no-op in both enum overloads, so it never becomes a Resources path or
            // bundle file name.
            if (_effect == kSOUND_EFFECT.None)
            {
                return;
            }
            PlayEffect(GetClip(m_sEffectRootPath + _effect, null));
        }

        public void PlayEffect(kBUNDLE _bundle, kSOUND_EFFECT _effect)
        {
            if (_effect == kSOUND_EFFECT.None)
            {
                return;
            }
            PlayEffect(_bundle.ToString(), _effect.ToString());
        }

        /// <summary>
        /// 번들의 효과음 (빈 이름은 무시)
        /// </summary>
        public void PlayEffect(string _bundleName, string _fileName)
        {
            if (string.IsNullOrEmpty(_fileName))
            {
                return;
            }
            PlayEffect(GetClip(_fileName, _bundleName));
        }

        /// <summary>
        /// 모두 멈추고 클립 해제
        /// </summary>
        public void Clear()
        {
            StopBGM(false);
            if (m_AudioSourceForBGM != null)
            {
                // Clearing the source's clip along with the cache releases the last loaded music
                // clip; the effect source holds no clip because PlayOneShot does not assign one.
                m_AudioSourceForBGM.clip = null;
            }
            m_DicClip.Clear();
        }
        #endregion

        #region Private Methods
        private AudioClip GetClip(string _name, string _bundleName)
        {
            // A null bundle becomes an empty prefix, so Resources clips are keyed "/name" while
            // bundle clips get "bundle/name".
            string _key = _bundleName + "/" + _name;
            AudioClip _clip;
            // A cached null or destroyed clip counts as missing, so a clip that failed to load is
            // looked up again on the next call.
            if (!m_DicClip.TryGetValue(_key, out _clip) || _clip == null)
            {
                _clip = _bundleName == null
                    ? Resources.Load<AudioClip>(_name)
                    : SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<AudioClip>(_bundleName, "Sound/" + _name + ".wav");
                m_DicClip[_key] = _clip;
            }
            return _clip;
        }

        private void PlayBGM(AudioClip _clip)
        {
            if (m_AudioSourceForBGM == null || _clip == null)
            {
                return;
            }
            // The same clip keeps playing instead of starting over.
            if (m_AudioSourceForBGM.clip == _clip && m_AudioSourceForBGM.isPlaying)
            {
                return;
            }
            m_AudioSourceForBGM.clip = _clip;
            m_AudioSourceForBGM.loop = true;
            m_AudioSourceForBGM.Play();
        }

        private void PlayEffect(AudioClip _clip)
        {
            if (m_AudioSourceForEffect == null || _clip == null)
            {
                return;
            }
            // PlayOneShot lets effects overlap each other on the one source without replacing its
            // clip.
            m_AudioSourceForEffect.PlayOneShot(_clip);
        }
        #endregion
    }
}
