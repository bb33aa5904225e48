/*
 * ScriptableObject settings holding a bundle on/off switch, source and output directory paths, and
 * the objects to bundle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bratara
{
    public sealed class AssetBundleConstants : ScriptableObject
    {   
        public bool   UseBundle;
        public string BundleTargetDirectory = "Assets/Editor Default Resources/BundleResources/";
        public string BundleDirectory       = "Assets/AssetBundles/";

        public List<CREATE_BUNDLE_DATA> m_List;
    }
}
