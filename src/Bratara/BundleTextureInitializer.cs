/*
 * One-shot component that on Awake, in edit mode too, loads a Texture2D from a bundle through
 * ResourceManager into its UITexture and then removes itself.
 */
using System;
using UnityEngine;

namespace Bratara
{
	[ExecuteInEditMode]
	public sealed class BundleTextureInitializer : H5Object
	{
		[SerializeField] private UITexture m_Texture		= null;
		[SerializeField] private string	m_sBundleName;
		[SerializeField] private string	m_sTextureName;
		[SerializeField] private string	m_sTexturePath;
		#region MonoBehaviour

		private void Awake()
		{
			if (m_Texture == null)
			{
				return;
			}

			// The asset path is the folder, then the name, then ".png": "UI/" and "icon" give
			// "UI/icon.png". m_sTexturePath therefore needs its own trailing slash.
			m_Texture.mainTexture = SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<Texture2D>(m_sBundleName, m_sTexturePath + m_sTextureName + ".png");

			DisposeObject();
		}

		#endregion

		#region Override

		public override void DisposeObject()
		{
			UnityEngine.Object.Destroy(CacheGameObject.GetComponent<BundleTextureInitializer>());
		}

		#endregion
	}
}
