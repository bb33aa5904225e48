/*
 * One-shot component that runs on Awake, in edit mode too. It sets its sprite's atlas from a
 * bundle through ResourceManager, assigns the sprite name, and then removes itself.
 */
using System;
using UnityEngine;

namespace Bratara
{
	[ExecuteInEditMode]
	public sealed class BundleSpriteInitializer : H5Object
	{
		[SerializeField] private UISprite	m_Sprite		= null;
		[SerializeField] private string		m_sBundleName;
		[SerializeField] private string		m_sAtlasName;
		[SerializeField] private string		m_sSpriteName;
		#region MonoBehaviour

		private void Awake()
		{
			// Without a sprite nothing is set and the component stays attached.
			if (m_Sprite == null)
			{
				return;
			}

			m_Sprite.atlas		= SingletonGameObject<ResourceManager>.Instance.LoadUIAtlas(m_sBundleName, m_sAtlasName);
			m_Sprite.spriteName = m_sSpriteName;

			DisposeObject();
		}

		#endregion

		#region Override

		public override void DisposeObject()
		{
			// Destroys only this component, leaving the GameObject.
			UnityEngine.Object.Destroy(CacheGameObject.GetComponent<BundleSpriteInitializer>());
		}

		#endregion
	}
}
